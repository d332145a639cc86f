/*
 * Stands in for UnityEngine.MonoBehaviour: the base of the project's scripts. The frame loop
 * (Engine) calls its messages by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
 * OnDisable, OnDestroy), runs its coroutines and its Invoke calls.
 */
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        // OnEnable has been called and OnDisable not since.
        internal bool isOn;

        // Calls Awake, OnEnable or OnDisable as the object's active state and 'enabled' now ask.
        internal void Refresh()
        {
            if (destroyed || gameObjectField == null) return;
            bool active = gameObjectField.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
                if (destroyed) return;
                active = gameObjectField.activeInHierarchy;
            }
            bool on = active && enabled;
            if (on && !isOn)
            {
                isOn = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!on && isOn)
            {
                isOn = false;
                Messages.Call(this, "OnDisable");
            }
            if (!gameObjectField.activeInHierarchy) Engine.StopCoroutines(this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (gameObjectField == null || !gameObjectField.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
            if (routine == null) return null;
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
