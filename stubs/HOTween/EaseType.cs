/*
 * Stands in for HOTween's EaseType: the curve a tween follows from its start to its end value.
 */
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInCubic
    }
}
