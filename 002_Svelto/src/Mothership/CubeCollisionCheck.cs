/*
 * Put on a cube placed in the garage: on its first frame it compares its colliders with those of
 * the cubes placed before it and reports each cube it overlaps to the wrong-placement tracker, in
 * both directions, so either cube's removal clears the pair. Cubes that only touch faces do not
 * overlap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mothership
{
    internal sealed class CubeCollisionCheck : MonoBehaviour
    {
        private const float TOUCH_MARGIN = 0.01f;

        private static readonly List<CubeCollisionCheck> placedCubes = new List<CubeCollisionCheck>();

        private WrongPlacementTracker tracker;

        public void Construct(WrongPlacementTracker wrongPlacementTracker)
        {
            tracker = wrongPlacementTracker;
        }

        private void Start()
        {
            for (int i = 0; i < placedCubes.Count; i++)
            {
                if (Overlaps(placedCubes[i]))
                {
                    tracker.RegisterWrongPlacement(gameObject, placedCubes[i].gameObject);
                    tracker.RegisterWrongPlacement(placedCubes[i].gameObject, gameObject);
                }
            }
            placedCubes.Add(this);
        }

        private void OnDestroy()
        {
            placedCubes.Remove(this);
        }

        private bool Overlaps(CubeCollisionCheck other)
        {
            foreach (Collider mine in GetComponentsInChildren<Collider>())
            {
                foreach (Collider theirs in other.GetComponentsInChildren<Collider>())
                {
                    if (Overlaps(mine.bounds, theirs.bounds))
                        return true;
                }
            }
            return false;
        }

        private static bool Overlaps(Bounds a, Bounds b)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (a.min[axis] >= b.max[axis] - TOUCH_MARGIN || b.min[axis] >= a.max[axis] - TOUCH_MARGIN)
                    return false;
            }
            return true;
        }
    }
}
