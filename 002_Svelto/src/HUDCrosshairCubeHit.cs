/*
 * Flashes a hit crosshair on each firing event from the weapon tracker. One tween sequence fades
 * the damage panel in and then out, and hides the object when it ends. A hit while a sequence is
 * running restarts that sequence instead of building a new one.
 */
using Holoville.HOTween;
using UnityEngine;
using Svelto.IoC;

public class HUDCrosshairCubeHit : MonoBehaviour
{
	public UIPanel _damagePanel;
	public GameObject defaultHitCrosshairSpritesParent;
	public GameObject shieldsHitCrosshairSpritesParent;
	
	private Sequence fadeTS;
	
	[Inject] internal WeaponTracker HitService { private get; set; }

	private void Start () 
	{
		 HitService.AddFiringListener(CubeHitCrosshairShieldsUpdateHandler);
		 // Hidden until the first event; the handler reactivates it.
		 gameObject.SetActive(false);
	}
    
	private void CubeHitCrosshairShieldsUpdateHandler(bool isShieldShowing) 
	{
        // Shield or default sprites are chosen only when a new sequence starts; a restart keeps
        // the earlier choice.
        if(fadeTS == null)
        {
			gameObject.SetActive(true);
			
			if(isShieldShowing)
			{
				shieldsHitCrosshairSpritesParent.SetActive(true);
				defaultHitCrosshairSpritesParent.SetActive(false);
			}
			else
			{	
				shieldsHitCrosshairSpritesParent.SetActive(false);
				defaultHitCrosshairSpritesParent.SetActive(true);	
			}
				
            // Clearing fadeTS on completion lets the next hit build a fresh sequence.
            fadeTS = new Sequence(new SequenceParms().OnComplete(delegate {
               gameObject.SetActive(false);
               fadeTS = null;
            }));
			
			var alpha = 1f;
            fadeTS.Append(HOTween.To(_damagePanel, 0.06f, new TweenParms().Prop("alpha", alpha).Ease(EaseType.EaseInSine)));
            alpha = 0f;
            fadeTS.Append(HOTween.To(_damagePanel, 0.3f, new TweenParms().Prop("alpha", alpha).Ease(EaseType.EaseOutSine)));
            fadeTS.Play();
        }
        else
            fadeTS.Restart();
	}

	private void OnDestroy() 
	{
		HitService.RemoveFiringListener(CubeHitCrosshairShieldsUpdateHandler);

		if(fadeTS != null)
			fadeTS.Kill();
	}
}
