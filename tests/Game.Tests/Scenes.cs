/*
 * The scenes as `host` builds them (Program.CreateScene), for the tests that drive a job from the
 * program's start: a fresh engine and sign-in, the scene, its first frames, and the container of
 * the context's composition root.
 */
using System.Collections.Generic;
using System.Reflection;
using Svelto.IoC;
using UnityEngine;

static class Scenes
{
    public static IContainer Garage()
    {
        return Build<MainLevel>("garage");
    }

    // The battle as `host battle` starts it: the garage launches a practice battle.
    public static IContainer Battle()
    {
        IContainer battle = Build<MainSimulation>("battle");
        BattleScene.Effects(battle);
        return battle;
    }

    // The battle server as `host server` starts it, its server running.
    public static IContainer Server()
    {
        IContainer server = Build<MainServer>("server");
        KeepServer();
        return server;
    }

    // The server is another process in the game: here what it built, and the ticker and runners it
    // shares, outlive a client's level load.
    public static void KeepServer()
    {
        foreach (GameObject kept in Object.FindObjectsOfType<GameObject>())
            if (kept.transform.parent == null && kept.name != "garage") Object.DontDestroyOnLoad(kept);
    }

    // Ends the program as the host does on quit; the tests' next scene is a new run, so the
    // quitting flag that the game's task runner keeps is cleared.
    public static void Quit()
    {
        Engine.Shutdown();
        typeof(MonoTaskBehaviour).GetProperty("isQuitting").SetValue(null, false);
    }

    // The login scene after its first frame, its name and password typed; returns its Login.
    public static Login Login()
    {
        Engine.Reset();
        typeof(ConnectionManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        GameObject root = Program.CreateScene("login");
        Engine.RunFrame();
        Program.Feed("type login/Username pilot");
        Program.Feed("type login/Password secret");
        return root.GetComponent<Login>();
    }

    static IContainer Build<T>(string mode) where T : class, Svelto.Context.IUnityContext, new()
    {
        Engine.Reset();
        // A fresh program: the game's static caches empty and the selected cube as at start.
        foreach (FieldInfo cache in typeof(GameDataCache).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (cache.FieldType.IsClass) cache.SetValue(null, null);
        GameDataCache.slotsById = new Dictionary<uint, GarageSlotData>();
        GameDataCache.blobsById = new Dictionary<uint, byte[]>();
        typeof(CubeSelection).GetField("_selectedCubeID", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new CubeTypeID(CubeTypeID.StandardCubeID));
        typeof(ConnectionManager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(OnlineEventDispatcher).GetField("eventsViewID", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, default(NetworkViewID));
        GameObject root = Program.CreateScene(mode);
        object context = typeof(UnityContext<T>).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root.GetComponent<UnityContext<T>>());
        RunFrames(5);
        return (IContainer)typeof(T).GetProperty("container").GetValue(context);
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
    }
}
