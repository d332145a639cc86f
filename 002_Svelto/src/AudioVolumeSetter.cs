/*
 * Keeps the music and effects Fabric group volumes in step with the injected VolumeSettings. Start
 * loads saved volumes into the groups, or, with none saved, stores the groups' current values as
 * the settings. Either way it publishes the pair on the FloatEventBus. Later changes arrive
 * through WhenChangeMasterVolumes, and OnDisable saves.
 */
using Fabric;
using UnityEngine;
using Svelto.IoC;

public sealed class AudioVolumeSetter : MonoBehaviour
{
    [Inject]
    internal VolumeSettings MasterVolume
    {
        private get
        {
            return _masterVolume;
        }
        set
        {
            _masterVolume = value;
        }
    }

    [Inject]
    internal FloatEventBus VolumeSettings
    {
        private get
        {
            return _volumeSettings;
        }
        set
        {
            _volumeSettings = value;
        }
    }



    void Start()
    {
        // Skipped when MasterVolume was not injected. Inside, the VolumeSettings bus is used
        // without a check.
        if (MasterVolume != null)
        {
            MasterVolume.AddVolumeListener(WhenChangeMasterVolumes);

            if (MasterVolume.HasSavedVolumes())
            {
                musicGroupComp.Volume = MasterVolume.GetMusicVolume();
                afxGroupComp.Volume = MasterVolume.GetSoundVolume();
                VolumeSettings.Publish(musicGroupComp.Volume, afxGroupComp.Volume);
            }
            else
            {
                MasterVolume.SetVolumes(musicGroupComp.Volume, afxGroupComp.Volume);
                VolumeSettings.Publish(musicGroupComp.Volume, afxGroupComp.Volume);
            }
        }
    }

    /// <summary>
    /// Sets the groups only and neither publishes nor saves; saving happens in OnDisable.
    /// </summary>
    public void WhenChangeMasterVolumes(float musicVolume, float afxVolume)
    {
        musicGroupComp.Volume = musicVolume;
        afxGroupComp.Volume = afxVolume;
    }

    public GroupComponent musicGroupComp;
    public GroupComponent afxGroupComp;

    void OnDisable()
    {
        if(MasterVolume != null)
            MasterVolume.SaveVolumes();
    }

    private VolumeSettings _masterVolume;
    private FloatEventBus _volumeSettings;
}
