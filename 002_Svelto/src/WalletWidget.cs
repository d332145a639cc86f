/*
 * Shows the two wallet totals and counts them up when the wallet changes. Each change stops
 * running animations and starts one coroutine per label. Each coroutine picks a duration from the
 * size of the increase and steps the shown number from the last stored value to the new one. It
 * saves progress into rpCurrent or gcCurrent each frame, so an interrupted count resumes from
 * where it stopped. A scale pulse plays on each change.
 */
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Mothership;
using Svelto.Communication.SignalChain;
using Svelto.IoC;
using UnityEngine;

public sealed class WalletWidget : MonoBehaviour, IChainListener
{
	public UILabel rpTotalLabel;
	public UILabel gcTotalLabel;
	public Transform scaleUpTransform;

	public bool animateUp = true;
	// The time in seconds of the animation.
	public float scaleUpSizeTime = 0.1f;

	// The size of the dip
	public float scaleUpAmount = 2;

	public float initialWait;

	public float animate10Time = 0.5f;
	public float animate100Time = 1.0f;
	public float animate1000Time = 2.0f;
	
	uint rpCurrent;
	uint gcCurrent;

	bool _disableAnimate;
	bool _validateInitialWalletValues;

    [Inject]
    public IWallet wallet
    {
        private get { return _wallet; }
        set { _wallet = value; }
    }


    IWallet _wallet;

	void Start()
	{
		// Register us with the wallet.
		wallet.AddWalletChangedListener(OnWalletChanged);

		// No slide in
		rpCurrent = 0;
		gcCurrent = 0;
	}

	/// <summary>
	/// Re-registers after the widget is disabled and enabled again; OnDisable removes the listener
	/// and stops the counting.
	/// </summary>
	void OnEnable()
    {
        if (wallet != null)
        {
            // Register us with the wallet.
            wallet.AddWalletChangedListener(OnWalletChanged);
        }
    }

    void OnDisable()
    {
		wallet.RemoveWalletChangedListener(OnWalletChanged);

		// Stop any coroutine for free coin animation
		StopAllCoroutines();
	}

	void OnWalletChanged(uint newRp, uint newGc)
	{
		// Stop and previous coin coroutine
		StopAllCoroutines();

		// Both coroutines are gated on rpTotalLabel, so the second total only animates when the
		// first label exists.
		if (rpTotalLabel != null)
        {
            // Switch to the new number.

            if (rpTotalLabel != null)
                StartCoroutine(AnimateWalletWidget(true, newRp));

            if (gcTotalLabel != null)
                StartCoroutine(AnimateWalletWidget(false, newGc));

            _validateInitialWalletValues = true;
        }
    }

	public void Listen<T>(T message)
	{
		if(message is string)
		{
			var type = message as string;

			// Disable animation.
			if (type == "disablewallet")
			{
				// Only the initial wait is skipped while disabled; the count-up still runs.
				_disableAnimate = true;
			}
			else if (type == "enablewallet")
			{
                _disableAnimate = false;
			}
		}
	}

	IEnumerator AnimateWalletWidget(bool rpNotGc, uint newValue)
	{
		// Read before the first yield, so both totals of the first change snap to their values.
		bool snapToValue = !_validateInitialWalletValues;

		// Initial delay.
		if(!_disableAnimate && initialWait > 0)
			yield return new WaitForSeconds(initialWait);

		uint oldValue = 0;
		UILabel selectedLabel = null;

		// Select the correct value.
		if(rpNotGc)
		{
			oldValue = rpCurrent;
			selectedLabel = rpTotalLabel;
		}
		else
		{
			oldValue = gcCurrent;
			selectedLabel = gcTotalLabel;
		}

        uint fromValue = oldValue;
        // Unsigned subtraction cast to int: a decrease gives a negative stepNumber, which falls to
        // the 0.01 second default below, and the later unsigned addition wraps back to the new
        // value.
        int stepNumber = (int)(newValue - fromValue);
		float animTime = 0.01f;

		// The flag is never reset, so only the first change after creation snaps straight to
		// the values.
		if(snapToValue)
		{
			animTime = 0f;
		}
		else if(stepNumber > 1)
		{
			// Example: a rise from 40 to 120 gives stepNumber 80 and animate100Time, 1 second;
			// half way through, the label shows 40 + 40 = 80.
			if(stepNumber <=10)
				animTime = animate10Time;
			else if(stepNumber <= 100)
				animTime = animate100Time;
			else
				animTime = animate1000Time;
		}

		ScaleUpTimeEvent(animTime);

		if (animTime <= 0.0f)
		{
            selectedLabel.text = newValue.ToString();

            // Store the new value.
            if (rpNotGc)
                rpCurrent = newValue;
            else
                gcCurrent = newValue;
        }
		else
		{
            float counter = 0;
            // Tick until the time is up.
            while (counter < animTime)
            {
                // Increase by the time since the last frame.
                counter += Time.deltaTime;

                // Calculate the fraction through the animTime.
                float fraction = Mathf.Clamp01(counter / animTime);

                // Calculate the new value as a fraction between the current and new values.
                fromValue = oldValue + (uint)(Mathf.CeilToInt(fraction * stepNumber));

                // Display the value
                selectedLabel.text = fromValue.ToString();

                // Store the new value.
                if (rpNotGc)
                {
                    rpCurrent = fromValue;
				}
				else
				{
					gcCurrent = fromValue;
				}

				yield return null;
			}
		}
	}

	/// <summary>
	/// Grows scaleUpTransform to scaleUpAmount over scaleUpSizeTime with an ease-in, then back to
	/// unit scale over four times that; with defaults, 0.1 second up to 2x and 0.4 second down.
	/// </summary>
	void ScaleUpTimeEvent(float timeDelay)
	{
		
		if(scaleUpTransform != null)
		{
			Sequence scaleUpSequence = new Sequence(new SequenceParms());
			scaleUpSequence.Append(HOTween.To(scaleUpTransform, scaleUpSizeTime,
					new TweenParms().Prop("localScale", Vector3.one * scaleUpAmount)
					                .Ease(EaseType.EaseInCubic)));
			
			scaleUpSequence.Append(HOTween.To(scaleUpTransform, scaleUpSizeTime*4,
					new TweenParms().Prop("localScale", Vector3.one)
					                .Ease(EaseType.EaseOutSine)));

			scaleUpSequence.Play();
		}
	}
}
