/*
 * Holds master and effects volume and fills them from PlayerPrefs when OnDependenciesInjected
 * runs. Whenever a setter changes either value, listeners receive both. SaveVolumes writes both
 * values back, and HasSavedVolumes reports whether any stored value was found at load.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

sealed class VolumeSettings : ControllerBase
{
   float _masterVolume;
   float _effectsVolume;

   bool loadedPlayerPrefs;
   Action<float, float> onChangeAction;

   /// <summary>
   /// A shared no-op seed, so onChangeAction is never null and setters can call it directly even
   /// after every listener has been removed.
   /// </summary>
   static Action<float, float> EMPTY_ACTION = (_,__) => {};

   public VolumeSettings()
   {
      onChangeAction = EMPTY_ACTION;
   }

   /// <summary>
   /// Listener changes lock the instance, but the setters call the delegate without taking that
   /// lock.
   /// </summary>
   [MethodImpl(MethodImplOptions.Synchronized)]
   public void AddVolumeListener(Action<float, float> value)
   {
      onChangeAction += value;
   }

   [MethodImpl(MethodImplOptions.Synchronized)]
   public void RemoveVolumeListener(Action<float, float> value)
   {
      onChangeAction -= value;
   }
   
   public void OnDependenciesInjected()
   {
      // Each key loads on its own. If only one key exists, the other volume stays at 0, yet
      // HasSavedVolumes still returns true.
      if (PlayerPrefs.HasKey(StringDecoder.GetString(-62455984)))
      {
         loadedPlayerPrefs = true;
         _masterVolume = PlayerPrefs.GetFloat(StringDecoder.GetString(-62455984));
      }
      if (PlayerPrefs.HasKey(StringDecoder.GetString(-62455998)))
      {
         loadedPlayerPrefs = true;
         _effectsVolume = PlayerPrefs.GetFloat(StringDecoder.GetString(-62455998));
      }
   }

   //settersObservers:
   public void SetVolumes(float newMasterVolume, float newEffectsVolume)
   {
      _masterVolume = newMasterVolume;
      _effectsVolume = newEffectsVolume;
      onChangeAction(_masterVolume, _effectsVolume);
   }

   public void SetMusicVolume(float newMasterVolume)
   {
      _masterVolume = newMasterVolume;
      onChangeAction(_masterVolume, _effectsVolume);
   }

   public void SetSoundVolume(float newEffectsVolume)
   {
      _effectsVolume = newEffectsVolume;
      onChangeAction(_masterVolume, _effectsVolume);
   }

   //Ask:
   public bool HasSavedVolumes()
   {
      return loadedPlayerPrefs;
   }

   public float GetMusicVolume()
   {
      return _masterVolume;
   }

   public float GetSoundVolume()
   {
      return _effectsVolume;
   }

   public void SaveVolumes()
   {
      PlayerPrefs.SetFloat(StringDecoder.GetString(-62455984), _masterVolume);
      PlayerPrefs.SetFloat(StringDecoder.GetString(-62455998), _effectsVolume);
      PlayerPrefs.Save();
   }
}
