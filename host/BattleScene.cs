/*
 * The battle scene's view behaviours under the context, for the host to add to the battle root
 * before the battle context: the main camera, a spawn point, the terrain (a flat ground under it,
 * on the layer the code's ground checks and landing sounds look for), the pause menu with its quit
 * question, the hint data, the weapons' fire timing and zoom values (FireTimingData, with its own
 * defaults), the cursor re-lock on focus, a HUD part with a billboard (off while the cursor is
 * free), a HUD panel hidden while a menu is open, the HUD's match views and readouts, the robots'
 * name labels, the level-up popup, the spotted marker, a multiplayer battle's team base, the exit
 * planet dialog and its buttons, the crosshair's cube-hit flash, the error dialog's prefab with its
 * OK button, the robot explosion, the world switch's length; the cube debris effects, set on the
 * context once built; and what the weapon and special cubes' prefabs (blank in this build, see
 * CubeCatalog) would hold: the weapon behaviour with its inspector values (a turret turning all
 * round), its turret's transforms and effects; the wheel's values; the electroplate's shield, the
 * radar's dish and lights, the jammer's top and the receiver's sphere and range; the HAR booster's
 * values.
 */
using Svelto.IoC;
using UnityEngine;
using static SceneObjects;

public static class BattleScene
{
    public static void Add(GameObject root)
    {
        GameObject camera = Child(root, "Camera");
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.AddComponent<SimulationCamera>();
        Child(root, "SpawningPoint").AddComponent<SpawningPoint>();
        TerrainCollider terrain = Child(root, "Terrain").AddComponent<TerrainCollider>();
        terrain.terrainData = new TerrainData { size = new Vector3(1000f, 0f, 1000f) };
        terrain.transform.position = new Vector3(-500f, -0.5f, -500f);
        terrain.gameObject.layer = PhysicsLayers.LayerIndexFourteen;
        PauseMenuWidget pauseMenu = Add<PauseMenuWidget>(root, "PauseMenuWidget");
        pauseMenu.confirmQuitDialog = Child(pauseMenu.gameObject, "confirmQuitDialog");
        Child(root, "HintSystemData").AddComponent<HintSystemData>();
        Child(root, "FireTimingData").AddComponent<FireTimingData>();
        Add<ForceCursorLock>(root, "CursorLock");
        Add<LookAtCamera>(Add<DisableOnGUIOpen>(root, "Hud").gameObject, "Marker");
        Add<HUDCursorModeHider>(root, "HudPanel");
        // The HUD's match views: the lobby's start countdown, the battle timer, the minimap (over the
        // terrain, the team bases where the server has them (ServerScene), a blank map), the
        // robots' loading bar; the victory screen's animation; the team bases' HUD.
        Add<LobbyGameStartView>(root, "LobbyGameStartView");
        Add<GameTimer>(root, "GameTimer");
        // The base on the player's team's side, as ServerScene places them (team 0's at z -100).
        Vector3 playersBase = new Vector3(0f, 0f, MachineCatalog.GetCurrentIndex() == 0 ? -100f : 100f);
        MinimapView minimap = Add<MinimapView>(root, "MinimapView");
        minimap.world = terrain;
        minimap.myBase = playersBase;
        minimap.enemyBase = -minimap.myBase;
        minimap.mapTexture = new Texture();
        LobbyProgressBar loading = Add<LobbyProgressBar>(root, "LobbyProgressBar");
        loading.progressBar = Add<UISprite>(loading.gameObject, "Bar");
        GameObject victory = (GameObject)Resources.Load(global::Prefabs.Teams.VictoryScreen);
        if (victory.GetComponent<Animation>() == null) victory.AddComponent<Animation>();
        GameObject bases = (GameObject)Resources.Load(global::Prefabs.Teams.TeamBaseHud);
        if (bases.GetComponent<TeamBaseStatsView>() == null) bases.AddComponent<TeamBaseStatsView>();
        // The exit planet dialog, with its teleport and cancel buttons.
        GameObject exit = (GameObject)Resources.Load(global::Prefabs.ExitPlanetDialog);
        if (exit.GetComponent<ExitPlanetDialog>() == null)
        {
            exit.AddComponent<ExitPlanetDialog>();
            Add<UIGenericButtonBroadcaster>(exit, "Teleport").buttonType = ButtonType.Teleport;
            Add<UIGenericButtonBroadcaster>(exit, "Cancel").buttonType = ButtonType.Cancel;
        }
        // The HUD's player level, robot ranking and tier readouts, each with its widgets.
        Add<HUDPlayerLevelUpdater>(root, "HUDPlayerLevelUpdater").playerLevelValueLabel = Add<UILabel>(root, "PlayerLevel");
        Add<HUDRobotRankingUpdater>(root, "HUDRobotRankingUpdater").currentRRSlider = Add<UISlider>(root, "Ranking");
        HUDRobotTierGauge tiers = Add<HUDRobotTierGauge>(root, "HUDRobotTierGauge");
        tiers.tierMarkerSprite = Add<UISprite>(tiers.gameObject, "Tier");
        tiers.tierValueLabel = Add<UILabel>(tiers.gameObject, "TierNumber");
        // The enemy list, a row from its prefab for each other player; a multiplayer battle's lobby
        // player list, with its two team lists and colours (the player white, team mates blue,
        // enemies red; gray while absent).
        GameObject row = (GameObject)Resources.Load("HUDPlayerIDWidget");
        if (row.GetComponent<HUDPlayerIDWidget>() == null) row.AddComponent<HUDPlayerIDWidget>();
        Add<HUDPlayerIDDisplay>(root, "HUDPlayerIDDisplay").playerIDHUDPrefab = row;
        if (GameSettings.IsMultiplayer())
        {
            LobbyPlayerListViewSimulation lobby = Add<LobbyPlayerListViewSimulation>(root, "LobbyPlayerList");
            lobby.myTeam = Add<LobbyTeamList>(lobby.gameObject, "MyTeam");
            lobby.enemyTeam = Add<LobbyTeamList>(lobby.gameObject, "EnemyTeam");
            lobby.mePresentColour = Color.white;
            lobby.teamPresentColour = Color.blue;
            lobby.enemyPresentColour = Color.red;
            lobby.meAbsentColour = lobby.teamAbsentColour = lobby.enemyAbsentColour = Color.gray;
        }
        // The other players' robots' name labels; the level-up popup, its panel's opening and
        // closing clips empty (no art).
        Add<MachineLabelView>(root, "MachineLabelView");
        LevelUpWidget levelUp = Add<LevelUpWidget>(root, "LevelUpWidget");
        levelUp.levelLabel = Add<UILabel>(levelUp.gameObject, "Level");
        Animation panel = Add<Animation>(levelUp.gameObject, "Panel");
        panel.AddClip(new AnimationClip(), levelUp.levelUpAnimName);
        panel.AddClip(new AnimationClip(), levelUp.closeAnimName);
        // The marker telling the player its robot was spotted; in a multiplayer battle, the capture
        // zone (10 m each way) of the base the player's team captures, where the server has it
        // (ServerScene): while the player's robot is in it, the base's sections earn the award.
        Add<Simulation.SpottedMarkerView>(root, "SpottedMarker");
        if (GameSettings.IsMultiplayer())
        {
            BoxCollider zone = Add<TeamBaseBehaviourClient>(root, "TeamBase").gameObject.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            zone.size = new Vector3(20f, 20f, 20f);
            zone.transform.position = playersBase;
        }
        HUDCrosshairCubeHit cubeHit = Add<HUDCrosshairCubeHit>(root, "CrosshairCubeHit");
        cubeHit._damagePanel = cubeHit.gameObject.AddComponent<UIPanel>();
        cubeHit.defaultHitCrosshairSpritesParent = Child(cubeHit.gameObject, "Hit");
        cubeHit.shieldsHitCrosshairSpritesParent = Child(cubeHit.gameObject, "ShieldsHit");
        GameObject error = new GameObject(global::Prefabs.GenericError);
        error.AddComponent<GenericErrorDialogue>();
        Add<UIGenericButtonBroadcaster>(error, "Confirm").buttonType = ButtonType.Confirm;
        error.SetActive(false);
        Child(root, "Prefabs").AddComponent<LoadingScreenSelector>().loadingScreens = new GameObject[] { error };
        Add<MachineTeleportData>(root, "MachineTeleportData").ExplosionPrefab = Effect("RobotExplosion");
        // The world switch out of the battle lasts 2 s.
        Add<WorldSwitchData>(root, "WorldSwitchData").worldSwitchTime = 2f;
        InstantProjectileWeapon laser = Prefab<InstantProjectileWeapon>("Laser");
        if (Weapon(laser))
        {
            laser.MinDamage = 10;
            laser.MinDamageDistance = 50f;
            laser.MaxDamageDistance = 80f;
            laser.ProjectilePrefab = laser.ProjectilePrefab_E = Effect("LaserProjectile");
            if (laser.ProjectilePrefab.GetComponent<InstantProjectile>() == null) laser.ProjectilePrefab.AddComponent<InstantProjectile>();
            laser.SuccessfulImpactPrefab = laser.SuccessfulImpactPrefab_E = Effect("LaserImpactCube");
            laser._SuccessfulImpactShieldsPrefab = laser._SuccessfulImpactShieldsPrefab_E = Effect("LaserImpactShield");
            laser.ImpactPrefab = laser.ImpactSelfPrefab = Effect("LaserImpactMiss");
        }
        Weapon(Prefab<PlasmaCannon>("Plasma"));
        Weapon(Prefab<RailGun>("RailGun"));
        Wheel(Prefab<CubeWheel>("Wheel"));
        Prefab<ElectroplateCube>("Electroplate");
        Radar(Prefab<CubeEnemyRadar>("Radar"));
        CubeRadarJammer jammer = Prefab<CubeRadarJammer>("RadarJammer");
        if (jammer.top == null) jammer.top = Child(jammer.gameObject, "Top").transform;
        CubeRadarReceiver receiver = Prefab<CubeRadarReceiver>("RadarReceiver");
        if (receiver.innerSphere == null) receiver.innerSphere = Child(receiver.gameObject, "Sphere").transform;
        receiver.range = 50f;
        CubeHAR har = Prefab<CubeHAR>("HAR");
        har.maxMass = 100f;
        har.accel = 5f;
        har.torqueNoWings = har.torqueWithWings = 1f;
        har.loopSFX = new ParticleSystem[0];
        har.fireSFX = Effect("HARFire");
    }

