internal sealed class TechTreeScreen : ScreenBase, Framework.ES.IComponent
{
	public TechTree TechTreeView;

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
	public GuiScreens GetScreenType()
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
	public bool GetRequiresFocus()
	{
		return true;
	}

	public ScreenResult OnEnter()
	{
		this.TechTreeView.Show();
		this.OnShowListeners();
		return ScreenResult.Success;
	}

	public bool EscKeyPressed()
	{
		this.TechTreeView.Hide();
		return true;
	}

	public bool IsOpen()
	{
		return this.TechTreeView.IsActive();
	}
}
