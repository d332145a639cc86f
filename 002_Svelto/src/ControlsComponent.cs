/// <summary>
/// Describes the controls screen to the screen system: it is modal, keeps the top bar off screen
/// and allows all shortcuts. Showing, hiding and the active check are delegated to ControlsView,
/// and ShowScreen shows the view before notifying the callbacks added through AddShowCallback.
/// </summary>
internal sealed class ControlsComponent : ScreenBase, Framework.ES.IComponent
{
	public ControlsScreen ControlsView;

	/// <summary>
	/// The no-op starting delegate keeps this field non-null, so ShowScreen can invoke it without a
	/// check.
	/// </summary>
	private System.Action OnShowListeners = () => { };

	public ControlsComponent()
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
		return GuiScreens.ControlsScreen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.OffScreen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShortCutMode GetShortCutMode()
	{
		return ShortCutMode.AllShortCuts;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsModal()
	{
		return true;
	}

	public ScreenResult ShowScreen()
	{
		this.ControlsView.Show();
		this.OnShowListeners();
		return ScreenResult.Opened;
	}

	public bool HideScreen()
	{
		this.ControlsView.Hide();
		return true;
	}

	public bool IsScreenActive()
	{
		return this.ControlsView.IsActive();
	}
}
