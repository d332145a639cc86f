using System;
using Svelto.Context;
using Svelto.IoC;

sealed class ServerEventRelay : ControllerBase, IWaitForFrameworkDestruction
{
   Action<int> onLevelEvent = _ => { };
   Action<int, string> onNamedEvent = (a, b) => { };
   Action<int, int> onPairEvent = (a, b) => { };

   public void AddLevelListener (Action<int> a)
   {
      onLevelEvent += a;
   }

   public void RemoveLevelListener (Action<int> a)
   {
      onLevelEvent -= a;
   }

   public void AddNamedListener (Action<int, string> a)
   {
      onNamedEvent += a;
   }

   public void RemoveNamedListener (Action<int, string> a)
   {
      onNamedEvent -= a;
   }

   public void AddPairListener (Action<int, int> a)
   {
      onPairEvent += a;
   }

   public void RemovePairListener (Action<int, int> a)
   {
      onPairEvent -= a;
   }

   [Inject]
   public MachineEventDispatcher FrameworkServiceProperty { private get; set; }

   [Inject]
   public EventBroadcaster EventServiceProperty { private get; set; }

   public void OnDependenciesInjected ()
   {
      FrameworkServiceProperty.AddMachineAttachedListener ((a, b) => OnPairServerEvent (a, b));
      EventServiceProperty.AddCubeListener (OnServerEvent);
      EventServiceProperty.AddMessageListener (OnNamedServerEvent);
   }

   public void OnServerEvent (int id, string name, MachineContext context)
   {
      onLevelEvent (id);
   }

   public void OnNamedServerEvent (int id, string name)
   {
      onNamedEvent (id, name);
   }

   public void OnPairServerEvent (int first, int second)
   {
      onPairEvent (first, second);
   }

   public void OnFrameworkDestroyed ()
   {
      EventServiceProperty.RemoveCubeListener (OnServerEvent);
      EventServiceProperty.RemoveMessageListener (OnNamedServerEvent);
   }
}