    // A radar's turning dish, its tilting arm and three range lights.
    static void Radar(CubeEnemyRadar radar)
    {
        if (radar.horizTrans != null) return;
        radar.horizTrans = Child(radar.gameObject, "Dish").transform;
        radar.vertTrans = Child(radar.horizTrans.gameObject, "Arm").transform;
        radar.indicators = new GameObject[] { Child(radar.gameObject, "Light1"), Child(radar.gameObject, "Light2"), Child(radar.gameObject, "Light3") };
    }

    // What the scene would give the battle context's cube destruction: its debris effects.
    public static void Effects(IContainer battle)
    {
        ChunkDestructionController destruction = battle.Build<ChunkDestructionController>();
        destruction.LargeEffectPrefab = Effect("CubeDebrisLarge");
        destruction.SmallEffectPrefab = Effect("CubeDebrisSmall");
    }

    static T Prefab<T>(string cube) where T : Component
    {
        GameObject prefab = (GameObject)Resources.Load("Cubes/" + cube);
        T behaviour = prefab.GetComponent<T>();
        return behaviour != null ? behaviour : prefab.AddComponent<T>();
    }

    // Fills a weapon prefab's inspector values once; false when they were already there.
    static bool Weapon(BaseWeapon weapon)
    {
        if (weapon.HorizontalTransform != null) return false;
        weapon.HorizontalTransform = Child(weapon.gameObject, "Turret").transform;
        weapon.VerticalTransform = Child(weapon.HorizontalTransform.gameObject, "Barrel").transform;
        weapon.MountingMode = MountMode.Mount360;
        weapon.MoveLimits = new WeaponMoveLimits();
        weapon.WeaponStats = new WeaponInfo();
        weapon.Accuracy = new WeaponAccuracy();
        weapon.Effects = new WeaponEffects();
        weapon.Effects.MuzzleFlashLocation = weapon.VerticalTransform;
        weapon.Effects.MuzzleFlashPrefab = weapon.Effects.MuzzleFlashPrefab_E = Effect("MuzzleFlash");
        return true;
    }

