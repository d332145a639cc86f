/*
 * Modal full-screen GUI screen wrapping a Social panel. Showing it shows the panel and fires the
 * shown listeners, and hiding it always reports success.
 */
using System;
using System.Runtime.CompilerServices;
using Framework.ES;

internal sealed class SocialScreen : ScreenBase, IComponent
{
	public Social SocialPanel;
	Action onTabChanged;

	public SocialScreen()
	{
		// An empty start delegate lets ShowScreen invoke listeners without a null check.
		onTabChanged = _EmptyDelegate;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddShownListener(Action callback)
	{
		onTabChanged += callback;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveShownListener(Action callback)
	{
		onTabChanged -= callback;
	}

	public GuiScreens GetScreen() { return GuiScreens.Social; }
	public TopBarStyle GetTopBarStyle() { return TopBarStyle.FullScreenInterface; }
	public ShortCutMode GetShortCutMode() { return ShortCutMode.OnlyGUINoSwitching; }
	public bool IsModal() { return true; }

	public ScreenResult ShowScreen()
	{
		SocialPanel.Show();
		onTabChanged();
		return ScreenResult.Opened;
	}

	public bool HideScreen()
	{
		SocialPanel.Hide();
		return true;
	}

	public bool IsScreenActive()
	{
		// A missing panel counts as inactive rather than throwing.
		if (SocialPanel == null)
		{
			return false;
		}
		return SocialPanel.IsActive();
	}

	static void _EmptyDelegate() {}
}
