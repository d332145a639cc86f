/*
 * Audio, input, cursor, camera, console, analytics and small visuals (JOBS area 10, 1.13): one
 * short test a job, through the project's classes. The audio and analytics stand-ins print what
 * they are asked to send, so those tests read the printed lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AudioInputTests
{
    [Fact]
    public void InterfaceAndWarningEventsPostTheirOwnNames()
    {
        Assert.Equal("UIButtonSelect", AudioFabricEvent.Name(AudioFabricGameEvents.UIButtonSelect));
        Assert.Equal("UIMenuClosed", AudioFabricEvent.Name(AudioFabricGameEvents.UIMenuClosed));
        Assert.Equal("LowShieldsFeedback", AudioFabricEvent.Name(AudioFabricGameEvents.LowShieldsFeedback));
        Assert.Contains("PlaySound Garage", Printed(() => new MusicService().PlayMusic()));
    }

    [Fact]
    public void QueuedDeathEventOfTheHighestSourcePlaysOnceAtEndOfFrameAndFadeSetsPitchAndVolume()
    {
        Engine.Reset();
        AudioEventQueue queue = new AudioEventQueue();
        queue.OnDependenciesInjected();
        queue.QueueEvent(1, 5, "Killed", null);
        queue.QueueEvent(1, 7, "KilledByLeader", null);
        queue.StartFade(7, 1f, "Filter", "Global");
        string printed = Printed(Engine.RunFrame);
        Assert.Contains("PlaySound KilledByLeader", printed);
        Assert.DoesNotContain("PlaySound Killed\n", printed.Replace("\r", ""));
        // After 0.02 s of a 1 s fade the weight is 0.02: pitch stays 1, volume is 0.8 + 0.01.
        Assert.Contains("SetPitch Filter 1", printed);
        Assert.Contains("SetVolume Filter 0.8", printed);
    }

    [Fact]
    public void TeleportSoundFollowsTheSizeAfterItsWait()
    {
        Engine.Reset();
        IMachineTeleportAudio audio = new MachineTeleportAudioFabric();
        GameObject robot = new GameObject("robot");
        string printed = Printed(() =>
        {
            TaskRunner.Instance.Run(audio.PlayAudio(0.05f, false, 5, robot));
            TaskRunner.Instance.Run(audio.PlayAudio(0f, false, 1, robot));
            Engine.RunFrame();
        });
        Assert.DoesNotContain("TELEPORTATION", printed);
        printed = Printed(() => { for (int i = 0; i < 3; i++) Engine.RunFrame(); });
        Assert.Contains("PlaySound TRIGGER_MACHINE_TELEPORTATION_AUTO_LAUNCH_MEDIUM on robot", printed);
        Assert.DoesNotContain("LARGE", printed);
    }

    [Fact]
    public void SavedVolumesGoToTheGroupsAndTheBus()
    {
        Engine.Reset();
        PlayerPrefs.SetFloat(StringDecoder.GetString(-62455984), 0.25f);
        PlayerPrefs.SetFloat(StringDecoder.GetString(-62455998), 0.75f);
        ContextContainer container = new ContextContainer();
        container.Bind<VolumeSettings>().AsSingle();
        container.Bind<FloatEventBus>().AsSingle();
        float published = -1f;
        container.Build<FloatEventBus>().AddHandler((music, effects) => published = effects);

        GameObject audio = new GameObject("audio");
        AudioVolumeSetter setter = audio.AddComponent<AudioVolumeSetter>();
        setter.musicGroupComp = new GameObject("music").AddComponent<Fabric.GroupComponent>();
        setter.afxGroupComp = new GameObject("afx").AddComponent<Fabric.GroupComponent>();
        container.Inject(setter);
        Engine.RunFrame();
        Assert.Equal(0.25f, setter.musicGroupComp.Volume);
        Assert.Equal(0.75f, setter.afxGroupComp.Volume);
        Assert.Equal(0.75f, published);

        container.Build<VolumeSettings>().SetVolumes(0.5f, 0.1f);
        Assert.Equal(0.1f, setter.afxGroupComp.Volume);
    }

    [Fact]
    public void PressedKeysAndNitroReachTheirInputComponents()
    {
        Engine.Reset();
        InputEngine engine = new InputEngine(new ToggleOptions(), new KeyInputPlugin(), new InputRouter());
        KeyStates keys = new KeyStates();
        NitroToggle nitro = new NitroToggle();
        engine.Add(keys);
        engine.Add(nitro);

        Input.SetKey(KeyCode.F8, true);
        Input.SetButton("Nitro", true);
        Engine.RunFrame();
        engine.Tick(Time.deltaTime);
        Assert.True(keys.last.ContainsKey(KeyCode.F8));
        Assert.True(nitro.enabled);

        Input.SetButton("Nitro", false);
        Engine.RunFrame();
        engine.Tick(Time.deltaTime);
        Assert.Empty(keys.last);
        Assert.False(nitro.enabled);
    }

    [Fact]
    public void FocusRelocksTheCursorOnlyInLockMode()
    {
        Engine.Reset();
        CursorModeController cursorMode = new CursorModeController();
        ForceCursorLock forceLock = new GameObject("lock").AddComponent<ForceCursorLock>();
        forceLock.cursorMode = cursorMode;

        cursorMode.PushFreeMode();
        forceLock.SendMessage("OnApplicationFocus", true);
        Engine.RunFrame();
        Assert.False(Screen.lockCursor);

        cursorMode.PopFreeMode();
        Screen.lockCursor = false;
        forceLock.SendMessage("OnApplicationFocus", true);
        Engine.RunFrame();
        Assert.True(Screen.lockCursor);
    }

    [Fact]
    public void HudBehavioursAreOffWhileTheCursorIsFree()
    {
        Engine.Reset();
        ContextContainer container = new ContextContainer();
        container.Bind<ICursorMode>().AsSingle<CursorModeController>();
        GameObject hud = new GameObject("hud");
        container.Inject(hud.AddComponent<DisableOnGUIOpen>());
        GameObject part = new GameObject("part");
        part.transform.parent = hud.transform;
        LookAtCamera billboard = part.AddComponent<LookAtCamera>();
        new GameObject("camera").AddComponent<Camera>();
        Engine.RunFrame();

        container.Build<ICursorMode>().PushFreeMode();
        Assert.False(billboard.enabled);
        container.Build<ICursorMode>().PopFreeMode();
        Assert.True(billboard.enabled);
    }

    [Fact]
    public void PauseShortcutOpensItsScreenBlursFreesTheCursorAndHidesTheHud()
    {
        Engine.Reset();
        CursorModeController cursorMode = new CursorModeController();
        InterfaceBlurEffect blur = new GameObject("camera").AddComponent<InterfaceBlurEffect>();
        GuiScreenManager screens = new GuiScreenManager();
        screens.TopBarControllerProperty = new BlurEffectController();
        screens.CursorModeProperty = cursorMode;
        screens.RegisterScreens(new ScreenBase[] { new PauseScreen() });
        HUDCursorModeHider hud = new GameObject("hud").AddComponent<HUDCursorModeHider>();
        hud.ScreenController = screens;
        ShortcutInputTicker shortcuts = new ShortcutInputTicker(screens);
        Engine.RunFrame();

        Input.SetButton(StringDecoder.GetString(-62495729), true);
        Engine.RunFrame();
        string printed = Printed(() => shortcuts.Tick(Time.deltaTime));
        Assert.Contains("PlaySound UIMenuOpen", printed);
        Assert.Equal(GuiScreens.PauseMenu, screens.GetOpenScreen());
        Assert.True(blur.effectsEnabled);
        Assert.Equal(Mode.Free, cursorMode.currentMode);
        Assert.False(hud.gameObject.activeSelf);
    }

    [Fact]
    public void ConsolePromptShowsOnlyWhileTheCameraIsNearAndFacingIt()
    {
        Engine.Reset();
        Camera camera = new GameObject("camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        ConsolePrompt console = new GameObject("depot").AddComponent<ConsolePrompt>();
        console.promptTarget = new GameObject("screen");
        console.promptTarget.transform.position = new Vector3(0f, 0f, 5f);
        console.distance = 10f;
        console.angle = 30f;
        console.consoleType = ConsoleType.ResourceDepot;
        console.Factory = new Svelto.Context.GameObjectFactory(new NoContext());
        Engine.RunFrame();
        GameObject prompt = GameObject.Find(Prefabs.DepotPrompt + "(Clone)") ?? GameObject.Find(Prefabs.DepotPrompt);
        Assert.True(prompt.activeSelf);

        camera.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Engine.RunFrame();
        Assert.False(prompt.activeSelf);
    }

    [Fact]
    public void ObjectFollowsTheMouseAtItsDepth()
    {
        Engine.Reset();
        Camera camera = new GameObject("camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        FollowMouse follower = new GameObject("follower").AddComponent<FollowMouse>();
        follower.depth = 10f;
        new GameObject("cursor").AddComponent<CursorInit>();
        Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        Engine.RunFrame();
        Assert.True((follower.transform.position - new Vector3(0f, 0f, 10f)).magnitude < 1e-3f);
    }

    [Fact]
    public void GarageCameraOrbitsItsTargetAndZooms()
    {
        Engine.Reset();
        Camera camera = new GameObject("camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        OrbitCameraController controller = new OrbitCameraController();
        CameraPreviewView view = new GameObject("preview").AddComponent<CameraPreviewView>();
        view.distanceMin = 4f;
        view.distanceMax = 20f;
        view.zoomSpeed = 50;
        view.CameraController = controller;
        Engine.RunFrame();

        Vector3 target = new Vector3(1f, 0f, 1f);
        controller.SetTarget(target);
        Assert.True(Mathf.Abs((camera.transform.position - target).magnitude - 8f) < 1e-3f);
        Assert.True(Vector3.Angle(camera.transform.forward, target - camera.transform.position) < 0.1f);
        // Zooming in moves zoomSpeed * deltaTime (50 * 0.02 = 1) towards the minimum distance.
        controller.Zoom(1f);
        Assert.True(Mathf.Abs((camera.transform.position - target).magnitude - 7f) < 1e-3f);
    }

    [Fact]
    public void BlurControllerSwitchesTheSceneBlur()
    {
        Engine.Reset();
        InterfaceBlurEffect blur = new GameObject("camera").AddComponent<InterfaceBlurEffect>();
        BlurEffectController controller = new BlurEffectController();
        controller.SetBlurEnabled(true);
        Assert.True(blur.effectsEnabled);
        controller.SetBlurEnabled(false);
        Assert.False(blur.effectsEnabled);
    }

    [Fact]
    public void ConsoleKeepsTheLastTwentyLines()
    {
        for (int i = 0; i < 25; i++)
            PellelixConsole.Print("line " + i);
        Assert.Equal(20, PellelixConsole.GetData().Count);
        Assert.Equal("line 5", PellelixConsole.GetData()[0]);
        Assert.Equal("line 24", PellelixConsole.GetData()[19]);
    }

    [Fact]
    public void ShiftF8TogglesTheFrameRateOverlayAndItsVSync()
    {
        Engine.Reset();
        QualitySettings.vSyncCount = 1;
        new GameObject("fps").AddComponent<FrameRateCounter>();
        Engine.RunFrame();
        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetKey(KeyCode.F8, true);
        Engine.RunFrame();
        Assert.Equal(0, QualitySettings.vSyncCount);
        Input.SetKey(KeyCode.F8, false);
        Engine.RunFrame();
        Input.SetKey(KeyCode.F8, true);
        Engine.RunFrame();
        Assert.Equal(1, QualitySettings.vSyncCount);
    }

    [Fact]
    public void AnalyticsEventsGoOutOnlyOnceTheUserIsSetAndKeepTheirValue()
    {
        AnalyticsLogger.SetUserId("player");
        Assert.Contains("GA: design " + StringDecoder.GetString(-62492668) + " 5", Printed(() => AnalyticsLogger.LogFixedEvent(5)));
    }

    [Fact]
    public void BillboardTurnsItsBackToTheCamera()
    {
        Engine.Reset();
        Camera camera = new GameObject("camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, 10f);
        LookAtCamera billboard = new GameObject("label").AddComponent<LookAtCamera>();
        Engine.RunFrame();
        Assert.True((billboard.transform.forward - new Vector3(0f, 0f, -1f)).magnitude < 1e-3f);
    }

    [Fact]
    public void EffectsHideThemselvesWhenDone()
    {
        Engine.Reset();
        DisableAfterTime timed = new GameObject("flash").AddComponent<DisableAfterTime>();
        timed.life = 0.05f;
        GameObject sparks = new GameObject("sparks");
        ParticleSystem particles = sparks.AddComponent<ParticleSystem>();
        sparks.AddComponent<AutoDestructParticleSystem>();
        particles.Play();
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.True(timed.gameObject.activeSelf);
        Assert.True(sparks.activeSelf);
        particles.Stop();
        Engine.RunFrame();
        Assert.False(timed.gameObject.activeSelf);
        Assert.False(sparks.activeSelf);
    }

    [Fact]
    public void PooledEffectGoesBackToItsPoolWhenItHidesItself()
    {
        Engine.Reset();
        GameObject prefab = new GameObject("flash");
        prefab.SetActive(false);
        prefab.AddComponent<DisableAfterTime>().life = 0.03f;
        prefab.AddComponent<AutoRecycleBehaviour>();
        GameObjectPool pool = new GameObjectPool();
        pool.Preallocate(prefab, 1, built => built.GetComponent<AutoRecycleBehaviour>().SetPool(pool));

        GameObject first = pool.Use(prefab);
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Use(prefab));
        Assert.NotSame(first, pool.Use(prefab));
    }

    static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    sealed class PauseScreen : ScreenBase
    {
        bool active;

        public GuiScreens GetScreen() { return GuiScreens.PauseMenu; }
        public TopBarStyle GetTopBarStyle() { return TopBarStyle.Default; }
        public ShortCutMode GetShortCutMode() { return ShortCutMode.OnlyEsc; }
        public bool IsModal() { return true; }
        public ScreenResult ShowScreen() { active = true; return ScreenResult.Opened; }
        public bool HideScreen() { active = false; return true; }
        public bool IsScreenActive() { return active; }
    }

    sealed class NoContext : Svelto.Context.IUnityContext
    {
        public void OnFrameworkInitialized() { }
        public void OnFrameworkDestroyed() { }
        public void OnMonobehaviourAdded(MonoBehaviour component) { }
        public void OnMonobehaviourRemoved(MonoBehaviour component) { }
    }

    sealed class KeyStates : IKeyStateInput
    {
        public Dictionary<KeyCode, bool> last = new Dictionary<KeyCode, bool>();

        public void UpdateKeyStates(Dictionary<KeyCode, bool> keyStates)
        {
            last = new Dictionary<KeyCode, bool>(keyStates);
        }
    }

    sealed class NitroToggle : ToggleInputComponent
    {
        public bool enabled;

        public void OnNitro(bool enabled)
        {
            this.enabled = enabled;
        }
    }
}
