/*
 * Handles a weapon fire report from WeaponData. It takes the firing player's cube at the
 * orientation's grid key as a target filter and asks WeaponFireValidator to check the shot. A
 * valid hit applies each damage entry locally and sends a DestroyCube snapshot; otherwise a
 * FireMiss is sent. Chain must supply a WeaponData before Execute. The battle server runs it for the
 * FireWeapon a client's FireWeaponCommand (FireWeaponCommand.cs) sends.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class FireWeaponServerCommand : CommandBase, ICommand
{
	private WeaponData _weaponData;

	[Inject]
	public NetworkEventDispatcher networkEventDispatcher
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
	public IdPool idPool
	{
		private get;
		set;
	}

	[Inject]
	public ChunkDestructionController chunkDestructionController
	{
		private get;
		set;
	}

	[Inject]
	public CommandFactory commandFactory
	{
		private get;
		set;
	}

	[Inject]
	public WeaponFireValidator weaponFireValidator
	{
		private get;
		set;
	}

	[Inject]
	public TeamBaseController teamBaseController
	{
		private get;
		set;
	}

	public ICommand Chain<T>(T parameter)
	{
		// Any parameter that is not a WeaponData leaves the field null, and Execute reads it
		// immediately.
		_weaponData = (object)parameter as WeaponData;
		return this;
	}

	public void Execute()
	{
		IWeaponTargetFilter targetFilter = chunkRepository.GetWeaponFilters(_weaponData.playerId)[_weaponData.Orientation.GridKey()];
		bool isValidHit = weaponFireValidator.ValidateFireRequest(_weaponData.playerId, targetFilter, _weaponData.origin, _weaponData.direction, _weaponData.items, _weaponData.GetServerTime());
		if (isValidHit)
		{
			if (_weaponData.items == null || _weaponData.items.Count == 0)
			{
				// A validated hit with an empty item list is logged but still handled, sending a
				// DestroyCube with no entries.
				Debug.LogError(StringDecoder.GetString(-62474255));
			}
			ApplyDamage();
			SendDestroyCube(_weaponData.playerId, _weaponData.Position, _weaponData.Orientation, _weaponData.items, _weaponData.GetServerTime());
		}
		else
		{
			SendFireMiss(_weaponData.playerId, _weaponData.Orientation, _weaponData.direction, _weaponData.GetServerTime());
		}
	}

	private void ApplyDamage()
	{
		// Entries for players unknown to chunkRepository are skipped, and each remaining player
		// gets HandleCaptureZone once per shot; three entries hitting player 4 give three
		// ApplyDamage calls but one capture-zone update.
		HashSet<int> notifiedPlayers = new HashSet<int>();
		for (int i = 0; i < _weaponData.items.Count; i++)
		{
			int targetPlayerId = _weaponData.items[i].targetId;
			if (chunkRepository.HasMachine(targetPlayerId))
			{
				chunkRepository.ApplyDamage(targetPlayerId, _weaponData.items[i].gridLocation.GridKey(), _weaponData.items[i].damage);
				if (!notifiedPlayers.Contains(targetPlayerId))
				{
					teamBaseController.HandleCaptureZone(targetPlayerId);
					notifiedPlayers.Add(targetPlayerId);
				}
			}
		}
	}

	private void SendDestroyCube(int playerId, Vector3 position, Byte3 orientation, List<DamageEntry> damage, float serverTime)
	{
		PlayerStateSnapshot snapshot = new PlayerStateSnapshot(playerId, position, orientation, damage, serverTime);
		networkEventDispatcher.SendPayload(NetworkEvents.NetworkEvent.DestroyCube, snapshot);
	}

	private void SendFireMiss(int playerId, Byte3 orientation, Vector3 position, float serverTime)
	{
		ShotSnapshot shot = new ShotSnapshot(playerId, orientation, position, true, true, serverTime);
		// The miss is sent tagged with the firing player's id.
		networkEventDispatcher.SendPayloadWithId(NetworkEvents.NetworkEvent.FireMiss, _weaponData.playerId, shot);
	}
}
