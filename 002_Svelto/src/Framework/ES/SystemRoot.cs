/*
 * Base registry that joins engines to components. AddEngine puts a tickable engine on the ticker,
 * queues it for framework start and stop callbacks, and indexes it under each component type it
 * accepts. AddComponent then hands the component to every engine indexed under any of its
 * interfaces, nested types or its own type, and RemoveComponent undoes this. Matching happens only
 * when a component is added, so a component added before its engine never reaches that engine.
 */
using System;
using System.Collections.Generic;
using Framework.Tick;
using Svelto.Context;

namespace Framework.ES
{
    public abstract class SystemRoot
    {
        protected ITicker tickEngine
        {
            get{return _tick;}
        }

        ITicker _tick;
        /// <summary>
        /// Maps each accepted component type to the engines accepting it, in the order they were
        /// added.
        /// </summary>
        Dictionary<Type, List<IEngine>> _registeredComponents;
        List<IWaitForFrameworkInitialization> _framworkInitializationComponents;
        List<IWaitForFrameworkDestruction> _framworkDestructionComponents;

        public SystemRoot(ITicker tickEngine)
        {
            _tick = tickEngine;
            _registeredComponents = new Dictionary<Type, List<IEngine>>();
            _framworkInitializationComponents = new List<IWaitForFrameworkInitialization>();
            _framworkDestructionComponents = new List<IWaitForFrameworkDestruction>();
        }

        public void AddEngine(IEngine engine)
        {
            if(engine is ITickable)
            {
                _tick.Add(engine as ITickable);
            }

            if(engine is IWaitForFrameworkInitialization)
            {
                _framworkInitializationComponents.Add(engine as IWaitForFrameworkInitialization);
            }

            if(engine is IWaitForFrameworkDestruction)
            {
                _framworkDestructionComponents.Add(engine as IWaitForFrameworkDestruction);
            }

            // If AcceptedComponents lists a type twice, the engine is stored twice under that
            // type.
            foreach(Type e in engine.AcceptedComponents())
            {
                if(!_registeredComponents.ContainsKey(e))
                {
                    List<IEngine> list = new List<IEngine>();
                    list.Add(engine);
                    _registeredComponents.Add(e, list);
                }else
                {
                    _registeredComponents[e].Add(engine);
                }
            }
        }

        public void RemoveEngine(IEngine engine)
        {
            if(engine is ITickable)
            _tick.Remove(engine as ITickable);

            if(engine is IWaitForFrameworkInitialization)
            {
                _framworkInitializationComponents.Remove(engine as IWaitForFrameworkInitialization);
            }

            if(engine is IWaitForFrameworkDestruction)
            {
                _framworkDestructionComponents.Remove(engine as IWaitForFrameworkDestruction);
            }

            foreach(List<IEngine> list in _registeredComponents.Values)
            {
                list.RemoveAll(registered => registered == engine);
            }
        }

        public void AddComponent(IComponent component)
        {
            IComponent comp = component;
            if(comp is IWaitForFrameworkInitialization)
            {
                _framworkInitializationComponents.Add(comp as IWaitForFrameworkInitialization);
            }

            if(comp is IWaitForFrameworkDestruction)
            {
                _framworkDestructionComponents.Add(comp as IWaitForFrameworkDestruction);
            }

            Type systemType = comp.GetType();
            // A FireTimingMonoBehaviour, for example, would be matched under
            // CharacterInputComponent, IComponent, IInputComponent and its own class; base classes
            // are not in this list, so an engine indexed under a base class gets nothing.
            List<Type> types = new List<Type>(systemType.GetInterfaces());
            types.AddRange(systemType.GetNestedTypes());
            types.Add(systemType);

            foreach(Type registeredType in types)
            {
                if(_registeredComponents.ContainsKey(registeredType))
                {
                    // An engine indexed under two of these types receives Add twice for the same
                    // component.
                    _registeredComponents[registeredType].ForEach(engine => engine.Add(comp));
                }
            }
        }

        public void RemoveComponent(IComponent component)
        {
            Type systemType = component.GetType();
            List<Type> types = new List<Type>(systemType.GetInterfaces());
            types.AddRange(systemType.GetNestedTypes());
            types.Add(systemType);

            foreach(Type registeredType in types)
            {
                if(_registeredComponents.ContainsKey(registeredType))
                {
                    _registeredComponents[registeredType].ForEach(engine => engine.Remove(component));
                }
            }
        }

        public void AddTickable(ITickable tickable)
        {
            _tick.Add(tickable);
        }

        public void RemoveTickable(ITickable tickable)
        {
            _tick.Remove(tickable);
        }

        /// <summary>
        /// Only items queued before this call are notified; a callback that adds an engine or
        /// component changes the list mid-loop and makes the enumerator throw.
        /// </summary>
        public virtual void OnFrameworkInitialized()
        {
            foreach(IWaitForFrameworkInitialization item in _framworkInitializationComponents)
            {
                item.OnFrameworkInitialized();
            }
        }

        public virtual void OnFrameworkDestroyed()
        {
            foreach(IWaitForFrameworkDestruction item in _framworkDestructionComponents)
            {
                item.OnFrameworkDestroyed();
            }
        }
    }
}
