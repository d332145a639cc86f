/*
 * Process-wide static storage for loaded game data shared by several classes. Most tables start
 * null and must be filled before anything reads them, while slotsById and blobsById start as empty
 * dictionaries. Nothing here guards concurrent access.
 */
using System.Collections.Generic;

internal static class GameDataCache {
	internal static uint[] pendingIds = null;
	internal static Dictionary<uint, GarageSlotData> slotsById = new Dictionary<uint, GarageSlotData>();
	internal static Dictionary<uint, byte[]> blobsById = new Dictionary<uint, byte[]>();
	internal static byte[] blob = null;
	/// <summary>
	/// BuyPremiumRequest overwrites element 1 of this array in place, so it must already hold at
	/// least two entries by then.
	/// </summary>
	internal static uint[] statIds = null;
	internal static Dictionary<CubeTypeID, Balance> balancesByCubeType = null;
	internal static float sellScale = 0f;
	internal static Dictionary<CubeTypeID, CubeData> aiByCubeType = null;
	internal static Dictionary<CubeTypeID, CubeAssetData> cubeInfoByType = null;
	internal static uint[] levelIds = null;
	internal static float[] levelFactors = null;
	internal static Dictionary<uint, uint> remapTable = null;
	internal static List<uint> uniqueIds = null;
	internal static Dictionary<uint, uint> idLookup = null;
	internal static uint invalidId = uint.MaxValue;
	internal static List<LevelUpData> levelUps = null;
	internal static GalaxyCashEntryPointTable cashEntryPoints = null;
	internal static List<float> multipliers = null;
	internal static List<uint> queuedIds = null;
	internal static SearchLimits serverTime = null;
	internal static Dictionary<uint, uint> pairedIds = null;
	internal static string cachedString = null;
	internal static ConnectionOptions configCache = null;
}
