/*
 * Tracks two values: the player's CPU power, which is the current level's cpuPower plus a bonus
 * from ICpuBonusService, and the summed price of the cubes in the injected ChunkStorage. Nothing
 * subscribes to levels or blocks until cube types load. After that, level changes and level data
 * both go through RemovePowerFromHeads. It reports power only once both a level and the level list
 * are known.
 */
using System;
using System.Collections.Generic;
using Svelto.IoC;

sealed class PlayerPowerTracker : ComponentBase, ControllerBase
{
    List<LevelUpData> _levels;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt _requiredValue = (uint)int.MaxValue;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt _toAdd = 0;
    bool _hasLevel;

    /// <summary>
    /// uint.MaxValue marks that no level has been reported yet.
    /// </summary>
    uint _currentLevel = uint.MaxValue;
    uint _addedPower = 0;

    Action<uint> playerCpuPower = delegate { };
    Action<uint> extraComputeValues = delegate { };

    [Inject]
    public IPlayerLevel PlayerLevel { private get; set; }
    
    [Inject]
    public IPlayerLevelData LevelData { private get; set; }

    [Inject]
    public ChunkStorage CubeStore { private get; set; }

    [Inject]
    public CubeTypeDatabase CubePower { private get; set; }
    
    [Inject]
    public ICpuBonusService LevelUps { private get; set; }

    public void OnDependenciesInjected()
    {
        LevelUps.AddValueChangedListener((p) =>
        {
            _toAdd = p;
            UpdateRequiredValue();
            playerCpuPower(_requiredValue + _toAdd);
        });

        CubePower.WhenLoaded(OnCubeTypesLoaded);
    }

    public void AddPowerObserver(Action<uint> action)
    {
        playerCpuPower += action;

        // An observer added late immediately gets the current total once a level is known.
        if (_hasLevel)
            action(_requiredValue + _toAdd);
    }

    public void AddCubePowerObserver(Action<uint> action)
    {
        extraComputeValues += action;
    }

    void OnLevelDataLoaded(List<LevelUpData> levels)
    {
        _levels = levels;
        RemovePowerFromHeads();
    }

    void CollectionStateChange(Byte3 position, Cell cell)
    {
        if (cell != null)
        {
            // Each added cell adds its cube type's price to the running total, and
            // PurgeStateChange subtracts the same price when a cell is removed.
            _addedPower += CubePower.GetPrice(cell.GetCube().GetData().cubeType);
            extraComputeValues.Invoke(_addedPower);
        }
    }

    void PurgeStateChange(Byte3 position, Cell cell)
    {
        if (cell != null)
        {
            _addedPower -= CubePower.GetPrice(cell.GetCube().GetData().cubeType);
            extraComputeValues.Invoke(_addedPower);
        }
    }

    void UpdateRequiredValue()
    {
        if (_hasLevel)
        {
            // Caps the bonus at the gap between the last level's cpuPower and the current level's.
            // For example, top 1000, current 800 and bonus 300 give prevMax 200 and a reported
            // total of 1000.
            var max = (uint)_levels[_levels.Count - 1].cpuPower;
            var prevMax = max - _requiredValue;

            _toAdd = System.Math.Min(prevMax, (uint)_toAdd);
        }
    }

    void RemovePowerFromHeads()
    {
        if (_currentLevel != uint.MaxValue && _levels != null)
        {
            _hasLevel = true;

            // The reported level is used directly as an index into _levels.
            _requiredValue = _levels[(int) _currentLevel].cpuPower;
            UpdateRequiredValue();

            playerCpuPower(_requiredValue + _toAdd);
            extraComputeValues(_addedPower);
        }
    }

    void OnCubeTypesLoaded()
    {
        // Subscribed only here, after cube types load, so GetPrice can price the cubes seen by the
        // block listeners.
        PlayerLevel.OnPlayerLevelChanged(OnPlayerLevelChanged);
        LevelData.OnLevelDataLoaded(OnLevelDataLoaded);
        CubeStore.AddBlockAddedListener(CollectionStateChange);
        CubeStore.AddBlockRemovedListener(PurgeStateChange);
    }

    void OnPlayerLevelChanged(uint level)
    {
        _currentLevel = level;
        RemovePowerFromHeads();
    }
}
