/*
 * Stands in for the part HOTween's Tweener and Sequence share: a clock that runs from 0 to the
 * duration over the engine's frames while playing, applies the values for the current time, and on
 * reaching the end marks itself complete, stops and calls its OnComplete callback once.
 */
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public abstract class TweenComponent
    {
        private float elapsed;
        private bool playing;
        private bool killed;
        internal TweenDelegate.TweenCallback onComplete;

        public bool isComplete { get; private set; }

        internal abstract float Duration { get; }

        /// <summary>Sets the animated values for the given time, from 0 to Duration.</summary>
        internal abstract void Apply(float time);

        /// <summary>Puts the animated values back to where they started.</summary>
        internal abstract void RewindValues();

        internal void GoTo(float time)
        {
            // Frame times summed in float fall a hair short of the duration; that counts as the end.
            elapsed = time < Duration - 1e-5f ? time : Duration;
            Apply(elapsed);
            if (elapsed >= Duration && !isComplete)
            {
                isComplete = true;
                Stop();
                if (onComplete != null)
                    onComplete();
            }
        }

        internal virtual void Step(float deltaTime)
        {
            if (playing)
                GoTo(elapsed + deltaTime);
        }

        internal void Reset()
        {
            RewindValues();
            elapsed = 0f;
            isComplete = false;
        }

        /// <summary>Stops this running on its own, as when it becomes part of a sequence.</summary>
        internal void Stop()
        {
            playing = false;
            HOTween.Remove(this);
        }

        public void Play()
        {
            if (killed || isComplete)
                return;
            playing = true;
            HOTween.Add(this);
        }

        public void Restart()
        {
            if (killed)
                return;
            Reset();
            Play();
        }

        public void Complete()
        {
            if (!killed)
                GoTo(Duration);
        }

        public void Kill()
        {
            killed = true;
            Stop();
        }
    }
}
