/*
 * Runs the startup sequence once the framework is initialized, as a coroutine on the task runner.
 * Each step waits on a polled condition before the next begins. The loading icon is shown and the
 * free cursor mode is pushed first. Keyboard shortcuts are disabled until the tutorial finishes.
 * Along the way the sequence waits for repair data and garage readiness, removes the robot, shows
 * rewards and the score, then runs the tutorial. After that it restores shortcuts, activates the
 * prompt and starts music.
 */
using System.Collections;
using Svelto.Context;
using Svelto.IoC;
using Svelto.Tasks;
using UnityEngine;

internal sealed class LoadingIconInitializer : IWaitForFrameworkInitialization
{
	private GameObject _loadingIcon;
	
	private AutoRepairModel _session;
	
	private LevelRewardsScreen _authentication;
	
	private GarageController _playerLoader;
	
	private GameObjectFactory _prefabFactory;
	
	private ICursorMode _cursorModes;
	
	private GuiScreenManager _shortCuts;
	
	private ConfirmationPrompt _camera;
	
	private MusicService _musicPlayer;
	
	private LastBattleScoreScreen _loader;
	
	private TutorialService _tutorial;
	
	[Inject] internal AutoRepairModel Session { private get { return _session; } set { _session = value; } }
	
	[Inject] internal LevelRewardsScreen Authentication { private get { return _authentication; } set { _authentication = value; } }
	
	[Inject] internal GarageController PlayerLoader { private get { return _playerLoader; } set { _playerLoader = value; } }
	
	[Inject] internal GameObjectFactory PrefabFactory { private get { return _prefabFactory; } set { _prefabFactory = value; } }
	
	[Inject] internal ICursorMode CursorModes { private get { return _cursorModes; } set { _cursorModes = value; } }
	
	[Inject] internal GuiScreenManager ShortCuts { private get { return _shortCuts; } set { _shortCuts = value; } }
	
	[Inject] internal ConfirmationPrompt Camera { private get { return _camera; } set { _camera = value; } }
	
	[Inject] internal MusicService MusicPlayer { private get { return _musicPlayer; } set { _musicPlayer = value; } }
	
	[Inject] internal LastBattleScoreScreen Loader { private get { return _loader; } set { _loader = value; } }
	
	[Inject] internal TutorialService Tutorial { private get { return _tutorial; } set { _tutorial = value; } }
	
	public void OnFrameworkInitialized()
	{
		TaskRunner.Instance.Run(RunStartup());
	}
	
	/// <summary>
	/// The order matters because each while loop yields a frame until the previous service reports
	/// completion. Reordering could apply rewards or show the score before their data exists.
	/// </summary>
	IEnumerator RunStartup()
	{
		ShowLoadingIcon();
		ShortCuts.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
		while (!Session.HasRepairData())
		{
			yield return null;
		}
		while (!PlayerLoader.IsReady())
		{
			yield return null;
		}
		// The robot removal is started here and then polled until IsRemovingRobot turns false.
		PlayerLoader.RemoveRobot();
		while (PlayerLoader.IsRemovingRobot())
		{
			yield return null;
		}
		Authentication.RequestRewards();
		while (!Authentication.IsShowing())
		{
			yield return null;
		}
		Loader.RequestScore();
		while (!Loader.IsScoreReady())
		{
			yield return null;
		}
		// The icon is removed only after both the rewards screen and the score are ready. Hiding
		// also pops the cursor mode pushed in ShowLoadingIcon.
		HideLoadingIcon();
		Authentication.ApplyRewards();
		while (Authentication.IsScreenActive())
		{
			yield return null;
		}
		Loader.ShowScore();
		while (!Loader.IsScoreReady())
		{
			yield return null;
		}
		// The tutorial starts only after the rewards screen is no longer active and the score has
		// been shown.
		Tutorial.StartTutorial();
		while (!Tutorial.IsTutorialDone())
		{
			yield return null;
		}
		// Restores full shortcuts, which were blocked since the start of the sequence.
		ShortCuts.SetShortCutMode(ShortCutMode.AllShortCuts);
		Camera.Activate();
		MusicPlayer.PlayMusic();
	}
	
	/// <summary>
	/// Builds the icon from a prefab and pushes free cursor mode. HideLoadingIcon must pop the mode
	/// to keep the push/pop stack balanced.
	/// </summary>
	void ShowLoadingIcon()
	{
		_loadingIcon = PrefabFactory.Build(Prefabs.ServiceLoadingIcon);
		_loadingIcon.name = StringDecoder.GetString(-62520605);
		_loadingIcon.SetActive(true);
		CursorModes.PushFreeMode();
	}
	
	void HideLoadingIcon()
	{
		CursorModes.PopFreeMode();
		UnityEngine.Object.Destroy(_loadingIcon);
	}
}
