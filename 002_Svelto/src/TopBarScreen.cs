/*
 * Wraps the TopBar widget as a modal screen. Showing or hiding forwards to the widget and then
 * fires the show or hide listeners, and the screen's active state is the widget's.
 */
using System;
using System.Runtime.CompilerServices;
using Framework.ES;

internal sealed class TopBarScreen : ScreenBase, IComponent {
	public TopBar TopBarWidget;
	private Action onShow;
	private Action onHide;

	public TopBarScreen ()
	{
		// Empty starting handlers let ShowScreen and HideScreen fire the events with no null
		// check.
		this.onShow = delegate { };
		this.onHide = delegate { };
	}

	/// <summary>
	/// Synchronized locks this instance while a listener is added or removed; the new keyword hides
	/// the base class's listener methods.
	/// </summary>
	[MethodImpl (MethodImplOptions.Synchronized)]
	public new void AddShowListener (Action act)
	{
		this.onShow += act;
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public new void RemoveShowListener (Action act)
	{
		this.onShow -= act;
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public new void AddHideListener (Action act)
	{
		this.onHide += act;
	}

	[MethodImpl (MethodImplOptions.Synchronized)]
	public new void RemoveHideListener (Action act)
	{
		this.onHide -= act;
	}

	[SpecialName]
	public GuiScreens GetScreen ()
	{
		return GuiScreens.TopBar;
	}

	[SpecialName]
	public TopBarStyle GetTopBarStyle ()
	{
		return TopBarStyle.Expanded;
	}

	[SpecialName]
	public ShortCutMode GetShortCutMode ()
	{
		return ShortCutMode.AllShortCuts;
	}

	[SpecialName]
	public bool IsModal ()
	{
		return true;
	}

	public new ScreenResult ShowScreen ()
	{
		// The widget is shown before listeners run, so they already see it visible; the method
		// always returns Opened.
		this.TopBarWidget.Show ();
		this.onShow ();
		return ScreenResult.Opened;
	}

	public new bool HideScreen ()
	{
		this.TopBarWidget.Hide ();
		this.onHide ();
		return true;
	}

	public new bool IsScreenActive ()
	{
		return this.TopBarWidget.IsActive ();
	}

    public bool RequestsOnlyTopBarFill ()
	{
		return true;
	}

    public void SetBarStyle(TopBarStyle style)
    {
        this.TopBarWidget.SetDisplayStyle(style);
    }
}
