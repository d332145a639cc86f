/*
 * Holds the outcome of a finished level. Every field has a public getter and a private setter, so
 * its values are fixed once one of the two constructors returns. The parameterless constructor
 * yields an all-zero result with an empty item map, and LevelRewardsScreen uses it as the fallback
 * when its request fails. The full constructor takes the values reported for a level in positional
 * order.
 */
using System.Collections.Generic;

internal sealed class LevelResultData
{
    ResultType resultType;
    uint xpGained;
    bool hasBonus;
    bool isComplete;
    uint coinsGained;
    uint gemsGained;
    uint crystalsGained;
    uint tokensGained;
    uint rpBalance;
    uint rankProgress;
    uint trophiesGained;
    uint unlockedCount;
    uint itemCount;
    uint rewardCount;
    uint penaltyPoints;
    uint bonusMultiplier;
    uint extraRewards;
    uint streakCount;
    Dictionary<uint, uint> itemGrants;

    /// <summary>
    /// No setter is called for resultType, xpGained or hasBonus, so they keep their default values.
    /// The item map is a new empty dictionary, so GetItemGrants returns a non-null map for a result
    /// built this way.
    /// </summary>
    public LevelResultData()
    {
        SetCoinsGained(0u);
        SetGemsGained(0u);
        SetCrystalsGained(0u);
        SetTokensGained(0u);
        SetRankProgress(0u);
        SetTrophiesGained(0u);
        SetUnlockedCount(0u);
        SetItemCount(0u);
        SetRewardCount(0u);
        SetBonusMultiplier(0u);
        SetRpBalance(0u);
        SetItemGrants(new Dictionary<uint, uint>());
        SetExtraRewards(0u);
        SetStreakCount(0u);
        SetPenaltyPoints(0u);
        SetIsComplete(false);
    }

    /// <summary>
    /// The arguments are positional, and many are adjacent uint counts, so swapping two of them
    /// still compiles. rankProgress, trophiesGained, unlockedCount, extraRewards and streakCount
    /// are not parameters and stay 0. itemGrants keeps the caller's reference, so a null argument
    /// stays null and later changes to that dictionary show through GetItemGrants.
    /// </summary>
    public LevelResultData(ResultType resultType, uint xpGained, bool hasBonus, uint coinsGained, uint gemsGained, uint tokensGained, uint itemCount, uint crystalsGained, uint bonusMultiplier, uint rewardCount, uint rpBalance, uint penaltyPoints, bool isComplete, Dictionary<uint, uint> itemGrants)
    {
        SetResultType(resultType);
        SetXpGained(xpGained);
        SetHasBonus(hasBonus);
        SetIsComplete(isComplete);
        SetCoinsGained(coinsGained);
        SetGemsGained(gemsGained);
        SetTokensGained(tokensGained);
        SetItemCount(itemCount);
        SetCrystalsGained(crystalsGained);
        SetBonusMultiplier(bonusMultiplier);
        SetRewardCount(rewardCount);
        SetRpBalance(rpBalance);
        SetItemGrants(itemGrants);
        SetPenaltyPoints(penaltyPoints);
    }

    public ResultType GetResultType() { return resultType; }
    void SetResultType(ResultType value) { resultType = value; }

    public uint GetXpGained() { return xpGained; }
    void SetXpGained(uint value) { xpGained = value; }

    public bool GetHasBonus() { return hasBonus; }
    void SetHasBonus(bool value) { hasBonus = value; }

    public bool GetIsComplete() { return isComplete; }
    void SetIsComplete(bool value) { isComplete = value; }

    public uint GetCoinsGained() { return coinsGained; }
    void SetCoinsGained(uint value) { coinsGained = value; }

    public uint GetGemsGained() { return gemsGained; }
    void SetGemsGained(uint value) { gemsGained = value; }

    public uint GetCrystalsGained() { return crystalsGained; }
    void SetCrystalsGained(uint value) { crystalsGained = value; }

    public uint GetTokensGained() { return tokensGained; }
    void SetTokensGained(uint value) { tokensGained = value; }

    public uint GetRpBalance() { return rpBalance; }
    void SetRpBalance(uint value) { rpBalance = value; }

    public uint GetRankProgress() { return rankProgress; }
    void SetRankProgress(uint value) { rankProgress = value; }

    public uint GetTrophiesGained() { return trophiesGained; }
    void SetTrophiesGained(uint value) { trophiesGained = value; }

    public uint GetUnlockedCount() { return unlockedCount; }
    void SetUnlockedCount(uint value) { unlockedCount = value; }

    public uint GetItemCount() { return itemCount; }
    void SetItemCount(uint value) { itemCount = value; }

    public uint GetRewardCount() { return rewardCount; }
    void SetRewardCount(uint value) { rewardCount = value; }

    public uint GetPenaltyPoints() { return penaltyPoints; }
    void SetPenaltyPoints(uint value) { penaltyPoints = value; }

    public uint GetBonusMultiplier() { return bonusMultiplier; }
    void SetBonusMultiplier(uint value) { bonusMultiplier = value; }

    public uint GetExtraRewards() { return extraRewards; }
    void SetExtraRewards(uint value) { extraRewards = value; }

    public uint GetStreakCount() { return streakCount; }
    void SetStreakCount(uint value) { streakCount = value; }

    public Dictionary<uint, uint> GetItemGrants() { return itemGrants; }
    void SetItemGrants(Dictionary<uint, uint> value) { itemGrants = value; }

    /// <summary>
    /// Returns xpGained alone; nothing else is added to the total.
    /// </summary>
    public uint GetXpTotal() { return GetXpGained(); }
}
