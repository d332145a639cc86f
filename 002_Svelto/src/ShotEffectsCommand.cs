/*
 * Command that replays a shot's impact effects. Chain stores the snapshot, which Execute needs.
 * Execute finds the firing weapon object and spawns effects according to its filter's category.
 * Nothing happens when the shot type has no machine or no weapon object is found, and categories
 * other than the three handled spawn nothing.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class ShotEffectsCommand : CommandBase, ICommand
{
	ShotSnapshot setFireRate;
	ChunkRepository _robotsMap;
	ISpawnLocator _factory;

	public ShotEffectsCommand()
	{
	}

	[Inject]
	public ChunkRepository WeaponRegistry
	{
		private get { return _robotsMap; }
		set { _robotsMap = value; }
	}

	[Inject]
	public ISpawnLocator WeaponPrefabs
	{
		private get { return _factory; }
		set { _factory = value; }
	}

	public ICommand Chain<T>(T data)
	{
		setFireRate = data as ShotSnapshot;
		return this;
	}

	public void Execute()
	{
		if (WeaponRegistry.HasMachine(setFireRate.ShotType))
		{
			GameObject current_robot = WeaponPrefabs.FindWeaponObject(setFireRate.Coordinates, setFireRate.ShotType);
			if (!isRemovedObject(current_robot))
			{
				BaseWeapon weapon_script = current_robot.GetComponentInChildren<BaseWeapon>();
				// The filter is picked by the grid key of the shot coordinates, and its category,
				// not the shot type, chooses the effect below.
				IWeaponTargetFilter robotStatsData = WeaponRegistry.GetWeaponFilters(setFireRate.ShotType)[setFireRate.Coordinates.GridKey()];
				Vector3 barrel_position = weapon_script.GetWeaponView().GetMuzzlePosition();
				// Runs from the muzzle to the miss offset; for lasers its length is passed as the
				// travel distance.
				Vector3 direction = setFireRate.MissOffset - barrel_position;
				switch (robotStatsData.GetCategory())
				{
				case WeaponCategory.LaserCannon:
					(weapon_script.GetWeaponView() as InstantProjectileWeaponController).SpawnImpactEffects(false, setFireRate.isHit, setFireRate.isCritical, Vector3.up, barrel_position, direction, direction.magnitude, false, false, null); 
					break;
				case WeaponCategory.PlasmaCannon:
					(weapon_script.GetWeaponView() as DamageableTarget).SpawnImpactEffects(setFireRate.MissOffset, setFireRate.MissOffset, Vector3.up, false, setFireRate.isCritical, null);
					break;
				case WeaponCategory.RailGun:
					(weapon_script.GetWeaponView() as IRailgun).SpawnImpactEffects(false, setFireRate.isHit, setFireRate.isCritical, Vector3.up, barrel_position, direction, false, false, null);
					break;
				}
			}
		}
	}

	bool isRemovedObject(GameObject o)
	{
		return o == null;
	}
}
