/*
 * Tracks which weapon categories a build contains, so that only one weapon category can be placed
 * at a time. Initialization caches each catalog cube type's category and zeroes a count per
 * category. It then subscribes to block added and removed events and counts the blocks already
 * present. Counts change only for Hardware cells, and every cube type looked up must be in the
 * cache.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Context;

internal sealed class WeaponCategoryTracker : IWaitForFrameworkInitialization
{
	private Dictionary<CubeTypeID, WeaponCategory> _cubeCategoryCache = new Dictionary<CubeTypeID, WeaponCategory>();
	private Dictionary<WeaponCategory, uint> _equippedWeaponCategoriCount = new Dictionary<WeaponCategory, uint>();
	private ChunkStorage _activeBlockState;
	private ICubeCatalog _cubeCatalog;
	[Inject]
	public ChunkStorage CubeService
	{
		private get
		{
			return this._activeBlockState;
		}
		set
		{
			this._activeBlockState = value;
		}
	}
	[Inject]
	internal ICubeCatalog CubeCatalog
	{
		private get
		{
			return this._cubeCatalog;
		}
		set
		{
			this._cubeCatalog = value;
		}
	}
	public void OnFrameworkInitialized()
	{
		foreach (WeaponCategory weaponCategory in Enum.GetValues(typeof(WeaponCategory)))
		{
			// Zeroing every category first means later increments and lookups always find their
			// key.
			this._equippedWeaponCategoriCount[weaponCategory] = 0u;
		}
		CubeTypeData cubeTypeData = null;
		using (List<CubeTypeID>.Enumerator enumerator = this.CubeCatalog.cubeKeys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CubeTypeID key = enumerator.Current;
				cubeTypeData = this.CubeCatalog.CubeTypeDataOf(key);
				this._cubeCategoryCache[key] = cubeTypeData.cubeData.weaponCategory;
			}
			// Subscribing and seeding happen only after the cache is filled, because OnBlockAdded
			// reads it.
			this._activeBlockState.AddBlockAddedListener(new Action<Byte3, Cell>(this.OnBlockAdded));
			this._activeBlockState.AddBlockRemovedListener(new Action<Byte3, Cell>(this.OnBlockRemoved));
			this.PopulateCategoryCount();
		}
	}
	public bool CanPlace(CubeTypeID cubeID)
	{
		// An id missing from the cache throws KeyNotFoundException. For example, with two
		// LaserCannon blocks counted, a RailGun returns false, another LaserCannon returns true,
		// and non-weapons always pass.
		WeaponCategory weaponCategory = this._cubeCategoryCache[cubeID];
		if (weaponCategory == WeaponCategory.NotAWeapon)
		{
			return true;
		}
		foreach (WeaponCategory weaponCategory2 in Enum.GetValues(typeof(WeaponCategory)))
		{
			if (weaponCategory2 != weaponCategory && weaponCategory2 != WeaponCategory.NotAWeapon)
			{
				if (this._equippedWeaponCategoriCount[weaponCategory2] > 0u)
				{
					return false;
				}
			}
		}
		return true;
	}
	public WeaponCategory GetActiveWeaponCategory()
	{
		// Categories are checked in priority order; before initialization fills the counts, the
		// ContainsKey guards make this return NotAWeapon.
		if (this._equippedWeaponCategoriCount.ContainsKey(WeaponCategory.LaserCannon) && this._equippedWeaponCategoriCount[WeaponCategory.LaserCannon] > 0u)
		{
			return WeaponCategory.LaserCannon;
		}
		if (this._equippedWeaponCategoriCount.ContainsKey(WeaponCategory.PlasmaCannon) && this._equippedWeaponCategoriCount[WeaponCategory.PlasmaCannon] > 0u)
		{
			return WeaponCategory.PlasmaCannon;
		}
		if (this._equippedWeaponCategoriCount.ContainsKey(WeaponCategory.RailGun) && this._equippedWeaponCategoriCount[WeaponCategory.RailGun] > 0u)
		{
			return WeaponCategory.RailGun;
		}
		return WeaponCategory.NotAWeapon;
	}
	private void OnBlockAdded(Byte3 blockCoord, Cell activeCubeTypeData)
	{
		// Hardware that is not a weapon is counted under NotAWeapon, which CanPlace and
		// GetActiveWeaponCategory ignore.
		if (activeCubeTypeData.GetCube().GetData().category == CubeCategory.Hardware)
		{
			WeaponCategory weaponCategory = this._cubeCategoryCache[activeCubeTypeData.GetCube().GetData().cubeType];
			this._equippedWeaponCategoriCount[weaponCategory]++;
		}
	}
	private void OnBlockRemoved(Byte3 blockCoord, Cell activeCubeTypeData)
	{
		if (activeCubeTypeData.GetCube().GetData().category == CubeCategory.Hardware)
		{
			WeaponCategory weaponCategory = this._cubeCategoryCache[activeCubeTypeData.GetCube().GetData().cubeType];
			this._equippedWeaponCategoriCount[weaponCategory]--;
		}
	}
	private void PopulateCategoryCount()
	{
		ICollection<Cell> collection = this._activeBlockState.GetAllBlocks();
		foreach (Cell current in collection)
		{
			// Cells without a game object are not counted.
			if (current.GetGameObject() != null)
			{
				this.OnBlockAdded(current.GetPosition(), current);
			}
		}
	}
}
