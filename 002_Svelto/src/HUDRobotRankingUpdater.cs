/*
 * Fills the ranking slider to show how far the robot has come across all tiers. Tier bounds arrive
 * as two parallel lists from ITierData, the tier from IRobotTier, and the ranking value and final
 * rank from IRobotRanking, in any order. Each arrival stores its part and recomputes; fields still
 * at MaxValue mark data not yet received. UpdateTierGap turns the tier into the bounds of its
 * band, then UpdateSlider places the current value inside that band.
 */
using UnityEngine;
using System.Collections.Generic;
using Svelto.IoC;

public sealed class HUDRobotRankingUpdater : MonoBehaviour
{
    public UISlider currentRRSlider = null;
    private List<float> listValues = null;
    private List<uint> listPlayerIDs = null;
    private uint currentTier = uint.MaxValue;
    /// <summary>
    /// Chooses ranking value (true) or final rank (false) as the measure. A change takes effect at
    /// the next tier or ranking update, because its handler does not redraw.
    /// </summary>
    private bool integerTier = true;
    private uint tierCount = 1;
    private float currentRR = float.MaxValue;
    private uint currentFinalRank = uint.MaxValue;
    private float lowerBounds;
    private uint lowerBoundsFinalRank;
    private float upperBounds = float.MaxValue;
    private uint upperBoundsFinalRank = uint.MaxValue;

    private IRobotRanking _robotRanking;
    private ITierData _tierData;
    private IRobotTier _robotTier;

    [Inject]
    public IRobotRanking robotRanking {private get {return _robotRanking;} set {_robotRanking = value;}}
    [Inject]
    public ITierData tierData {private get {return _tierData;} set {_tierData = value;}}
    [Inject]
    public IRobotTier robotTier {private get {return _robotTier;} set {_robotTier = value;}}

    void Start ()
    {
        robotRanking.AddCurrentRankingChangedListener(OnCurrentRankingChanged);
        tierData.OnTierDataLoaded(OnTierDataLoaded);
        robotTier.OnRobotTierChanged(OnRobotTierChanged);
        robotTier.OnRobotTierLimiterChanged(OnRobotTierLimiterChanged);
    }

    void OnDestroy()
    {
        if(robotRanking != null)
        {
            robotRanking.RemoveCurrentRankingChangedListener(OnCurrentRankingChanged);
        }

        if(robotTier != null)
        {
            robotTier.UnregisterOnRobotTierChanged(OnRobotTierChanged);
        }

        if(robotTier != null)
        {
            robotTier.UnregisterOnRobotTierLimiterChanged(OnRobotTierLimiterChanged);
        }
    }

    void OnTierDataLoaded(List<float> values, List<uint> playerIDS)
    {
        listValues = values;
        // Index i of both lists gives the upper bound of tier i+1, so the id list needs at least
        // as many entries as the value list.
        listPlayerIDs = playerIDS;
        UpdateTierGap();
    }

    void OnRobotTierChanged(uint newTier)
    {
        currentTier = newTier;
        UpdateTierGap();
    }

    void OnRobotTierLimiterChanged(bool integer)
    {
        integerTier = integer;
    }

    void OnCurrentRankingChanged(float rr, uint finalRank)
    {
        currentRR = rr;
        currentFinalRank = finalRank;
        UpdateSlider();
    }

    void UpdateTierGap()
    {
        // Waits until both the lists and a tier have arrived, and skips a tier number beyond the
        // end of the list.
        if(listValues == null || currentTier == uint.MaxValue || listValues.Count < currentTier)
        {
            return;
        }

        tierCount = (uint)listValues.Count;
        lowerBounds = 0.0f;
        lowerBoundsFinalRank = 0;
        upperBounds = listValues[(int)currentTier - 1];
        upperBoundsFinalRank = listPlayerIDs[(int)currentTier - 1];

        // Tier 1 has no band below it, so its lower bounds stay at zero.
        if(currentTier > 1)
        {
            lowerBounds = listValues[(int)currentTier - 2];
        }

        if(currentTier > 1)
        {
            lowerBoundsFinalRank = listPlayerIDs[(int)currentTier - 2];
        }

        // Redraws with the stored ranking, so a new tier or new lists update the slider without
        // waiting for a ranking event.
        OnCurrentRankingChanged(currentRR, currentFinalRank);
    }

    void UpdateSlider()
    {
        if (integerTier)
        {
            if (currentRR != float.MaxValue)
            {
                float uirsWidth = 1.0f / tierCount;
                float raisedUp = uirsWidth * (currentTier - 1f); // cumulative tier bars below the current one
                // Example: values 10, 20, 30, 40, tier 2 and ranking 15 give a band of 10 to 20
                // and a width of 0.25. raisedUp is 0.25 and the partial is 0.25 / 10 * 5 = 0.125,
                // so the slider sits at 0.375.
                float partialToUpValues = uirsWidth / (upperBounds - lowerBounds) * (currentRR - lowerBounds); // rest of current tier bar
                float progress = raisedUp + partialToUpValues;
                currentRRSlider.value = progress;
            }
        }
        else if(currentFinalRank != uint.MaxValue)
        {
            float uirsWidth = 1.0f / tierCount;
            float raisedUp = uirsWidth * (currentTier - 1f); // cumulative tier bars below the current one
            float partialToUpFinalRank = uirsWidth / (upperBoundsFinalRank - lowerBoundsFinalRank) * (currentFinalRank - lowerBoundsFinalRank); // rest of current tier bar
            float progress = raisedUp + partialToUpFinalRank;
            currentRRSlider.value = progress;
        }
    }
}
