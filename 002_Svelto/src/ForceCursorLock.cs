/*
 * Locks the cursor again when the application regains focus, unless an injected cursor mode exists
 * and is set to something other than Lock.
 */
using UnityEngine;
using System.Collections;
using Svelto.IoC;

sealed public class ForceCursorLock : MonoBehaviour
{
	ICursorMode _cursorMode;
	
	[Inject]
	public ICursorMode cursorMode
	{
		private get { return _cursorMode; }
		set{ _cursorMode = value; }
	}

	void OnApplicationFocus(bool state)
	{
		// With no injected cursor mode, focus always triggers the lock.
		if(state == true && (cursorMode == null || cursorMode.currentMode == Mode.Lock))
		{
			StartCoroutine(TryToFindCursorAndLockIt());
		}
	}

	IEnumerator TryToFindCursorAndLockIt()
	{
		// Sets the lock on two successive frames, waiting for the end of each.
		for(int i=0; i<2; ++i)
		{
			Screen.lockCursor = true;
			yield return new WaitForEndOfFrame();
		}
	}
}
