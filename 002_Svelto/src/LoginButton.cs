/*
 * On click, sends LOGIN_BUTTON_PRESSED up the hierarchy as a signal targeted at Login, which
 * starts login.
 */
using UnityEngine;
using Svelto.Communication.SignalChain;

public class LoginButton : MonoBehaviour
{	
	BubbleSignal<Login> m_onLoginButtonPressed;

	void Start ()
	{
		m_onLoginButtonPressed = new BubbleSignal<Login>(base.transform);
	}

	void OnClick()
	{
		m_onLoginButtonPressed.TargetedDispatch<string>(MessageStrings.LOGIN_BUTTON_PRESSED);
	}
}
