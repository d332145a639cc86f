/*
 * The frame loop of the engine stand-in (no Unity counterpart): keeps the scene's objects and
 * behaviours, and runs one frame at a time as Unity would: posted callbacks, Start, FixedUpdate,
 * Update, Invoke calls, coroutines, LateUpdate, end-of-frame coroutines, then pending Destroys.
 * The host calls RunFrame; other stand-ins hook in through Post, FrameStarted and FixedStepped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // The behaviour whose message or coroutine runs now; null between them.
        internal static MonoBehaviour running;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Queue<Action> posted = new Queue<Action>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public double time;
            public float repeatRate;
        }

        // Raised at each frame's start, after the posted callbacks.
        public static event Action FrameStarted;

        // Raised at each fixed step after the FixedUpdate calls (the physics step).
        public static event Action FixedStepped;

        // Raised when a level has been loaded (Application.LoadLevelAsync), with its name.
        public static event Action<string> LevelLoaded;

        // Set by Application.Quit; the host ends its loop.
        public static bool QuitRequested { get; internal set; }

        // The length of every frame in seconds (Time.deltaTime before timeScale).
        public static float FrameDelta { get; set; } = 0.02f;

        // Queues a callback to run at the start of the next frame, on the frame thread; any thread may post.
        public static void Post(Action action)
        {
            lock (posted) posted.Enqueue(action);
        }

        public static void RunFrame()
        {
            Time.BeginFrame(FrameDelta);
            RunPosted();
            Guard(FrameStarted);
            RunStarts();
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1E-6)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallOnBehaviours("FixedUpdate");
                Guard(FixedStepped);
                RunCoroutines(typeof(WaitForFixedUpdate));
                Time.inFixedStep = false;
            }
            RunStarts();
            CallOnBehaviours("Update");
            RunInvokes();
            RunCoroutines(null);
            CallOnBehaviours("LateUpdate");
            RunCoroutines(typeof(WaitForEndOfFrame));
            RunDestroys();
            sceneObjects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // Ends the program as Unity does: OnApplicationQuit to the behaviours of the active objects,
        // PlayerPrefs written to disk, then every object of the scene disabled and destroyed.
        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isOn) { mb.isOn = false; Messages.Call(mb, "OnDisable"); }
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parentField == null) DestroyNow(go);
        }

        // Destroys every object and clears the queues, the input and the time (a fresh start).
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parentField == null) DestroyNow(go);
            sceneObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            lock (posted) posted.Clear();
            Resources.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Time.Reset();
            FrameDelta = 0.02f;
            Random.Reset();
            Network.Reset();
            Application.loadedLevelName = "";
            QuitRequested = false;
        }

        public static void LoadLevel(string levelName)
        {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.destroyed && go.transform.parentField == null && !go.dontDestroyOnLoad) DestroyNow(go);
            // The assets no scene uses any more are unloaded: the blank prefabs, with what a scene gave them.
            Resources.Reset();
            Application.loadedLevelName = levelName;
            Action<string> loaded = LevelLoaded;
            if (loaded != null) Guard(() => loaded(levelName));
        }

        // Runs each callback of the delegate; one that throws is logged and the others still run.
        static void Guard(Action action)
        {
            if (action == null) return;
            foreach (Action one in action.GetInvocationList())
            {
                try { one(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunPosted()
        {
            int count;
            lock (posted) count = posted.Count;
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (posted) action = posted.Dequeue();
                Guard(action);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.isOn || mb.destroyed) continue;
                    mb.started = true;
                    any = true;
                    Messages.Call(mb, "Start");
                }
                if (!any) return;
            }
        }

        static void CallOnBehaviours(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.isOn && mb.started && !mb.destroyed) Messages.Call(mb, message);
        }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }

        internal static IEnumerable<Object> FindLiveObjects(Type type)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // Coroutines.

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (which == null || which(c))) c.done = true;
        }

        // Runs the coroutine up to its next yield, and notes what it waits on.
        static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                MonoBehaviour caller = running;
                running = c.owner;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    running = caller;
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                running = caller;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                Coroutine other = current as Coroutine;
                if (other != null && other.done) continue;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null) c.resumeTime = Time.timeD + wait.seconds;
                c.waitingOn = current;
                return;
            }
        }

        // Ends a coroutine; those that yielded it go on at once.
        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
                if (!waiting.done && waiting.waitingOn == (object)c && !waiting.owner.destroyed && waiting.owner.gameObject.activeInHierarchy) Step(waiting);
        }

        // Resumes the coroutines that wait on the given kind of instruction (null: everything else).
        static void RunCoroutines(Type kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
                object waitingOn = c.waitingOn;
                if (kind != null)
                {
                    if (waitingOn != null && waitingOn.GetType() == kind) Step(c);
                    continue;
                }
                if (waitingOn is WaitForFixedUpdate || waitingOn is WaitForEndOfFrame) continue;
                if (c.lastStepFrame == Time.frameCount) continue;
                if (waitingOn is WaitForSeconds && Time.timeD + 1E-6 < c.resumeTime) continue;
                Coroutine other = waitingOn as Coroutine;
                if (other != null && !other.done) continue;
                IYieldWait custom = waitingOn as IYieldWait;
                if (custom != null && custom.KeepWaiting) continue;
                Step(c);
            }
        }

        // Invoke and InvokeRepeating.

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            Invocation i = new Invocation();
            i.owner = owner;
            i.methodName = methodName;
            i.time = Time.timeD + time;
            i.repeatRate = repeatRate;
            invokes.Add(i);
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invokes.Exists(i => i.owner == (object)owner && i.methodName == methodName);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.time > Time.timeD + 1E-6 || !i.owner.gameObject.activeInHierarchy) continue;
                if (i.repeatRate > 0f) i.time += i.repeatRate;
                else if (i.repeatRate < 0f) invokes.Remove(i);
                Messages.Call(i.owner, i.methodName);
            }
        }

        // Destroy.

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> pair in destroys.ToArray())
            {
                if (pair.Value > Time.timeD + 1E-6) continue;
                destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                        if (mb.isOn)
                        {
                            mb.isOn = false;
                            Messages.Call(mb, "OnDisable");
                        }
                foreach (GameObject g in tree)
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                        if (mb.awoken) Messages.Call(mb, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                }
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                return;
            }
            Component component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            MonoBehaviour behaviour = obj as MonoBehaviour;
            if (behaviour != null)
            {
                if (behaviour.isOn)
                {
                    behaviour.isOn = false;
                    Messages.Call(behaviour, "OnDisable");
                }
                if (behaviour.awoken) Messages.Call(behaviour, "OnDestroy");
            }
            if (component != null)
            {
                Forget(component);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, tree);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            StopCoroutines(mb, null);
            CancelInvokes(mb, null);
        }
    }

    // Finds Unity's messages on a behaviour by name (private ones and those of base classes too) and calls them.
    internal static class Messages
    {
        const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

        static readonly Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]> cache =
            new Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]>();

        // The parameterless method and the one-parameter method of that name, either may be null.
        static System.Reflection.MethodInfo[] Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            System.Reflection.MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            found = new System.Reflection.MethodInfo[2];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (System.Reflection.MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int count = m.GetParameters().Length;
                    if (count < 2 && found[count] == null) found[count] = m;
                }
            }
            cache[key] = found;
            return found;
        }

        // Calls a message with no argument; a Start (or other message) that is a coroutine is started.
        internal static void Call(MonoBehaviour target, string name)
        {
            System.Reflection.MethodInfo m = Find(target.GetType(), name)[0];
            if (m == null) return;
            object result = Run(target, m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.destroyed && target.gameObject.activeInHierarchy) Engine.StartCoroutine(target, routine, null);
        }

        // SendMessage: true when the behaviour has a method of that name.
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            System.Reflection.MethodInfo[] found = Find(target.GetType(), name);
            if (found[0] == null && found[1] == null) return false;
            object result = Invoke(target, name, value, false);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.destroyed && target.gameObject.activeInHierarchy) Engine.StartCoroutine(target, routine, null);
            return true;
        }

        // Calls the method of that name with the value when it takes one; returns what it returns.
        internal static object Invoke(MonoBehaviour target, string name, object value, bool reportMissing)
        {
            System.Reflection.MethodInfo[] found = Find(target.GetType(), name);
            System.Reflection.MethodInfo m = found[1] != null && (value != null || found[0] == null) ? found[1] : found[0];
            if (m == null)
            {
                if (reportMissing) Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            if (m.GetParameters().Length == 0) return Run(target, m, null);
            Type parameterType = m.GetParameters()[0].ParameterType;
            if (value == null && parameterType.IsValueType) value = Activator.CreateInstance(parameterType);
            return Run(target, m, new object[] { value });
        }

        static object Run(MonoBehaviour target, System.Reflection.MethodInfo m, object[] args)
        {
            MonoBehaviour caller = Engine.running;
            Engine.running = target;
            try
            {
                return m.Invoke(target, args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.running = caller;
            }
            return null;
        }
    }
}
