/*
 * Stands in for HOTween's TweenDelegate: the callback types a tween or sequence calls.
 */
namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
