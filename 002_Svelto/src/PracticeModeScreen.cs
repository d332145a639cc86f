/*
 * A screen entry with no visible screen of its own. Showing it runs a robot save command when the
 * session may launch, and it always reports itself as inactive and as hidden successfully.
 */
using System.Runtime.CompilerServices;
using Framework.ES;
using Svelto.IoC;

internal sealed class PracticeModeScreen : ScreenBase, IComponent {
	[Inject]
	public LaunchValidator Session { private get; set; }

    [Inject]
    public GameSettings Options { private get; set; }

    [Inject]
    public CommandFactory Injector { private get; set; }

    [SpecialName]
	public GuiScreens GetScreen ()
	{
		return GuiScreens.PracticeMode;
	}

	[SpecialName]
	public TopBarStyle GetTopBarStyle ()
	{
		return TopBarStyle.TimerHidden;
	}

	[SpecialName]
	public ShortCutMode GetShortCutMode ()
	{
		return ShortCutMode.OnlyEsc;
	}

	[SpecialName]
	public bool IsModal ()
	{
		return false;
	}

	public new bool IsScreenActive ()
	{
		return false;
	}

	public new ScreenResult ShowScreen ()
	{
		// When launch is allowed, the controller is built with the injected game settings as its
		// constructor argument and the method returns None, since no screen is opened; otherwise
		// it returns NotShown.
		if (this.Session.CanLaunch ()) {
			RobotSaveController robotSaveController = this.Injector.CreateWithArgs<RobotSaveController> (new object[] {
				this.Options
			});
			robotSaveController.Execute ();
			return ScreenResult.None;
		}
		return ScreenResult.NotShown;
	}

	public new bool HideScreen ()
	{
		return true;
	}
}