    // A motorised, steerable wheel: its collider (half a cell high, a short suspension), its
    // transforms, input settings, torques and grip.
    static void Wheel(CubeWheel wheel)
    {
        if (wheel.wheelCollider != null) return;
        wheel.wheelCollider = Child(wheel.gameObject, "WheelCollider").AddComponent<WheelCollider>();
        wheel.wheelCollider.radius = 0.1f;
        wheel.wheelCollider.suspensionDistance = 0.05f;
        wheel.wheelTransform = Child(wheel.gameObject, "Wheel").transform;
        wheel.baseTransform = wheel.transform;
        // Facing back: AutomaticButtonAssignment reverses the steering of a wheel whose physics
        // faces the seat's forward or right, and a wheel in its plain place steers as typed.
        wheel.physics = Child(wheel.gameObject, "Physics").transform;
        wheel.physics.localRotation = Quaternion.Euler(0f, 180f, 0f);
        wheel.wheelSettings = wheel.gameObject.AddComponent<CubeInput>();
        wheel.motorized = wheel.steerable = true;
        wheel.maxTorque = 200f;
        wheel.acceleration = 2f;
        wheel.motorizedBrakeTorque = wheel.freeWheelBrakeTorque = wheel.stoppingBrakeTorque = 50f;
        wheel.maxRPM = wheel.maxRPMHeavy = 600;
        wheel.maxMassPerWheeel = 100;
        wheel.springPerMass = wheel.damperPerSpring = 1f;
        wheel.friction = new WheelFriction();
    }

    // An effect prefab: its particles.
    static GameObject Effect(string name)
    {
        GameObject prefab = (GameObject)Resources.Load("Effects/" + name);
        if (prefab.GetComponent<ParticleSystem>() == null) prefab.AddComponent<ParticleSystem>();
        return prefab;
    }
}
