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
	public new GuiScreens Screen ()
	{
		return GuiScreens.PracticeMode;
	}

	[SpecialName]
	public new TopBarStyle BarStyle ()
	{
		return TopBarStyle.TimerHidden;
	}

	[SpecialName]
	public new ShortCutMode ShortCuts ()
	{
		return ShortCutMode.OnlyEsc;
	}

	[SpecialName]
	public new bool StartsVisible ()
	{
		return false;
	}

	public new bool IsScreenActive ()
	{
		return false;
	}

	public new ScreenResult ShowScreen ()
	{
		if (this.Session.CanLaunch ()) {
			RobotSaveController robotSaveController = this.Injector.CreateWithArgs<RobotSaveController> (new object[] {
				this.Options
			});
			robotSaveController.Execute ();
			return ScreenResult.NONE;
		}
		return ScreenResult.NO_FLOW_NO_TRANSITION;
	}

	public new bool HideScreen ()
	{
		return true;
	}
}
