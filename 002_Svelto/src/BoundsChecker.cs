using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

sealed class BoundsChecker
{
   Dictionary<int, ConstrainedAabbFromSize> skipCubesRegions = new Dictionary<int, ConstrainedAabbFromSize> ();

   [Inject]
   public ChunkRepository TransformProviderProperty { private get; set; }

   public void AddBounds (int id, IEnumerable<CubeOrientationState> IKSkipAreas)
   {
      ConstrainedAabbFromSize aabb = new ConstrainedAabbFromSize ();
      aabb.sizeConstraint = CubeGeometry.CubeRecordBounds (IKSkipAreas);
      skipCubesRegions.Add (id, aabb);
   }

   public Vector3 ToLocalPosition (int id, Vector3 intersectionPoint)
   {
      Vector3 handPositionWorldSpace = TransformProviderProperty.GetIkHandLocation (id) + TransformProviderProperty.GetIkHandRotation (id) * TransformProviderProperty.GetIkHandOffset (id);
      return Quaternion.Inverse (TransformProviderProperty.GetIkHandRotation (id)) * (intersectionPoint - handPositionWorldSpace);

   }

   public bool IsWithinBounds (int id, Vector3 point, float maxSquaredInsideDistance)
   {
      float errDis = 0f;
      Vector3[] sizeConstraints = skipCubesRegions [id].sizeConstraint;
      if (point.x < sizeConstraints [0].x) {
         errDis += GetDistanceSquared (point.x - sizeConstraints [0].x);
      } else if (point.x > sizeConstraints [1].x) {
         errDis += GetDistanceSquared (point.x - sizeConstraints [1].x);
      }
      if (point.y < sizeConstraints [0].y) {
         errDis += GetDistanceSquared (point.y - sizeConstraints [0].y);
      } else if (point.y > sizeConstraints [1].y) {
         errDis += GetDistanceSquared (point.y - sizeConstraints [1].y);
      }
      if (point.z < sizeConstraints [0].z) {
         errDis += GetDistanceSquared (point.z - sizeConstraints [0].z);
      } else if (point.z > sizeConstraints [1].z) {
         errDis += GetDistanceSquared (point.z - sizeConstraints [1].z);
      }
      return errDis <= maxSquaredInsideDistance;
   }

   float GetDistanceSquared (float dis)
   {
      return dis * dis;
   }

   public void DisableBounds (int conId)
   {
      lockFeetMovement (conId);
   }

   void lockFeetMovement (int id)
   {
      skipCubesRegions [id].lockXzMovement = false;
   }

   void removeSkipCubes (int id)
   {
      skipCubesRegions.Remove (id);
   }
}
