/// <summary>
/// Describes the tech tree screen to the screen system: it is modal, uses the full-screen-interface
/// top bar and allows only GUI shortcuts without switching. Showing, hiding and the active check
/// are delegated to TechTreeView, and ShowScreen shows the view before notifying the callbacks
/// added through AddShowCallback.
/// </summary>
internal sealed class TechTreeScreen : ScreenBase, Framework.ES.IComponent
{
	public TechTree TechTreeView;

	/// <summary>
	/// The no-op starting delegate keeps this field non-null, so ShowScreen can invoke it without a
	/// check.
	/// </summary>
	private System.Action OnShowListeners = () => { };

	public TechTreeScreen()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddShowCallback(System.Action callback)
	{
		this.OnShowListeners += callback;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveShowCallback(System.Action callback)
	{
		this.OnShowListeners -= callback;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GuiScreens GetScreen()
	{
		return GuiScreens.TechTree;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.FullScreenInterface;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShortCutMode GetShortCutMode()
	{
		return ShortCutMode.OnlyGUINoSwitching;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsModal()
	{
		return true;
	}

	public ScreenResult ShowScreen()
	{
		this.TechTreeView.Show();
		this.OnShowListeners();
		return ScreenResult.Opened;
	}

	public bool HideScreen()
	{
		this.TechTreeView.Hide();
		return true;
	}

	public bool IsScreenActive()
	{
		return this.TechTreeView.IsActive();
	}
}
