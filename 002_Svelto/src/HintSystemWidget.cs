/*
 * Shows one hint at a time with layered animations and a pulsing glow. The widget registers itself
 * with HintController, which calls ShowHint. Each show or hide stops all running coroutines first,
 * so a new call cancels any sequence in progress. Showing plays primary then secondary
 * in-animations, starts the glow pulse and plays the hint sound; hiding reverses this. ShowingHint
 * stays true from the start of a show until the out-animations finish.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Svelto.IoC;
using UnityEngine;

public sealed class HintSystemWidget : MonoBehaviour {
	public float HintDuration = 5.0f;
	public UILabel HintLabel;
	public UITexture GlowTexture;
	public Color StartingColour = Color.white;
	public Color PulseColour = Color.magenta;
	public float StartingBrightness = 1;
	public float PulseBrightness = 1;
	public float PulseDuration = 1;
	public EaseType PulseEase = EaseType.EaseInOutSine;
	
	public string[] PrimaryAnimationsIn = new string[] { "HintSystem_in" };
	public string[] PrimaryAnimationsOut = new string[] { "HintSystem_out" };
	public string[] SecondaryAnimationsIn = new string[] { "HintSystem_in_Pulse" };
	public string[] SecondaryAnimationsOut = new string[] { "HintSystem_out_Pulse" };
	
	[NonSerialized]
	public bool ShowingHint;
	
	private Animation[] allAnimations;
	private Tweener glowTweener;
	private Hint currentHint;
	
	[Inject] internal HintController HintService { private get; set; }

	private void Start() {
		HintService.HintWidget = this;
		allAnimations = GetComponentsInChildren<Animation>();
	
		SetAnimations( PrimaryAnimationsOut );
		SetAnimations( SecondaryAnimationsOut );
		
		// Jumping every state to its end makes the widget start in the hidden pose without
		// animating out.
		foreach( var animation in allAnimations ) {
			foreach( AnimationState state in animation ) {
				state.normalizedTime = 1.0f;
			}
		}
	}
	
	public void ShowHint( Hint hint ) {
		// A hint for an inactive object is dropped, since coroutines cannot run on it.
		if( !gameObject.activeInHierarchy ) {
			return;
		}
		
		HintLabel.text = hint.DisplayText;
		currentHint = hint;
		Fabric.EventManager.Instance.PostEvent( "UIHintAdvised", Fabric.EventAction.PlaySound );
		StopAllCoroutines();
		StartCoroutine( ShowHintRoutine() );
	}
	
	private IEnumerator ShowHintRoutine() {
		ShowingHint = true;
		
		if( GlowTexture != null ) {
			GlowTexture.color = StartingColour * StartingBrightness;
		}
		
		float primaryInLength = SetAnimations( PrimaryAnimationsIn );

		yield return new WaitForSeconds( primaryInLength );

		primaryInLength = SetAnimations( SecondaryAnimationsIn );
		
		yield return new WaitForSeconds( primaryInLength );
		
		PulsateGlow( true );
		
		if( !String.IsNullOrEmpty( currentHint.SoundEvent ) ) {
			Fabric.EventManager.Instance.PostEvent( currentHint.SoundEvent, Fabric.EventAction.PlaySound );
		}
		
		// primaryInLength now holds the secondary length. Example: HintDuration 5 with a 1.5 s
		// secondary clip gives 3.5 s of display; a clip longer than HintDuration gives 0.
		yield return new WaitForSeconds( Mathf.Max( HintDuration - primaryInLength, 0 ) );

		HideHint();
	}
	
	public void HideHint() {
		if( ( currentHint != null ) && 
			!String.IsNullOrEmpty( currentHint.SoundEvent ) ) {
			Fabric.EventManager.Instance.PostEvent( currentHint.SoundEvent, Fabric.EventAction.StopSound );
		}
		Fabric.EventManager.Instance.PostEvent( "UIHintDismissed", Fabric.EventAction.PlaySound );
		
		StopAllCoroutines();
		StartCoroutine( HideHintRoutine() );
	}

	private IEnumerator HideHintRoutine() {
		PulsateGlow( false );
		float secondaryOutLength = SetAnimations( SecondaryAnimationsOut );
		
		yield return new WaitForSeconds( secondaryOutLength );

		SetAnimations( PrimaryAnimationsOut );
		ShowingHint = false;

		StopAllCoroutines();
    }
	
	private void OnDisable() {
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Plays each named clip from the start on every Animation that has it. Returns the longest
	/// clip length, or 0 when no clip is found, and callers wait that long.
	/// </summary>
	private float SetAnimations( string[] names ) {
		float maxTime = 0;
		foreach( var name in names ) {
			foreach( var animation in allAnimations ) {
				var clip = animation.GetClip( name );
				if( clip != null ) {
					animation.Rewind();
					animation.Play( name );
					
					maxTime = Mathf.Max( maxTime, clip.length );
				}
			}
		}
		return maxTime;
	}
	
	private void PulsateGlow( bool pulsate ) {
		if( GlowTexture == null ) return;
		// Once no hint is shown, no new tween starts, which ends the pulse loop.
		if( !ShowingHint ) return;
		
		if( glowTweener != null) {
			glowTweener.Kill();
		}
		
		var glowTarget = StartingColour * StartingBrightness;
		if( pulsate ) {
			glowTarget = PulseColour * PulseBrightness;
		}
		// On completion the tween calls PulsateGlow by name with the opposite flag, so the glow
		// swings between the starting and pulse colours until ShowingHint turns false. Killing the
		// old tweener first keeps only one running.
		glowTweener = HOTween.To(GlowTexture, PulseDuration, new TweenParms().Prop( "color", glowTarget ).Ease(PulseEase).OnComplete(gameObject, "PulsateGlow", !pulsate));
	}
}
