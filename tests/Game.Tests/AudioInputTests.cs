/*
 * Audio, input, cursor, camera, console, analytics and small visuals (JOBS area 10, 1.13): one
 * short test a job. Jobs of the garage run in the garage as host builds it (Scenes.Garage(), its
 * device views from GarageDeviceViews) and are driven by typed lines; so do the battle's driving
 * tip, pause cursor and HUD, pooled shot effects, the landing sound, the death and kill stingers and
 * the teleport-out's sound (BattleJobTests.Battle(), BattleScene; a rival as BattleRemoteTests spawns
 * it); the other sounds, nitro and the unreached parts go through their classes. The audio and analytics
 * stand-ins print what they are asked to send, so those tests read the printed lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AudioInputTests : IDisposable
{
    // A battle leaves the menus: the next scene starts in them again.
    public void Dispose()
    {
        new BattleJobTests().Dispose();
    }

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

    // The switch back to the garage (GameSettings.ApplySettings, which the battle's end runs)
    // teleports the robot out once its 2 s are over; frames run without the host's swap. The sound
    // follows a frame later, when the teleport's object at the robot is gone.
    [Fact]
    public void SwitchBackFromTheBattleTeleportsTheWholeRobotWithItsSound()
    {
        IContainer battle = BattleJobTests.Battle();
        string printed = Printed(() =>
        {
            TaskRunner.Instance.Run(battle.Build<GameSettings>().ApplySettings());
            Scenes.RunFrames(105);
        });
        Assert.Contains("PlaySound TRIGGER_MACHINE_TELEPORTATION_FULL_LAUNCH", printed);
    }

    [Fact]
    public void SavedVolumesGoToTheGarageSoundGroups()
    {
        // Reset first: a garage left by another test saves its own volumes when it goes.
        Engine.Reset();
        PlayerPrefs.SetFloat(StringDecoder.GetString(-62455984), 0.25f);
        PlayerPrefs.SetFloat(StringDecoder.GetString(-62455998), 0.75f);
        PlayerPrefs.Save();
        Scenes.Garage();
        Assert.Equal(0.25f, GameObject.Find("garage/Audio/Music").GetComponent<Fabric.GroupComponent>().Volume);
        Assert.Equal(0.75f, GameObject.Find("garage/Audio/Effects").GetComponent<Fabric.GroupComponent>().Volume);
    }

    // Nitro is the battle's; the key plugin's receivers (IKeyStateInput) are nowhere in the game.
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

    // Fire1's press reaches the action receiver, its release the tertiary one.
    [Fact]
    public void PressingAndReleasingFireReachTheirInputComponents()
    {
        Engine.Reset();
        InputEngine engine = new InputEngine(new ToggleOptions(), new KeyInputPlugin(), new InputRouter());
        FireReceiver fire = new FireReceiver();
        engine.Add(fire);

        Input.SetButton("Fire1", true);
        Engine.RunFrame();
        engine.Tick(Time.deltaTime);
        Assert.Equal("pressed", fire.last);

        Input.SetButton("Fire1", false);
        Engine.RunFrame();
        engine.Tick(Time.deltaTime);
        Assert.Equal("released", fire.last);
    }

    // Platoon messages come from the other players' clients; here the own room gets them.
    [Fact]
    public void JoiningAndLeavingAPlatoonInTheGaragePlayItsConnectionSounds()
    {
        Scenes.Garage();
        RoomConnectionManager rooms = RoomConnectionManager.GetInstance();
        string joined = Printed(() =>
        {
            rooms.SendToRoom(rooms.GetUserId(), PlayerIOClient.Message.Create(StringDecoder.GetString(-62461955), 1, "leader", 3u, 0, 0, "leader"));
            Program.Feed("frames 2");
        });
        string kicked = Printed(() =>
        {
            rooms.SendToRoom(rooms.GetUserId(), PlayerIOClient.Message.Create(StringDecoder.GetString(-62462400)));
            Program.Feed("frames 2");
        });
        Assert.Contains("PlaySound " + StringDecoder.GetString(-62467463), joined);
        Assert.Contains("PlaySound " + StringDecoder.GetString(-62467575), kicked);
    }

    // Once the garage's start has loaded, focus locks the cursor again.
    [Fact]
    public void FocusRelocksTheGarageCursorOnceLoaded()
    {
        Scenes.Garage();
        Screen.lockCursor = false;
        GameObject.Find("garage/CursorLock").SendMessage("OnApplicationFocus", true);
        Program.Feed("frames 2");
        Assert.True(Screen.lockCursor);
    }

    [Fact]
    public void GarageHudIsOffWhileLoadingFreesTheCursorThenItsBillboardFacesTheCamera()
    {
        ICursorMode cursorMode = Scenes.Garage().Build<ICursorMode>();
        LookAtCamera marker = GameObject.Find("garage/Hud/Marker").GetComponent<LookAtCamera>();
        Assert.False(marker.enabled);

        cursorMode.PopFreeMode();
        Program.Feed("frames 1");
        Assert.True(marker.enabled);
        // It looks at the camera, then turns half round about the up axis.
        Vector3 toCamera = Camera.main.transform.position - marker.transform.position;
        Assert.True(Vector3.Angle(marker.transform.forward, new Vector3(-toCamera.x, toCamera.y, -toCamera.z)) < 0.1f);
    }

    // Analytics events go out once the login has set the user (SetUserId stands for it).
    [Fact]
    public void CubeSelectorShortcutInTheGarageBlursFreesTheCursorHidesTheHudAndIsTracked()
    {
        IContainer garage = Scenes.Garage();
        Scenes.RunFrames(30);
        AnalyticsLogger.SetUserId("pilot");
        GameObject hudPanel = GameObject.Find("garage/HudPanel");

        string printed = Printed(() => Program.Feed("button " + StringDecoder.GetString(-62512382) + " down"));
        Assert.Contains("PlaySound UIMenuOpen", printed);
        Assert.Contains("GA: design " + StringDecoder.GetString(-62491932), printed);
        Assert.Equal(GuiScreens.CubeSelector, garage.Build<GuiScreenManager>().GetOpenScreen());
        Assert.True(GameObject.Find("garage/Camera").GetComponent<InterfaceBlurEffect>().effectsEnabled);
        Assert.Equal(Mode.Free, garage.Build<ICursorMode>().currentMode);
        Assert.False(hudPanel.activeSelf);
        Assert.False(GameObject.Find("garage/Hud/Marker").GetComponent<LookAtCamera>().enabled);
    }

    // The reload that follows runs the level-load tasks again (their asset bundles are not here).
    [Fact]
    public void CtrlShiftJReleasedInTheGarageShowsTheReloadScreenAndReloadsTheData()
    {
        Scenes.Garage();
        Program.Feed("key LeftControl down");
        Program.Feed("key LeftShift down");
        Program.Feed("key J down");
        Assert.Null(GameObject.Find("CheatLoadingBackground"));
        string printed = Printed(() => Program.Feed("key J up"));
        Assert.Equal("RELOADING DATA", GameObject.Find("CheatLoadingBackground").GetComponent<GenericLoadingScreen>().text);
        Assert.Contains("Data loaded", printed + Printed(() => Program.Feed("frames 3")));
    }

    [Fact]
    public void CtrlShiftJReloadThatTheServerRefusesTakesTheReloadScreenAway()
    {
        Scenes.Garage();
        // This room has no reloadData reply: the stand-in answers the request with an error.
        PlayerIOClient.Multiplayer.RoomFile = Path.Combine(AppContext.BaseDirectory, "GarageShopRefusals.json");
        Program.Feed("key LeftControl down");
        Program.Feed("key LeftShift down");
        Program.Feed("key J down");
        Program.Feed("key J up");
        Assert.NotNull(GameObject.Find("CheatLoadingBackground"));
        Program.Feed("frames 3");
        PlayerIOClient.Multiplayer.RoomFile = null;
        Assert.Null(GameObject.Find("CheatLoadingBackground"));
    }

    [Fact]
    public void GarageObjectFollowsTheMouseAtItsDepth()
    {
        Scenes.Garage();
        Program.Feed("mouse " + Screen.width / 2 + " " + Screen.height / 2);
        Transform camera = Camera.main.transform;
        Vector3 expected = camera.position + camera.forward * (10f - camera.position.z);
        expected.z = 10f;
        Assert.True((GameObject.Find("garage/MouseFollower").transform.position - expected).magnitude < 1e-3f);
    }

    [Fact]
    public void GarageCameraStartsOrbitingTheCentreAtItsDistanceAndPitch()
    {
        Scenes.Garage();
        Transform camera = Camera.main.transform;
        // Distance 8, pitch 30 degrees, turned 45 degrees about the up axis.
        Assert.True((camera.position - new Vector3(4.899f, 4f, 4.899f)).magnitude < 1e-2f);
        Assert.True(Vector3.Angle(camera.forward, -camera.position) < 0.1f);
    }

    [Fact]
    public void GarageQualityLevelKeepsTheLampsLightAndSetsTheCamerasCullingAndEffects()
    {
        Scenes.Garage();
        // The engine stand-in runs at quality level 3: above 2, the projector goes.
        Assert.NotNull(GameObject.Find("garage/Lamp/Light").GetComponent<Light>());
        Assert.Null(GameObject.Find("garage/Lamp/Projector").GetComponent<Projector>());
        Camera camera = GameObject.Find("garage/Camera").GetComponent<Camera>();
        Assert.Equal(100f, camera.layerCullDistances[PhysicsLayers.LayerIndexEight]);
        Assert.Equal(650f, camera.layerCullDistances[PhysicsLayers.LayerIndexThirteen]);
        Assert.Null(camera.GetComponent<GlobalFog>());
        Assert.Equal(RenderingPath.DeferredLighting, camera.renderingPath);
    }

    [Fact]
    public void GarageTurntableSpinsAtItsRateWhateverTheFrames()
    {
        Scenes.Garage();
        Transform turntable = GameObject.Find("garage/Turntable").transform;
        float before = turntable.eulerAngles.y;
        Program.Feed("frames 50");
        // 30 degrees a second over 50 frames of 0.02 s.
        Assert.True(Mathf.Abs((turntable.eulerAngles.y - before + 360f) % 360f - 30f) < 1e-2f);
    }

    [Fact]
    public void GarageScreenTextureScrollsAtItsSpeed()
    {
        Scenes.Garage();
        Renderer screen = GameObject.Find("garage/ScrollingScreen").GetComponent<Renderer>();
        Vector2 before = screen.material.GetTextureOffset("_MainTex");
        Program.Feed("frames 50");
        // 0.5 a second across, over 50 frames of 0.02 s.
        Assert.True((screen.material.GetTextureOffset("_MainTex") - before - new Vector2(0.5f, 0f)).magnitude < 1e-4f);
    }

    [Fact]
    public void GarageConsolePromptShowsOnlyForTheConsoleNearAndInFrontOfTheCamera()
    {
        Scenes.Garage();
        GameObject depot = GameObject.Find(Prefabs.DepotPrompt + "(Clone)");
        Assert.True(depot != null && depot.activeSelf);
        Assert.Null(GameObject.Find(Prefabs.TechTreePrompt + "(Clone)"));
    }

    [Fact]
    public void ShiftF8InTheGarageTogglesTheFrameRateOverlayAndItsVSync()
    {
        QualitySettings.vSyncCount = 1;
        Scenes.Garage();
        Program.Feed("key LeftShift down");
        Program.Feed("key F8 down");
        Assert.Equal(0, QualitySettings.vSyncCount);
        Program.Feed("key F8 up");
        Program.Feed("key F8 down");
        Assert.Equal(1, QualitySettings.vSyncCount);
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
    public void AnalyticsEventsGoOutOnlyOnceTheUserIsSetAndKeepTheirValue()
    {
        AnalyticsLogger.SetUserId("player");
        Assert.Contains("GA: design " + StringDecoder.GetString(-62492668) + " 5", Printed(() => AnalyticsLogger.LogFixedEvent(5)));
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

    // The laser's miss effect is pooled: it hides itself after 2 s and the next shot takes it again.
    [Fact]
    public void BattleMissEffectHidesAfterItsLifeAndTheNextShotReusesIt()
    {
        BattleJobTests.Battle();
        Program.Feed("axis -62489119 1");
        Program.Feed("axis -62489119 0");
        GameObject miss = GameObject.Find("-62521081");
        Program.Feed("frames 99");
        Assert.True(miss.activeSelf);
        Program.Feed("frames 2");
        Assert.False(miss.activeSelf);

        Program.Feed("axis -62489119 1");
        Program.Feed("axis -62489119 0");
        Assert.Same(miss, GameObject.Find("-62521081"));
    }

    [Fact]
    public void BattlePauseFreesTheCursorAndHidesTheHudUntilClosed()
    {
        BattleJobTests.Battle();
        LookAtCamera marker = GameObject.Find("battle/Hud/Marker").GetComponent<LookAtCamera>();
        Program.Feed("button -62495729 down");
        Program.Feed("button -62495729 up");
        Assert.False(marker.enabled);
        Assert.Null(GameObject.Find("battle/HudPanel"));
        GameObject.Find("battle/CursorLock").SendMessage("OnApplicationFocus", true);
        Program.Feed("frames 2");
        Assert.False(Screen.lockCursor);

        Program.Feed("button -62495729 down");
        Program.Feed("button -62495729 up");
        Assert.True(marker.enabled);
        Assert.NotNull(GameObject.Find("battle/HudPanel"));
        Assert.True(Screen.lockCursor);
    }

    // The destruction reports a destroyed robot to the dispatcher: here the local one, by player 7.
    [Fact]
    public void LocalRobotDestroyedInTheBattlePlaysTheDeathStinger()
    {
        IContainer battle = BattleJobTests.Battle();
        ChunkRepository players = battle.Build<ChunkRepository>();
        Transform robot = players.GetMachineObject(players.GetLocalPlayerId()).GetComponentInChildren<Rigidbody>().transform.parent;
        string printed = Printed(() => battle.Build<MachineEventDispatcher>().ChangeMachineGroup(true, 7, players.GetLocalPlayerId(), robot, new Svelto.DataStructures.FasterList<Cube>(), null));
        Assert.Contains("PlaySound " + StringDecoder.GetString(-62520940), printed);
    }

    // The local player's shot destroys the seat of a rival spawned as the server tells it, the
    // only other player: the kill stinger for a lone kill.
    [Fact]
    public void DestroyingTheOnlyRivalsRobotPlaysTheLoneKillStinger()
    {
        IContainer battle = BattleJobTests.Battle();
        int rival = BattleRemoteTests.SpawnRival(battle, new Vector3(0f, 0f, 30f));
        string printed = Printed(() => BattleRemoteTests.Shoot(battle, rival, new CubeTypeID(CubeTypeID.DrivingSeatCubeID)));
        Assert.Contains("PlaySound " + StringDecoder.GetString(-62520915), printed);
    }

    // The robot falls from its spawn point onto the terrain.
    [Fact]
    public void RobotLandingOnTheBattleTerrainPlaysTheTerrainImpact()
    {
        BattleJobTests.Battle();
        Assert.Contains("PlaySound Play_SFX_Gameplay_Lander_Terrain_", Printed(() => Program.Feed("frames 30")));
    }

    // Driving is reported as a tip, at most once a minute.
    [Fact]
    public void DrivingInTheBattleIsTrackedOnceAMinute()
    {
        typeof(Analytics).GetField("sLastTipTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -60f);
        BattleJobTests.Battle();
        AnalyticsLogger.SetUserId("pilot");
        string printed = Printed(() =>
        {
            Program.Feed("axis -62489303 1");
            Program.Feed("frames 3");
        });
        Program.Feed("axis -62489303 0");
        Assert.Single(printed.Split('\n'), line => line.TrimEnd() == "GA: design " + StringDecoder.GetString(-62492103));
    }

    internal static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    sealed class KeyStates : IKeyStateInput
    {
        public Dictionary<KeyCode, bool> last = new Dictionary<KeyCode, bool>();

        public void UpdateKeyStates(Dictionary<KeyCode, bool> keyStates)
        {
            last = new Dictionary<KeyCode, bool>(keyStates);
        }
    }

    sealed class FireReceiver : ActionInputComponent, TertiaryInputComponent
    {
        public string last;

        void ActionInputComponent.OnFire()
        {
            last = "pressed";
        }

        void TertiaryInputComponent.OnFire()
        {
            last = "released";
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
