using System;
using Svelto.ServiceLayer;

sealed class PlayerLevelModel : ControllerBase, IPlayerLevel
{
   #region IPlayerLevel implementation

   Action<uint> onPlayerLevelChanged = _ => { };
   Action<uint> onPlayerLevelChangedAfterLoading = _ => { };
   uint[] playerLevel = null;

   public void OnPlayerLevelChanged (Action<uint> call)
   {
      if (playerLevel != null) {
         call (playerLevel [0]);
      }
      onPlayerLevelChanged += call;
   }

   public void UnregisterOnPlayerLevelChanged (Action<uint> call)
   {
      onPlayerLevelChanged -= call;
   }

   public void OnPlayerLevelChangedAfterLoading (Action<uint> call)
   {
      onPlayerLevelChangedAfterLoading += call;
   }

   public void UnregisterOnPlayerLevelChangedAfterLoading (Action<uint> call)
   {
      onPlayerLevelChangedAfterLoading -= call;
   }

   public bool SetPlayerLevel (uint newLevel)
   {
      if (playerLevel != null && playerLevel [0] != newLevel) {	
         playerLevel [0] = newLevel;
         //notify
         onPlayerLevelChanged (playerLevel [0]);
         return true;
      }

      return false;
   }

   public bool SetPlayerLevelAfterLoad (uint newLevel)
   {
      if (SetPlayerLevel (newLevel)) {
         onPlayerLevelChangedAfterLoading (newLevel);
         return true;
      }

      return false;
   }

   #endregion

   [Svelto.IoC.Inject]
   public Svelto.ServiceLayer.IServiceRequestFactory RequestFactoryProperty { private get; set; }

   public void OnDependenciesInjected ()
   {
      GetPlayerLevelSettingsAndSetDefaultValue ();
   }

   void GetPlayerLevelSettingsAndSetDefaultValue ()
   {
      var callback = 
					(IServiceRequest)RequestFactoryProperty
					.Create<IServiceTaskSource>()
					.SetAnswer(new ServiceAnswer<uint[]>(SetUserLevelInDefaultDynamicCommandsPreferences, ErrorWindow.ShowStandardErrorWindow));

      callback.Execute ();
   }

   void SetUserLevelInDefaultDynamicCommandsPreferences (uint[] playerLevel)
   {
      this.playerLevel = playerLevel;
      //notify
      onPlayerLevelChanged (this.playerLevel [0]);
   }
}
