/*
 * The start: does what the engine does for a scene. Builds the chosen context on a root object,
 * then runs frames, reading typed input lines between them (a frame runs after each line;
 * 'frames <n>' runs n):
 *   key <KeyCode> down|up, button <name> down|up, axis <name> <value>, mouse <x> <y>,
 *   mousebutton <n> down|up, click <object path>, type <object path> [<text>],
 *   screen <GuiScreens name>, frames <n>, quit
 * ('screen' requests a garage screen as the button of a view that the scene would hold does).
 * When the garage's world switch leaves the menus, the host builds the battle scene in its place,
 * and the garage again when the battle switches back, as a level load would.
 */
using System;
using System.Globalization;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "garage";
        GameObject root = CreateScene(mode);
        if (root == null) return 1;
        Frame();
        string line;
        while (!quitTyped && !Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string error;
            // An exception from what a line does is printed and the game goes on, as the engine
            // does with one from a click or a frame.
            try { error = Feed(line); }
            catch (Exception e) { error = "Exception: " + e; }
            if (error != null) Console.WriteLine(error);
        }
        Engine.Shutdown();
        return 0;
    }

    static bool quitTyped;
    // The player's name and password that the garage and the server sign in with, as the login
    // scene would have.
    static readonly string user = Environment.GetEnvironmentVariable("HOST_USER") ?? "pilot";
    static readonly string password = Environment.GetEnvironmentVariable("HOST_PASSWORD") ?? "secret";
    static GameObject scene;
    static bool? switchedToMenus;

    // Builds the root object with the context of the mode, as the scene would; null for an unknown mode.
    public static GameObject CreateScene(string mode)
    {
        scene = null;
        switchedToMenus = null;
        if (mode == "battle")
        {
            // A practice battle starts in the garage: the practice screen checks, saves and
            // registers the robot, then the world switch brings the battle scene in.
            if (CreateScene("garage") == null) return null;
            for (int i = 0; i < 30; i++) Frame();
            Garage().Build<GuiScreenManager>().RequestScreen(GuiScreens.PracticeMode, GuiInputType.Show);
            for (int i = 0; i < 600 && scene.name == "garage"; i++) Frame();
            if (scene.name == "battle") return scene;
            Console.WriteLine("The garage did not launch the robot into a battle.");
            return null;
        }
        if (mode == "online")
        {
            // An online battle starts from the battle room: the garage joins it (given, as the
            // tier in a room's name can't be read), and the room's answer, the battle's start
            // (PlayerIOClient/battleroom.json), names the battle server on this machine; the world
            // switch brings the battle scene, whose online session connects to that server.
            if (CreateScene("garage") == null) return null;
            for (int i = 0; i < 30; i++) Frame();
            PlayerIOClient.Multiplayer.RoomFile = BattleRoom;
            RoomJoiner.forcedRoomId = "battle";
            Garage().Build<RoomSessionController>().JoinRoom();
            for (int i = 0; i < 600 && scene.name == "garage"; i++) Frame();
            PlayerIOClient.Multiplayer.RoomFile = null;
            RoomJoiner.forcedRoomId = string.Empty;
            if (scene.name == "battle") return scene;
            Console.WriteLine("The battle room did not start a battle.");
            return null;
        }
        GameObject root = new GameObject(mode);
        scene = root;
        Engine.LevelLoaded -= OnLevelLoaded;
        Engine.LevelLoaded += OnLevelLoaded;
        switch (mode)
        {
            case "garage":
                if (!SignIn()) return null;
                GarageBuildViews.Add(root);
                GarageShopViews.Add(root);
                GarageViews.Add(root);
                SocialViews.Add(root);
                GarageDeviceViews.Add(root);
                Listen(Container(root.AddComponent<EditorContext>()));
                return root;
            case "login":
                Login(root);
                return root;
            case "server":
                // It signs in as the garage does, for the error log of its kicks, and takes the
                // robots of the battle room's players, from which it builds each one who joins.
                if (!SignIn() || !LoadBattleRobots()) return null;
                ServerScene.Add(root);
                root.AddComponent<ServerContext>();
                return root;
            default:
                Console.WriteLine("Unknown mode '" + mode + "': use garage, login, battle, online or server.");
                return null;
        }
    }

    // The battle scene, built when the garage has switched to a battle world.
    static GameObject BattleScene()
    {
        GameObject root = new GameObject("battle");
        global::BattleScene.Add(root);
        IContainer battle = Container(root.AddComponent<SimulationContext>());
        global::BattleScene.Effects(battle);
        Listen(battle);
        return root;
    }

    // Runs a frame, then swaps the scene when the world has switched between garage and battle.
    static void Frame()
    {
        Engine.RunFrame();
        if (switchedToMenus == null || scene == null || scene.name == "garage" == switchedToMenus) return;
        bool toMenus = switchedToMenus.Value;
        Engine.LoadLevel(toMenus ? "garage" : "battle");
        scene = toMenus ? CreateScene("garage") : BattleScene();
    }

    // Notes each world switch of the scene's context, for the next frame to swap the scene.
    static void Listen(IContainer container)
    {
        switchedToMenus = null;
        container.Build<IDispatchWorldSwitching>().OnWorldJustSwitched += delegate (bool toMenus) { switchedToMenus = toMenus; };
    }

    // The container of the garage context that the host built.
    static IContainer Garage()
    {
        return Container(scene.GetComponent<EditorContext>());
    }

    // The container of a context's composition root.
    static IContainer Container<T>(UnityContext<T> context) where T : class, Svelto.Context.IUnityContext, new()
    {
        object root = typeof(UnityContext<T>).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
        return (IContainer)typeof(T).GetProperty("container").GetValue(root);
    }

    // Signs in, unless signed in already, with the player's name and password (HOST_USER,
    // HOST_PASSWORD; pilot, secret when not set) as the login scene does before the garage; false,
    // with the error, when refused.
    static bool SignIn()
    {
        if (ConnectionManager.GetInstance().GetClient() != null) return true;
        bool done = false;
        string error = null;
        ConnectionManager.GetInstance().Authenticate(user, password, delegate { done = true; }, delegate (PlayerIOClient.PlayerIOError e) { error = e.Message; done = true; });
        while (!done) Engine.RunFrame();
        if (error != null) Console.WriteLine("Sign-in refused: " + error);
        return error == null;
    }

    // The battle room of an online battle on this machine.
    static readonly string BattleRoom = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerIOClient", "battleroom.json");

    // The robots of the battle room's players, as the battle server is given them: the room's
    // answer to a join, the battle's start, read as an online client's room join reads it
    // (RoomSessionController); false, with the answer, when the room starts no battle.
    static bool LoadBattleRobots()
    {
        PlayerIOClient.Multiplayer.RoomFile = BattleRoom;
        PlayerIOClient.Message start = null;
        ConnectionManager.GetInstance().GetClient().Multiplayer.CreateJoinRoom("battle", null, false, null, null, delegate (PlayerIOClient.Connection room)
        {
            room.AddOnMessage(delegate (object sender, PlayerIOClient.Message answer) { start = answer; room.Disconnect(); });
            room.Send(StringDecoder.GetString(-62518837));
        }, null);
        while (start == null) Engine.RunFrame();
        PlayerIOClient.Multiplayer.RoomFile = null;
        bool started = start.Type == StringDecoder.GetString(-62518321);
        if (started) RoomSessionController.LoadMachines(start, start.GetInt(3));
        else Console.WriteLine("The battle room started no battle: " + start.Type);
        return started;
    }

    // The login scene: its inputs start as an earlier login remembered them, and 'type' lines fill
    // them. It is no world that a world switch swaps; the level that a successful login loads is
    // built by OnLevelLoaded.
    static void Login(GameObject root)
    {
        scene = null;
        LoginScene.Add(root);
    }

    // Does what the engine does when a level has loaded: the old scene's roots are gone (the engine
    // stand-in destroys them), so the level's scene is built; the level loaded after login, and
    // again by the garage's reload cheat (LevelLoader.LevelSceneName), is the garage's, entered
    // already signed in.
    static void OnLevelLoaded(string levelName)
    {
        Console.WriteLine("Level loaded: " + levelName);
        if (levelName == LevelLoader.LevelSceneName) CreateScene("garage");
    }

    // Carries out one typed line, then runs a frame ('frames <n>' runs n); returns an error text or null.
    public static string Feed(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string bad = "Cannot read '" + line.Trim() + "'.";
        int frames = 1;
        KeyCode key;
        int number;
        float x, y;
        switch (words[0])
        {
            case "key":
                if (words.Length != 3 || !Enum.TryParse(words[1], true, out key) || !IsPress(words[2])) return bad;
                Input.SetKey(key, words[2] == "down");
                break;
            case "button":
                if (words.Length != 3 || !IsPress(words[2])) return bad;
                Input.SetButton(words[1], words[2] == "down");
                break;
            case "axis":
                if (words.Length != 3 || !TryNumber(words[2], out x)) return bad;
                Input.SetAxis(words[1], x);
                break;
            case "mouse":
                if (words.Length != 3 || !TryNumber(words[1], out x) || !TryNumber(words[2], out y)) return bad;
                Input.SetMousePosition(new Vector3(x, y, 0f));
                break;
            case "mousebutton":
                if (words.Length != 3 || !int.TryParse(words[1], out number) || !IsPress(words[2])) return bad;
                Input.SetMouseButton(number, words[2] == "down");
                break;
            case "click":
                if (words.Length < 2) return bad;
                string path = line.Trim().Substring(words[0].Length).Trim();
                GameObject target = GameObject.Find(path);
                if (target == null) return "No active object at '" + path + "'.";
                Collider hitBox = target.GetComponent<Collider>();
                if (hitBox != null && !hitBox.enabled) return "'" + path + "' takes no clicks now.";
                target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case "type":
                // Types the text into that object's input in place of what it held (none empties
                // it), each character passing the input's validator.
                GameObject field = words.Length < 2 ? null : GameObject.Find(words[1]);
                UIInput input = field == null ? null : field.GetComponent<UIInput>();
                if (input == null) return "No input at '" + (words.Length < 2 ? "" : words[1]) + "'.";
                string text = line.Trim();
                input.value = "";
                foreach (char c in text.Substring(text.IndexOf(words[1], words[0].Length) + words[1].Length).Trim())
                {
                    char added = input.onValidate == null ? c : input.onValidate(input.value, input.value.Length, c);
                    if (added != '\0') input.value += added;
                }
                break;
            case "screen":
                GuiScreens screen;
                if (words.Length != 2 || !Enum.TryParse(words[1], true, out screen) || scene == null || scene.GetComponent<EditorContext>() == null) return bad;
                Garage().Build<GuiScreenManager>().RequestScreen(screen, GuiInputType.Show);
                break;
            case "frames":
                if (words.Length != 2 || !int.TryParse(words[1], out frames) || frames < 0) return bad;
                break;
            case "quit":
                quitTyped = true;
                return null;
            default:
                return bad;
        }
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Frame();
        return null;
    }

    static bool TryNumber(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static bool IsPress(string word) { return word == "down" || word == "up"; }
}
