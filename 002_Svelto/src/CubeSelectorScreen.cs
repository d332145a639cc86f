/*
 * A modal, full-screen GUI screen that shows and hides the CubeSelector view. It calls every
 * registered handler each time it is shown, and closes by asking the injected GuiScreenManager for
 * no screen.
 */
using System;
using UnityEngine;

sealed class CubeSelectorScreen : ScreenBase, Framework.ES.IComponent
{
    public CubeSelector CubeSelectorView;
	
	Action onPaused;
	static Action NoOp;
	public CubeSelectorScreen()
	{
		// A shared empty delegate is added first, so ShowScreen can call onPaused even before any
		// handler has been registered.
		if (NoOp==null) NoOp = new Action (NoOpStaticMethod); 
		onPaused += NoOp;
	}
	
	
	/// <summary>
	/// Synchronized locks the instance, so adding and removing handlers cannot interleave with each
	/// other.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddShowHandler(Action act)
	{
		onPaused += act;
	}
	
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveShowHandler(Action act)
	{
		onPaused -= act;
	}

    [Svelto.IoC.Inject]
    public GuiScreenManager Gui { private get; set; }
	
	public GuiScreens GetScreen()
	{
		return GuiScreens.CubeSelector;
	}

	public TopBarStyle GetTopBarStyle()
	{
		return TopBarStyle.FullScreenInterface;
	}

	public ShortCutMode GetShortCutMode()
	{
		return global::ShortCutMode.OnlyGUINoSwitching;
	}

	public bool IsModal()
	{
		return true;
	}

	public ScreenResult ShowScreen()
	{
	    this.CubeSelectorView.Show();
		this.onPaused();
		return ScreenResult.Opened;
	}

	public bool HideScreen()
	{
        this.CubeSelectorView.Hide();
		return true;
	}

	public bool IsScreenActive()
	{
		return this.CubeSelectorView.IsActive();
	}

	public void CloseScreen()
	{
        this.Gui.RequestScreen(GuiScreens.None, GuiInputType.Hide);
	}
	
	private static void NoOpStaticMethod()
	{
		
	}
}
