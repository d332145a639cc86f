/*
 * Drives the shield look and sound of one electroplate cube. Awake creates the material lists,
 * Start fills them with child renderer materials whose shader is the shield glow or outline glow,
 * and UpdateShields writes a 0 to 1 shield level into them. OnDependenciesInjected builds a
 * ShieldRechargeController for this cube, which OnDestroy disposes. Update raises
 * OnElectroPlateTick every frame, and the sound methods post Fabric events on this GameObject.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;


public partial class ElectroplateCube : MonoBehaviour, ControllerBase
{
	public float chargingDisabledTime = 10;
	public float rechargeTime = 2;

	/// <summary>
	/// Peak values reached at a full shield; UpdateShields scales each by the shield level.
	/// </summary>
	public float glowMaxValue = 5;
	public float blipSpeedMaxValue = 0.5f;
	public float outlineMaxGlow = 1;

	public const string SHIELD_GLOW_SHADER_NAME = "Shield_Glow";
	public const string OUTLINE_GLOW_SHADER_NAME = "Outline_Glow";

	ShieldRechargeController _blipping;

	List<Material> _glowMaterials;
	List<Material> _outlineGlowMaterials;

	Vector4 _blipSpeed;

	EventBroadcaster _shieldSettings;
	ChunkRepository _playerState;
	ShieldChargeRegistry _shieldStatus;

	/// <summary>
	/// Starts with an empty delegate so raising it in Update needs no null check even with no
	/// listeners.
	/// </summary>
	event Action _onElectroPlateTick = delegate { };

	public event Action OnElectroPlateTick
	{
		add { _onElectroPlateTick += value; }
		remove { _onElectroPlateTick -= value; }
	}

	[Inject]
	internal EventBroadcaster ShieldSettings { private get { return _shieldSettings; } set { _shieldSettings = value; } }

	[Inject]
	internal ChunkRepository PlayerState { private get { return _playerState; } set { _playerState = value; } }

	[Inject]
	internal ShieldChargeRegistry ShieldStatus { private get { return _shieldStatus; } set { _shieldStatus = value; } }

	public void OnDependenciesInjected()
	{
		_blipping = new ShieldRechargeController(this);
		_blipping.Initialize(ShieldSettings, PlayerState, ShieldStatus);
	}

	void Awake()
	{
		_glowMaterials = new List<Material>();
		_outlineGlowMaterials = new List<Material>();
	}

	void OnDestroy()
	{
		// The null checks cover an object destroyed before injection or Awake ran.
		if (_blipping != null)
		{
			_blipping.Dispose();
			_blipping = null;
		}

		if (_glowMaterials != null)
		{
			_glowMaterials.Clear();
		}

		if (_outlineGlowMaterials != null)
		{
			_outlineGlowMaterials.Clear();
		}
	}

	void Start()
	{
		// Grab the Renderer
		Renderer[] renderers = GetComponentsInChildren<Renderer>(true);

		// includeInactive is true, so inactive children count too. Renderer.materials returns this
		// renderer's own material instances, so the values set later change only this cube.
		foreach (Renderer renderer in renderers)
		{
			foreach (var material in renderer.materials)
			{
				if (material.shader.name == SHIELD_GLOW_SHADER_NAME)
				{
					_glowMaterials.Add(material);

				}
				else if (material.shader.name == OUTLINE_GLOW_SHADER_NAME)
				{
					_outlineGlowMaterials.Add(material);
				}
			}
		}
	}

	// ElectroPlateCode
	void Update()
	{
		_onElectroPlateTick();
	}

	public void PlayZeroShieldWarningLoop()
	{
		// Play and stop pairs post the same event with the same gameObject, differing only in
		// EventAction.
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ImmobilisedWarning), Fabric.EventAction.PlaySound, null, gameObject);
	}

	public void StopZeroShieldWarningLoop()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ImmobilisedWarning), Fabric.EventAction.StopSound, null, gameObject);
	}

	public void PlayZeroShieldsSound()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.LowShields), Fabric.EventAction.PlaySound, null, gameObject);
	}

	public void PlayZeroShieldsSoundFeedback()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.LowShieldsFeedback), Fabric.EventAction.PlaySound, null, gameObject);
	}

	public void StopRechargingSound()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ImmobilisedRecharging), Fabric.EventAction.StopSound, null, gameObject);
	}

	public void StartRechargingSound()
	{
		Fabric.EventManager.Instance.PostEvent(AudioFabricEvent.Name(AudioFabricGameEvents.ImmobilisedRecharging), Fabric.EventAction.PlaySound, null, gameObject);
	}

	public void UpdateShields(float shieldPercentage01)
	{
		// With the defaults and a shield level of 0.5, _blipSpeed.y becomes 0.25, _Glow 2.5 and
		// the outline's _MyTime 0.5.
		_blipSpeed.y = shieldPercentage01 * blipSpeedMaxValue;

		// Update the glow along the shield divider
		for (int i = 0; i < _glowMaterials.Count; i++)
		{
			_glowMaterials[i].SetFloat("_Glow", shieldPercentage01 * glowMaxValue);
			_glowMaterials[i].SetVector("_BlipSpeed", _blipSpeed);
		}

		// Outline materials are updated in their own pass, independent of the glow count.
		for (int i = 0; i < _outlineGlowMaterials.Count; i++)
		{
			_outlineGlowMaterials[i].SetFloat("_MyTime", shieldPercentage01 * outlineMaxGlow);
		}
	}
}
