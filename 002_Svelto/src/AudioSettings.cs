/*
 * Holds the player's music and effects volumes plus two on/off flags. It reads them from Unity
 * PlayerPrefs once dependencies are injected and writes them back only when Save is called.
 * SetValues replaces all four values in memory and notifies registered listeners, but nothing is
 * stored until Save runs. A caller must pair the two calls for changes to survive a restart.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class AudioSettings : ControllerBase
{
	/// <summary>
	/// Synchronized, so concurrent add and remove calls cannot lose a delegate while the multicast
	/// list is being combined.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddValuesChangedListener(Action<float, float, bool> listener)
	{
		this.valuesChanged += listener;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveValuesChangedListener(Action<float, float, bool> listener)
	{
		this.valuesChanged -= listener;
	}

	public void OnDependenciesInjected()
	{
		// Each volume falls back to 0.5 when no key is stored, while a toggle whose key is absent
		// keeps its field default of false.
		this.musicVolume = UnityEngine.PlayerPrefs.GetFloat(StringDecoder.GetString(-62456346), 0.5f);
		this.sfxVolume = UnityEngine.PlayerPrefs.GetFloat(StringDecoder.GetString(-62456436), 0.5f);
		if (UnityEngine.PlayerPrefs.HasKey(StringDecoder.GetString(-62456390)))
		{
			this.toggleOne = (UnityEngine.PlayerPrefs.GetInt(StringDecoder.GetString(-62456390)) == 1);
		}
		if (UnityEngine.PlayerPrefs.HasKey(StringDecoder.GetString(-62456411)))
		{
			this.toggleTwo = (UnityEngine.PlayerPrefs.GetInt(StringDecoder.GetString(-62456411)) == 1);
		}
	}

	public float GetMusicVolume()
	{
		return this.musicVolume;
	}

	public float GetSfxVolume()
	{
		return this.sfxVolume;
	}

	public bool IsToggleOne()
	{
		return this.toggleOne;
	}

	public bool IsToggleTwo()
	{
		return this.toggleTwo;
	}

	public void SetValues(float musicVolume, float sfxVolume, bool toggleOne, bool toggleTwo)
	{
		this.musicVolume = musicVolume;
		this.sfxVolume = sfxVolume;
		this.toggleOne = toggleOne;
		this.toggleTwo = toggleTwo;
		// Listeners receive both volumes and toggleOne; toggleTwo is updated but not passed on.
		this.valuesChanged(this.musicVolume, this.sfxVolume, this.toggleOne);
	}

	public void Save()
	{
		UnityEngine.PlayerPrefs.SetFloat(StringDecoder.GetString(-62456346), this.musicVolume);
		UnityEngine.PlayerPrefs.SetFloat(StringDecoder.GetString(-62456436), this.sfxVolume);
		// Booleans are stored as 1 or 0, matching the load path, which treats exactly 1 as true.
		UnityEngine.PlayerPrefs.SetInt(StringDecoder.GetString(-62456390), (!this.toggleOne) ? 0 : 1);
		UnityEngine.PlayerPrefs.SetInt(StringDecoder.GetString(-62456411), (!this.toggleTwo) ? 0 : 1);
	}

	private float musicVolume;

	private float sfxVolume;

	private bool toggleOne;

	private bool toggleTwo;

	/// <summary>
	/// Starts as an empty delegate, so SetValues can invoke it with no listeners without a null
	/// check.
	/// </summary>
	private Action<float, float, bool> valuesChanged = delegate
	{
	};
}
