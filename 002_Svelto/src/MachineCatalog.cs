/*
 * Keeps a static registry of MachineDefinition entries, held both in registration order and in a
 * dictionary keyed by an upper-cased string. Lookups by key return slot index, rank, slot count,
 * name, weapon data, robot class or a new MachineModel. Any failed lookup falls back to a fixed
 * default instead of throwing. The "current" methods use the user id from ConnectionManager as the
 * key. A separate timestamp measures the seconds since RestartTimer.
 */
using System;
using System.Collections.Generic;

sealed class MachineCatalog
{
    public static string LastSelected;
    public static string DefaultName = string.Empty;
    static DateTime LastUpdateTime;
    public static int DefaultIndex = -1;

    static readonly List<MachineDefinition> cubeModels = new List<MachineDefinition>();
    static readonly Dictionary<string, MachineDefinition> cubeModelsDictionary = new Dictionary<string, MachineDefinition>();
    
    public static void Register(MachineDefinition cubeModel)
    {
        cubeModels.Add(cubeModel);
        // Every lookup also upper-cases its argument, which makes keys case-insensitive.
        // Dictionary.Add throws if the id is already present.
        cubeModelsDictionary.Add(cubeModel.GetId().ToUpper(), cubeModel);
    }
    
    public static void RegisterIfAbsent(MachineDefinition cubeModel, string category)
    {
        // This keys by the given category rather than by the definition's id. If the key already
        // exists, both collections stay unchanged.
        if (cubeModelsDictionary.ContainsKey(category.ToUpper()) == false)
        {
            cubeModels.Add(cubeModel);
            cubeModelsDictionary.Add(category.ToUpper(), cubeModel);
        }
    }

    public static void Clear()
    {
        cubeModels.Clear();
        cubeModelsDictionary.Clear();
    }
    
    public static int GetCount()
    {
        return cubeModels.Count;
    }

    public static List<MachineDefinition> GetAll()
    {
        // Returns the live list itself, so callers see later Register and Clear calls.
        return cubeModels;
    }

    public static int GetCurrentIndex()
    {
        string currentDLCCategory = ConnectionManager.GetInstance().GetUserId();
        
        try
        {
            // ToUpper is inside the try, so a null user id falls back to 0, just like an unknown
            // key.
            return cubeModelsDictionary[currentDLCCategory.ToUpper()].slotIndex;
        }
        catch
        {
            return 0;
        }
    }

    public static MachineModel CreateModel(string category)
    {
        try
        {
            // Returns null for an unknown or null category.
            return new MachineModel(cubeModelsDictionary[category.ToUpper()].payload);
        }
        catch
        {
            return null;
        }
    }

    public static string GetDisplayName(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].name;
        }
        catch
        {
            return string.Empty;
        }
    }

    public static int GetIndex(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].slotIndex;
        }
        catch
        {
            return -1;
        }
    }
    
    /// <summary>
    /// Collects each distinct slotIndex once, regardless of how many entries share it.
    /// </summary>
    public static HashSet<int> GetUniqueIds()
    {
        var dlcNos = new HashSet<int>();
        
        foreach (var cube in cubeModels)
        {
            if (dlcNos.Contains(cube.slotIndex) == false)
            {
                dlcNos.Add(cube.slotIndex);
            }
        }
        
        return dlcNos;
    }
    
    public static uint GetLowestOrder()
    {
        // With an empty catalog the loop never runs and uint.MaxValue is returned.
        uint minDLCNo = uint.MaxValue;
        
        foreach (var cube in cubeModels)
        {
            if (cube.rank < minDLCNo)
            {
                minDLCNo = cube.rank;
            }
        }
        
        return minDLCNo;
    }
    
    public static uint GetCurrentOrder()
    {
        string currentDLCCategory = ConnectionManager.GetInstance().GetUserId();
        
        try
        {
            return cubeModelsDictionary[currentDLCCategory.ToUpper()].rank;
        }
        catch
        {
            return 0;
        }
    }

    public static int GetCurrentPrice()
    {
        string currentDLCCategory = ConnectionManager.GetInstance().GetUserId();
        
        try
        {
            // The price is read from the entry's slotCount.
            return cubeModelsDictionary[currentDLCCategory.ToUpper()].slotCount;
        }
        catch
        {
            return 0;
        }
    }

    public static int GetPrice(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].slotCount;
        }
        catch
        {
            return 0;
        }
    }

    public static int GetMaxEntries()
    {
        return 255;
    }

    public static WeaponCategory GetWeaponCategory(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].weaponCategory;
        }
        catch
        {
            return WeaponCategory.NotAWeapon;
        }
    }

    public static uint GetWeight(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].weaponLevel;
        }
        catch
        {
            return 0;
        }
    }
    
    public static RobotClass GetRobotClass(string category)
    {
        try
        {
            return cubeModelsDictionary[category.ToUpper()].robotClass;
        }
        catch
        {
            return RobotClass.unknown;
        }
    }

    public static void RestartTimer()
    {
        IndicateLastUpdateTime();
    }

    static void IndicateLastUpdateTime()
    {
        LastUpdateTime = DateTime.Now;
    }

    /// <summary>
    /// If RestartTimer has never been called, LastUpdateTime holds DateTime's default value and the
    /// result is very large.
    /// </summary>
    public static float GetElapsedSeconds()
    {
        return (float) (DateTime.Now - LastUpdateTime).TotalSeconds;
    }
}
