/// <summary>
/// Hides and restores a set of AvatarHider objects plus a main and a secondary avatar. The two
/// avatars arrive through the change listener registered on the injected SelectionNotifier.
/// HideAvatars and ShowAvatars are meant to be called as a pair: one saves the main avatar's
/// earlier active state and the other restores it.
/// </summary>
internal sealed class AvatarVisibility : ControllerBase
{
	private UnityEngine.GameObject mainAvatar;

	private UnityEngine.GameObject secondaryAvatar;

	private bool mainAvatarWasActive = true;

	private SelectionNotifier avatarSystem;

	private System.Collections.Generic.List<AvatarHider> avatarHiders;

	public AvatarVisibility()
	{
		this.SetAvatarHiders(new System.Collections.Generic.List<AvatarHider>());
	}

	[Svelto.IoC.Inject]
	public SelectionNotifier AvatarSystem
	{
		private get
		{
			return this.avatarSystem;
		}
		set
		{
			this.avatarSystem = value;
		}
	}

	/// <summary>
	/// Returns the live list, which starts empty, so callers register hiders by adding to it
	/// directly.
	/// </summary>
	public System.Collections.Generic.List<AvatarHider> GetAvatarHiders()
	{
		return this.avatarHiders;
	}

	private void SetAvatarHiders(System.Collections.Generic.List<AvatarHider> value)
	{
		this.avatarHiders = value;
	}

	public void OnDependenciesInjected()
	{
		this.AvatarSystem.AddChangeListener(new System.Action<UnityEngine.GameObject, UnityEngine.GameObject>((UnityEngine.GameObject main, UnityEngine.GameObject secondary) =>
		{
			this.mainAvatar = main;
			this.secondaryAvatar = secondary;
		}));
	}

	public void HideAvatars()
	{
		foreach (AvatarHider avatarHider in this.GetAvatarHiders())
		{
			avatarHider.HideAvatar();
		}
		if (this.mainAvatar != null)
		{
			// If HideAvatars runs twice before ShowAvatars, this records false, and ShowAvatars
			// then leaves the main avatar inactive.
			this.mainAvatarWasActive = this.mainAvatar.activeSelf;
			this.mainAvatar.SetActive(false);
		}
		if (this.secondaryAvatar != null)
		{
			this.secondaryAvatar.SetActive(false);
		}
	}

	public void ShowAvatars()
	{
		foreach (AvatarHider avatarHider in this.GetAvatarHiders())
		{
			avatarHider.ShowAvatar();
		}
		if (this.mainAvatar != null)
		{
			this.mainAvatar.SetActive(this.mainAvatarWasActive);
		}
		if (this.secondaryAvatar != null)
		{
			// The secondary avatar is always activated, whatever its state was before hiding.
			this.secondaryAvatar.SetActive(true);
		}
	}
}
