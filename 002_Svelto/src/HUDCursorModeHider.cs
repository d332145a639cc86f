/*
 * Shows this object only while no screen or the chat screen is open, and checks again each time a
 * menu closes; the listener is removed on destroy.
 */
using UnityEngine;
using Svelto.IoC;

public sealed class HUDCursorModeHider : MonoBehaviour {
	
	[Inject] internal GuiScreenManager ScreenController { private get; set; }

	private void Start() {
		ScreenController.AddMenuClosedListener( CursorScreenChangeCallback );
	}

	private void CursorScreenChangeCallback() {
		if (ScreenController.GetOpenScreen() == GuiScreens.None || 
		    ScreenController.GetOpenScreen() == GuiScreens.Chat ) {
	        gameObject.SetActive( true );
		} else {
	        gameObject.SetActive( false );
		}
	}

	private void OnDestroy() 
	{
		ScreenController.RemoveMenuClosedListener( CursorScreenChangeCallback );
	}
}
