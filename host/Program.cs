/*
 * The start: does what the engine does for a scene. Builds the chosen context on a root object,
 * then runs frames, reading typed input lines between them (a frame runs after each line;
 * 'frames <n>' runs n):
 *   key <KeyCode> down|up, button <name> down|up, axis <name> <value>, mouse <x> <y>,
 *   mousebutton <n> down|up, click <object path>, frames <n>, quit
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "garage";
        GameObject root = CreateScene(mode);
        if (root == null) return 1;
        Engine.RunFrame();
        string line;
        while (!quitTyped && !Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string error = Feed(line);
            if (error != null) Console.WriteLine(error);
        }
        Engine.Shutdown();
        return 0;
    }

    static bool quitTyped;

    // Builds the root object with the context of the mode, as the scene would; null for an unknown mode.
    public static GameObject CreateScene(string mode)
    {
        GameObject root = new GameObject(mode);
        Engine.LevelLoaded -= OnLevelLoaded;
        Engine.LevelLoaded += OnLevelLoaded;
        switch (mode)
        {
            case "garage":
                if (!SignIn()) return null;
                GarageBuildViews.Add(root);
                GarageShopViews.Add(root);
                GarageViews.Add(root);
                root.AddComponent<EditorContext>();
                return root;
            case "login":
                Login(root);
                return root;
            case "battle":
            case "server":
                Console.WriteLine("'" + mode + "' waits for its context to come into the build.");
                return null;
            default:
                Console.WriteLine("Unknown mode '" + mode + "': use garage, login, battle or server.");
                return null;
        }
    }

    // Signs in with the player's name and password (HOST_USER, HOST_PASSWORD; pilot, secret when
    // not set) as the login screen does before the garage; false, with the error, when refused.
    static bool SignIn()
    {
        string user = Environment.GetEnvironmentVariable("HOST_USER") ?? "pilot";
        string password = Environment.GetEnvironmentVariable("HOST_PASSWORD") ?? "secret";
        bool done = false;
        string error = null;
        ConnectionManager.GetInstance().Authenticate(user, password, delegate { done = true; }, delegate (PlayerIOClient.PlayerIOError e) { error = e.Message; done = true; });
        while (!done) Engine.RunFrame();
        if (error != null) Console.WriteLine("Sign-in refused: " + error);
        return error == null;
    }

    // The login scene: the name and password (HOST_USER, HOST_PASSWORD; pilot, secret when not set)
    // stand in the inputs as remembered from an earlier login, since no line types text. The level
    // that a successful login loads is built by OnLevelLoaded.
    static void Login(GameObject root)
    {
        PlayerPrefs.SetString("previousUser", StringUtil.Encrypt(Environment.GetEnvironmentVariable("HOST_USER") ?? "pilot"));
        PlayerPrefs.SetString("previousPassword", StringUtil.Encrypt(Environment.GetEnvironmentVariable("HOST_PASSWORD") ?? "secret"));
        LoginScene.Add(root);
    }

    // Does what the engine does when a level has loaded: the old scene's roots are gone (the engine
    // stand-in destroys them), so the level's scene is built; the level loaded after login, and
    // again by the garage's reload cheat (LevelLoader.LevelSceneName), is the garage's, entered
    // already signed in.
    static void OnLevelLoaded(string levelName)
    {
        Console.WriteLine("Level loaded: " + levelName);
        if (levelName != LevelLoader.LevelSceneName) return;
        GameObject root = new GameObject("garage");
        GarageBuildViews.Add(root);
        GarageShopViews.Add(root);
        GarageViews.Add(root);
        root.AddComponent<EditorContext>();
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
            case "frames":
                if (words.Length != 2 || !int.TryParse(words[1], out frames) || frames < 0) return bad;
                break;
            case "quit":
                quitTyped = true;
                return null;
            default:
                return bad;
        }
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.RunFrame();
        return null;
    }

    static bool TryNumber(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static bool IsPress(string word) { return word == "down" || word == "up"; }
}
