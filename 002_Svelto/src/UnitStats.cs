/*
 * A value type holding per-unit counts of part kinds keyed by id, plus a list of uints and a list
 * of strings. The id constructor zeroes every counter and creates empty lists. The copy
 * constructor copies the counters and builds new lists, so a copy's lists can change without
 * touching the original. A struct made with the default constructor has both lists null.
 */
using System.Collections.Generic;

internal struct UnitStats
{
	public UnitStats(uint id)
	{
		this.id = id;
		this.numberOfWeapons = 0u;
		this.numberOfEnergyGenSystems = 0u;
		this.numberOfEnergyStorageComponents = 0u;
		this.numberOfThrusters = 0u;
		this.numberOfSeats = 0u;
		this.numberOfSpawnHeightIncrease = 0u;
		this.numberOfHoversBelowThird = 0u;
		this.numberOfPropellers = 0u;
		this.numberOfWings = 0u;
		this.numberOfWheels = 0u;
		this.numberOfBlocks = 0u;
		this.numberOfWeaponsArray = new List<uint>();
		this.unnamedCubeTypeIDs = new List<string>();
	}

	public UnitStats(UnitStats other)
	{
		this.id = other.id;
		this.numberOfWeapons = other.numberOfWeapons;
		this.numberOfEnergyGenSystems = other.numberOfEnergyGenSystems;
		this.numberOfEnergyStorageComponents = other.numberOfEnergyStorageComponents;
		this.numberOfThrusters = other.numberOfThrusters;
		this.numberOfSeats = other.numberOfSeats;
		this.numberOfSpawnHeightIncrease = other.numberOfSpawnHeightIncrease;
		this.numberOfHoversBelowThird = other.numberOfHoversBelowThird;
		this.numberOfPropellers = other.numberOfPropellers;
		this.numberOfWings = other.numberOfWings;
		this.numberOfWheels = other.numberOfWheels;
		this.numberOfBlocks = other.numberOfBlocks;
		// New lists are needed because plain struct assignment would share the same List instances
		// between copies.
		this.unnamedCubeTypeIDs = new List<string>(other.unnamedCubeTypeIDs);
		this.numberOfWeaponsArray = new List<uint>(other.numberOfWeaponsArray);
	}

	public uint id;

	public uint numberOfWeapons;

	public uint numberOfEnergyGenSystems;

	public uint numberOfEnergyStorageComponents;

	public uint numberOfThrusters;

	public uint numberOfSeats;

	public uint numberOfSpawnHeightIncrease;

	public uint numberOfHoversBelowThird;

	public uint numberOfPropellers;

	public uint numberOfWings;

	public uint numberOfWheels;

	public uint numberOfBlocks;

	public List<string> unnamedCubeTypeIDs;

	public List<uint> numberOfWeaponsArray;
}
