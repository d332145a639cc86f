/*
 * The widget of the last battle's score in the scene: it registers itself with the
 * LastBattleScoreScreen on Start and starts hidden. It holds the two values it shows; its show
 * and hide animations show and hide it.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class RangeUpWidget : MonoBehaviour
{
    internal uint from;
    internal uint to;

    [Inject]
    internal LastBattleScoreScreen Screen { private get; set; }

    void Start()
    {
        Screen.scoreWidget = this;
        gameObject.SetActive(false);
    }

    public void SetValues(uint fromValue, uint toValue)
    {
        from = fromValue;
        to = toValue;
    }

    public void PlayShowAnimations()
    {
        gameObject.SetActive(true);
    }

    public void PlayHideAnimations()
    {
        gameObject.SetActive(false);
    }

    public bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
