/*
 * The behaviour UnityTicker puts on its ticker object: each Update ticks the added ITickables with
 * the frame's deltaTime, and each FixedUpdate ticks the added IPhysicallyTickables (instead) with
 * the fixed step. Each tick goes over the objects as they stood when it began.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Tick {
    
    
    public sealed class TickBehaviour : MonoBehaviour {
        
        public void Add(ITickable tickable) {
            if (tickable is IPhysicallyTickable)
                _physicallyTicked.Add(tickable as IPhysicallyTickable);
            else
                _ticked.Add(tickable);
        }
        
        public void Remove(ITickable tickable) {
            if (tickable is IPhysicallyTickable)
                _physicallyTicked.Remove(tickable as IPhysicallyTickable);
            else
                _ticked.Remove(tickable);
        }
        
        void Update() {
            foreach (ITickable tickable in _ticked.ToArray())
                tickable.Tick(Time.deltaTime);
        }
        
        void FixedUpdate() {
            foreach (IPhysicallyTickable tickable in _physicallyTicked.ToArray())
                tickable.Tick(Time.fixedDeltaTime);
        }
        
        readonly List<ITickable> _ticked = new List<ITickable>();
        readonly List<IPhysicallyTickable> _physicallyTicked = new List<IPhysicallyTickable>();
    }
}
