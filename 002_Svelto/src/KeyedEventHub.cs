/*
 * Keeps one dictionary per handler type, mapping an int key to a multicast delegate. Add methods
 * create the entry or combine into it, and Invoke methods call the entry only when the key is
 * present. Remove methods subtract from the entry, but only RemoveFloatHandler deletes a key once
 * its chain becomes empty.
 */
using System.Collections.Generic;

    /// <summary>
    /// Callback methods by callback type.
    /// </summary>
    internal sealed class KeyedEventHub
    {
        /// <summary>
        /// The five parameterless delegate types are distinct, so each handler kind is kept in its
        /// own table and cannot be registered in another.
        /// </summary>
        public delegate void FloatHandler(float value);
        public delegate void ReadyHandler();
        public delegate void StopHandler();
        public delegate void StartHandler();
        public delegate void PauseHandler();
        public delegate void ResetHandler();

        /// <summary>
        /// Each dictionary pairs with one handler type as the methods use it: Float with
        /// _callbacksWind, Pause with _callbacksPlayerDataChange, Ready with _callbacksExplosion,
        /// Stop with _callbacksTimer, Reset with _callbacksScore, and Start with
        /// _callbacksMatchResult.
        /// </summary>
        private Dictionary<int, FloatHandler> _callbacksWind = new Dictionary<int, FloatHandler>();
        private Dictionary<int, PauseHandler> _callbacksPlayerDataChange = new Dictionary<int, PauseHandler>();
        private Dictionary<int, ReadyHandler> _callbacksExplosion = new Dictionary<int, ReadyHandler>();
        private Dictionary<int, StopHandler> _callbacksTimer = new Dictionary<int, StopHandler>();
        private Dictionary<int, ResetHandler> _callbacksScore = new Dictionary<int, ResetHandler>();
        private Dictionary<int, StartHandler> _callbacksMatchResult = new Dictionary<int, StartHandler>();

        /// <summary>
        /// An unknown key does nothing. A registered chain runs its handlers in the order they were
        /// added.
        /// </summary>
        public void InvokeFloat(int key, float value)
        {
            if (_callbacksWind.ContainsKey(key))
            {
                _callbacksWind[key].Invoke(value);
            }
        }

        public void InvokePause(int key)
        {
            if (_callbacksPlayerDataChange.ContainsKey(key))
                _callbacksPlayerDataChange[key].Invoke();
        }

        public void InvokeReady(int key)
        {
            if (_callbacksExplosion.ContainsKey(key))
                _callbacksExplosion[key].Invoke();
        }

        public void InvokeStop(int key)
        {
            if (_callbacksTimer.ContainsKey(key))
                _callbacksTimer[key].Invoke();
        }

        public void InvokeReset(int key)
        {
            if (_callbacksScore.ContainsKey(key))
                _callbacksScore[key].Invoke();
        }

        public void InvokeStart(int key)
        {
            if (_callbacksMatchResult.ContainsKey(key))
                _callbacksMatchResult[key].Invoke();
        }

        /// <summary>
        /// The first handler for a key is stored as it is, and later ones are combined into a
        /// multicast chain. Adding the same handler twice makes it run twice per invoke.
        /// </summary>
        public void AddFloatHandler(int key, FloatHandler handler)
        {
            if (!_callbacksWind.ContainsKey(key))
                _callbacksWind.Add(key, handler);
            else
                _callbacksWind[key] += handler;
        }

        /// <summary>
        /// Subtraction removes the last occurrence of the handler. The indexer throws
        /// KeyNotFoundException if the key was never added. When the chain becomes null, the key is
        /// deleted, so InvokeFloat then treats it as absent and a later Add starts a fresh entry.
        /// </summary>
        public void RemoveFloatHandler(int key, FloatHandler handler)
        {
            _callbacksWind[key] -= handler;
            if (_callbacksWind[key] == null)
                _callbacksWind.Remove(key);
        }

        public void AddPauseHandler(int key, PauseHandler handler)
        {
            if (!_callbacksPlayerDataChange.ContainsKey(key))
                _callbacksPlayerDataChange.Add(key, handler);
            else
                _callbacksPlayerDataChange[key] += handler;
        }

        /// <summary>
        /// Only subtracts from the entry and, like the other non-float removers, keeps the key. The
        /// indexer throws KeyNotFoundException for a key that was never added.
        /// </summary>
        public void RemovePauseHandler(int key, PauseHandler handler)
        {
            _callbacksPlayerDataChange[key] -= handler;
        }

        public void AddReadyHandler(int key, ReadyHandler handler)
        {
            if (!_callbacksExplosion.ContainsKey(key))
                _callbacksExplosion.Add(key, handler);
            else
                _callbacksExplosion[key] += handler;
        }

        public void RemoveReadyHandler(int key, ReadyHandler handler)
        {
            _callbacksExplosion[key] -= handler;
        }

        public void AddStopHandler(int key, StopHandler handler)
        {
            if (!_callbacksTimer.ContainsKey(key))
                _callbacksTimer.Add(key, handler);
            else
                _callbacksTimer[key] += handler;
        }

        public void RemoveStopHandler(int key, StopHandler handler)
        {
            _callbacksTimer[key] -= handler;
        }

        public void AddResetHandler(int key, ResetHandler handler)
        {
            if (!_callbacksScore.ContainsKey(key))
                _callbacksScore.Add(key, handler);
            else
                _callbacksScore[key] += handler;
        }

        public void RemoveResetHandler(int key, ResetHandler handler)
        {
            _callbacksScore[key] -= handler;
        }


        public void AddStartHandler(int key, StartHandler handler)
        {
            if (!_callbacksMatchResult.ContainsKey(key))
                _callbacksMatchResult.Add(key, handler);
            else
                _callbacksMatchResult[key] += handler;
        }

        public void RemoveStartHandler(int key, StartHandler handler)
        {
            _callbacksMatchResult[key] -= handler;
        }
    }
