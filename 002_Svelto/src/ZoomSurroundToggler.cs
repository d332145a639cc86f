/*
 * Shows the zoom overlay only while the scope controller reports the Sensitive state, fading its
 * sprites in each time.
 */
using UnityEngine;
using Svelto.IoC;
using Holoville.HOTween;

public class ZoomSurroundToggler : MonoBehaviour, ControllerBase
{
    [Inject]
    internal ScopeController Hud
    { private get; set; }

    private UISprite[] _sprites;
    public float fadeInTime = 0.2f;

    public void OnDependenciesInjected()
    {
        Hud.AddStateListener(OnZoomed);

        // Children are gathered before the object is deactivated, because this lookup skips
        // inactive objects.
        _sprites = GetComponentsInChildren<UISprite>();
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Hud.RemoveStateListener(OnZoomed);
    }

    private void OnZoomed(TriggerState zoom, float zoomAmount)
    {
        gameObject.SetActive(zoom == TriggerState.Sensitive);
        if (TriggerState.Sensitive == zoom)
        {
            for (int i = 0; i < _sprites.Length; ++i)
            {
                var color = _sprites[i].color;
                // Each sprite restarts at half alpha, then tweens linearly to Color.black, alpha
                // 1, over fadeInTime (0.2 s by default).
                color.a = 0.5f;
                _sprites[i].color = color;
                HOTween.To(_sprites[i], fadeInTime, new TweenParms().Prop("color", Color.black).Ease(EaseType.Linear)).Play();
            }
        }
    }
}
