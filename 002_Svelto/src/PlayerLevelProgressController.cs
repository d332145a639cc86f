/*
 * Combines the player level, the level thresholds and total RP into a 0..1 progress value toward
 * the next level. The three sources load in any order. Each callback stores its value and calls
 * TryInitialise, which proceeds only once all three are present. Later RP uploads raise the total,
 * may advance several levels, and re-send progress to change listeners.
 */
using System;
using System.Collections.Generic;
using Mothership;
using UnityEngine;

/// <summary>
/// Keeps track of a player's XP and Level.
/// </summary>
internal sealed class PlayerLevelProgressController : ControllerBase, IPlayerLevelAdvancementController
{
    /// <summary>
    /// Empty starting delegates let these be invoked without null checks.
    /// </summary>
    private System.Action<float> progressLoaded = delegate(float progressValue)
    {
    };

    private System.Action<float> progressChanged = delegate(float progressValue)
    {
    };

    /// <summary>
    /// uint.MaxValue here and in totalRP, and float.MaxValue in progress, mean not yet loaded.
    /// </summary>
    private uint playerLevel = uint.MaxValue;

    private List<LevelUpData> levelData;

    private uint totalRP = uint.MaxValue;

    private float progress = float.MaxValue;

    private BatchedCubeUploader rpEarnedSource;

    private IPlayerLevelData levelDataSource;

    private IPlayerLevel playerLevelSource;

    private ITotalRPEarned totalRPSource;

    [Svelto.IoC.Inject]
    public BatchedCubeUploader RPEarnedSource
    {
        private get
        {
            return rpEarnedSource;
        }

        set
        {
            rpEarnedSource = value;
        }
    }

    [Svelto.IoC.Inject]
    public IPlayerLevelData LevelDataSource
    {
        private get
        {
            return levelDataSource;
        }

        set
        {
            levelDataSource = value;
        }
    }

    [Svelto.IoC.Inject]
    public IPlayerLevel PlayerLevelSource
    {
        private get
        {
            return playerLevelSource;
        }

        set
        {
            playerLevelSource = value;
        }
    }

    [Svelto.IoC.Inject]
    public ITotalRPEarned TotalRPSource
    {
        private get
        {
            return totalRPSource;
        }

        set
        {
            totalRPSource = value;
        }
    }

    public void OnDependenciesInjected()
    {
        if (RPEarnedSource != null)
        {
            RPEarnedSource.AddUploadedListener(delegate(uint earned)
            {
                totalRP += earned;
                TotalRPSource.ChangeTotalRPEarned((int)earned);
                CheckLevelUp();
                progressChanged(UpdateProgress());
            }
            );
        }

        // Every level change that reaches here re-runs TryInitialise, so loaded and changed
        // listeners fire again once all the data is present.
        PlayerLevelSource.OnPlayerLevelChanged(delegate(uint level)
        {
            playerLevel = level;
            TryInitialise();
        }
        );
        LevelDataSource.OnLevelDataLoaded(new System.Action<List<LevelUpData>>(OnLevelDataLoaded));
        TotalRPSource.OnTotalRPEarnedLoaded(new System.Action<uint>(OnTotalRPLoaded));
    }

    public void OnPlayerLevelProgressLoaded(System.Action<float> listener)
    {
        // Late subscribers are called at once and not stored. Early ones are queued until
        // Initialise fires them.
        if (progress != float.MaxValue)
        {
            listener(progress);
        }
        else
        {
            progressLoaded = (System.Action<float>)Delegate.Combine(progressLoaded, listener);
        }
    }

    public void OnPlayerLevelProgressChanged(System.Action<float> listener)
    {
        progressChanged = (System.Action<float>)Delegate.Combine(progressChanged, listener);
    }

    public void RemovePlayerLevelProgressLoaded(System.Action<float> listener)
    {
        progressLoaded = (System.Action<float>)Delegate.Remove(progressLoaded, listener);
    }

    public void RemovePlayerLevelProgressChanged(System.Action<float> listener)
    {
        progressChanged = (System.Action<float>)Delegate.Remove(progressChanged, listener);
    }

    private void OnLevelDataLoaded(List<LevelUpData> data)
    {
        levelData = data;
        TryInitialise();
    }

    private void OnTotalRPLoaded(uint total)
    {
        totalRP = total;
        TryInitialise();
    }

    private void TryInitialise()
    {
        if (playerLevel != uint.MaxValue && levelData != null && totalRP != uint.MaxValue)
        {
            Initialise();
        }
    }

    private void Initialise()
    {
        // Pushes the loaded level back to the level source before progress is computed from it.
        ApplyPlayerLevel();
        UpdateProgress();
        progressLoaded(progress);
        progressChanged(progress);
    }

    private void ApplyPlayerLevel()
    {
        PlayerLevelSource.SetPlayerLevel(playerLevel);
    }

    private void CheckLevelUp()
    {
        // Loops so that one large upload can cross several thresholds; entry n holds the total RP
        // needed to leave level n. For example, with thresholds 100, 250 and 450, a player at
        // level 0 with 300 RP reaches level 2.
        while (playerLevel < levelData.Count && totalRP >= levelData[(int)playerLevel].pointsRequiredToGetNextLevel)
        {
            playerLevel += 1u;
            PlayerLevelSource.SetPlayerLevelAfterLoad(playerLevel);
            Analytics.TrackNumberValue((int)playerLevel);
        }
    }

    private float UpdateProgress()
    {
        // Progress is measured between the threshold that ended the previous level (0 at level 0)
        // and the one that ends this level.
        uint nextLevelPoints = levelData[(int)playerLevel].pointsRequiredToGetNextLevel;
        uint currentLevelPoints = 0u;
        if (playerLevel > 0u)
        {
            currentLevelPoints = levelData[(int)playerLevel - 1].pointsRequiredToGetNextLevel;
        }

        if (nextLevelPoints > currentLevelPoints)
        {
            // For example, thresholds 100, 250 and 450 at level 2 with 350 RP give (350 - 250) /
            // (450 - 250) = 0.5.
            progress = Mathf.Clamp01((totalRP - currentLevelPoints) / (float)(nextLevelPoints - currentLevelPoints));
        }
        else
        {
            // A non-increasing pair of thresholds counts as full progress rather than dividing by
            // zero or a negative span.
            progress = 1f;
        }

        return progress;
    }
}
