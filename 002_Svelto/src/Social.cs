/*
 * The social panel the social screen shows and hides. On Start it gives itself to the social
 * screen and hides, until the screen shows it.
 */
using Svelto.IoC;
using UnityEngine;

public class Social : MonoBehaviour
{
	[Inject]
	internal SocialScreen Screen { private get; set; }

	void Start()
	{
		Screen.SocialPanel = this;
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
}
