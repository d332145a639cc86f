/*
 * Stands in for HOTween's SequenceParms: what a sequence calls when it completes.
 */
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback onComplete;

        public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }
    }
}
