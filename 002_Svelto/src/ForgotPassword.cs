/*
 * Button handler that bubbles a forgot-password request up the transform hierarchy to a Login
 * target.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public class ForgotPassword : MonoBehaviour 
{
    BubbleSignal<Login> forgotPasswordSignal;

    void Start()
    {
        forgotPasswordSignal = new BubbleSignal<Login>(transform);
    }

	void OnClick()
	{
        forgotPasswordSignal.TargetedDispatch<string>(Login.OpenForgotPasswordLink);
	}
}
