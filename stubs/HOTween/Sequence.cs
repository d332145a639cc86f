/*
 * Stands in for HOTween's Sequence: plays the tweens appended to it one after the other, each
 * starting when the one before it ends. Appending a tween takes it off running on its own. A new
 * sequence waits for Play.
 */
using System.Collections.Generic;

namespace Holoville.HOTween
{
    public class Sequence : TweenComponent
    {
        private readonly List<Tweener> items = new List<Tweener>();
        private float duration;

        public Sequence(SequenceParms parms)
        {
            onComplete = parms.onComplete;
        }

        internal override float Duration { get { return duration; } }

        public void Append(Tweener tweener)
        {
            tweener.Stop();
            items.Add(tweener);
            duration += tweener.Duration;
        }

        internal override void Apply(float time)
        {
            float itemStart = 0f;
            foreach (Tweener item in items)
            {
                if (time < itemStart)
                    break;
                if (!item.isComplete)
                    item.GoTo(time - itemStart);
                itemStart += item.Duration;
            }
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                items[i].Reset();
        }
    }
}
