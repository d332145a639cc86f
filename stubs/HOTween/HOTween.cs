/*
 * Stands in for HOTween's HOTween: creates tweens and runs every playing tween or sequence at the
 * start of each engine frame by that frame's Time.deltaTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static readonly List<TweenComponent> running = new List<TweenComponent>();

        static HOTween()
        {
            Engine.FrameStarted += Update;
        }

        /// <summary>A new tween plays at once.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tweener = new Tweener(target, duration, parms);
            tweener.Play();
            return tweener;
        }

        internal static void Add(TweenComponent tween)
        {
            if (!running.Contains(tween))
                running.Add(tween);
        }

        internal static void Remove(TweenComponent tween)
        {
            running.Remove(tween);
        }

        private static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (TweenComponent tween in running.ToArray())
                tween.Step(deltaTime);
        }
    }
}
