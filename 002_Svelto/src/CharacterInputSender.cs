/*
 * Turns the input array into throttled input packets. Movement axes are reduced to signs and
 * compared, together with lights and charge state, against the values last sent. A change is sent
 * at most once every 0.125 seconds. Aim or fire activity alone forces a send only when 15 seconds
 * have passed since the last one.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class CharacterInputSender : CharacterInputComponent, Framework.ES.IComponent, IInputComponent
{
	private bool _lastUp;

	private bool _lastDown;

	private int _lastHorizontal;

	private int _lastForward;

	private bool _lastLightsOn;

	private bool _lastChargeRequested;

	private bool _chargePending;

	private bool _inputChanged;

	private bool _aimChanged;

	private float _lastSendTime;

	[Inject]
	public EventDispatcher2 eventDispatcher
	{
		private get;
		set;
	}

	[Inject]
	public ChunkRepository chunkRepository
	{
		private get;
		set;
	}

	[Inject]
	public HarChargeController harChargeController
	{
		private get;
		set;
	}

	[Inject]
	public MachineLightController machineLightController
	{
		private get;
		set;
	}

	[Inject]
	public LobbyCountdown lobbyCountdown
	{
		private get;
		set;
	}

	public void HandleCharacterInput(InputCharacterData input)
	{
		// Input is handled only when lobbyCountdown.IsLocked() returns true and a local player
		// exists.
		if (!lobbyCountdown.IsLocked() || !chunkRepository.HasLocalPlayer())
		{
			return;
		}
		float horizontal = input.data[0];
		float forward = input.data[1];
		bool up = input.data[2] != 0f;
		bool down = input.data[3] != 0f;
		float aimX = input.data[4];
		float aimY = input.data[5];
		bool fire = input.data[6] != 0f;
		bool altFire = input.data[7] != 0f;
		bool lightsOn = machineLightController.IsLightOn(chunkRepository.GetLocalPlayerId());
		bool chargeRequested = harChargeController.IsChargeRequested();
		harChargeController.ClearChargeRequest();

		// Only the sign counts as a change, so moving a stick from 0.3 to 0.8 sends nothing, while
		// 0.3 to -0.2 does.
		int horizontalSign = 0;
		int forwardSign = 0;
		if (horizontal > 0f)
		{
			horizontalSign = 1;
		}
		else if (horizontal < 0f)
		{
			horizontalSign = -1;
		}
		if (forward > 0f)
		{
			forwardSign = 1;
		}
		else if (forward < 0f)
		{
			forwardSign = -1;
		}

		if (horizontalSign != _lastHorizontal || forwardSign != _lastForward || up != _lastUp || down != _lastDown || lightsOn != _lastLightsOn || chargeRequested != _lastChargeRequested)
		{
			_inputChanged = true;
		}
		// The charge request is cleared from the controller on every call, so this flag holds it
		// until a packet actually goes out.
		_chargePending |= chargeRequested;
		if (aimX != 0f || aimY != 0f || fire || altFire)
		{
			_aimChanged = true;
		}
		if (_aimChanged && Time.time - _lastSendTime > 15f)
		{
			_inputChanged = true;
		}
		// A change made 0.05 seconds after a send stays pending, and goes out on the first call
		// more than 0.125 seconds after that send.
		if (_inputChanged && Time.time - _lastSendTime > 0.125f)
		{
			_inputChanged = false;
			_aimChanged = false;
			_lastSendTime = Time.time;
			// The packet carries the raw axis values, while only their signs are stored for
			// comparison.
			InputStatePacket packet = new InputStatePacket(chunkRepository.GetLocalPlayerId(), new CubeOptions(horizontal, forward, up, down, lightsOn), new FlagHolder(_chargePending));
			eventDispatcher.HandlePayload(NetworkEvents.NetworkEvent.OnPlayerInputChanged, packet);
			// Last values are stored only when a packet goes out, so a throttled change is still
			// seen as a change on later calls.
			_lastUp = up;
			_lastDown = down;
			_lastHorizontal = horizontalSign;
			_lastForward = forwardSign;
			_lastChargeRequested = chargeRequested;
			_lastLightsOn = lightsOn;
			_chargePending = false;
		}
	}
}
