/// <summary>
/// Works out a tier from a ranking and a second value measured against two threshold lists, and a
/// flag saying which of the two values leads. Ranking updates can arrive before the thresholds; the
/// values are stored and the tier is recomputed when the thresholds load. Listeners are notified
/// only on change, and each new listener is called at once with the current value (for the tier,
/// only once it is loaded).
/// </summary>
internal sealed class RobotTierTracker : ControllerBase, IRobotTier
{
	public RobotTierTracker()
	{
		this.onTierChanged = delegate(uint tier)
		{
		};
		this.onTierLimiterChanged = delegate(bool limited)
		{
		};
		// uint.MaxValue marks a tier that has not been computed yet.
		this.tier = uint.MaxValue;
		this.tierLimiter = true;
	}

	public bool CurrentTierLoaded()
	{
		return this.tier != uint.MaxValue;
	}

	public void OnDependenciesInjected()
	{
		this.TierData.OnTierDataLoaded(new System.Action<System.Collections.Generic.List<float>, System.Collections.Generic.List<uint>>(this.HandleTierDataLoaded));
		this.RobotRanking.AddCurrentRankingChangedListener(new System.Action<float, uint>(this.HandleRankingChanged));
	}

	public void OnRobotTierChanged(System.Action<uint> listener)
	{
		this.onTierChanged += listener;
		if (this.tier != uint.MaxValue)
		{
			listener(this.tier);
		}
	}

	public void UnregisterOnRobotTierChanged(System.Action<uint> listener)
	{
		this.onTierChanged -= listener;
	}

	public void OnRobotTierLimiterChanged(System.Action<bool> listener)
	{
		this.onTierLimiterChanged += listener;
		listener(this.tierLimiter);
	}

	public void UnregisterOnRobotTierLimiterChanged(System.Action<bool> listener)
	{
		this.onTierLimiterChanged -= listener;
	}

	private void HandleTierDataLoaded(System.Collections.Generic.List<float> rankings, System.Collections.Generic.List<uint> secondaries)
	{
		this.rankingThresholds = rankings;
		this.secondaryThresholds = secondaries;
		this.HandleRankingChanged(this.currentRanking, this.currentSecondary);
	}

	private void HandleRankingChanged(float ranking, uint secondary)
	{
		this.currentRanking = ranking;
		this.currentSecondary = secondary;
		if (this.rankingThresholds != null && this.secondaryThresholds != null)
		{
			// The tier is one more than the first index where both thresholds are at least the
			// current values. Example: with [10,20] and [5,8], ranking 15 and secondary 3, index 0
			// fails and index 1 holds, so the tier is 2. Passing every threshold gives count plus
			// one, and an empty list gives 0; in both cases the flag is left unchanged.
			uint newTier = 0u;
			int count = this.rankingThresholds.Count;
			int i = 0;
			while (i < count)
			{
				newTier += 1u;
				if (this.rankingThresholds[i] < ranking || this.secondaryThresholds[i] < secondary)
				{
					i++;
				}
				else
				{
					this.SetTier(newTier);
					this.UpdateTierLimiter(newTier);
					return;
				}
			}
			this.SetTier(newTier);
		}
	}

	private void SetTier(uint newTier)
	{
		if (newTier != this.tier)
		{
			this.tier = newTier;
			this.onTierChanged(this.tier);
		}
	}

	private void UpdateTierLimiter(uint newTier)
	{
		bool limiter = true;
		int tierIndex = (int)newTier - 1;
		if (tierIndex >= this.rankingThresholds.Count)
		{
			return;
		}
		// The previous tier's thresholds are compared; for tier 1, both indexes are 0.
		int previousIndex = UnityEngine.Mathf.Max(tierIndex - 1, 0);
		// A ranking above and a secondary below the previous thresholds sets the flag; the reverse
		// clears it.
		if (this.currentRanking > this.rankingThresholds[previousIndex] && this.currentSecondary < this.secondaryThresholds[previousIndex])
		{
			limiter = true;
		}
		else if (this.currentSecondary > this.secondaryThresholds[previousIndex] && this.currentRanking < this.rankingThresholds[previousIndex])
		{
			limiter = false;
		}
		else
		{
			int nextIndex = tierIndex + 1;
			if (nextIndex >= this.rankingThresholds.Count)
			{
				// For the last tier, whichever value exceeds its threshold by more decides.
				limiter = (this.currentRanking - this.rankingThresholds[tierIndex] > ((float)this.currentSecondary - this.secondaryThresholds[tierIndex]));
			}
			else
			{
				// Otherwise each value's progress between the previous and current thresholds is
				// compared; when those thresholds are equal, progress is a fraction of the first
				// threshold. For example, tier 1 with thresholds 10 and 5, ranking 6 and secondary
				// 2 gives 0.6 against 0.4, so the flag is true.
				float rankingProgress = 0f;
				if (this.rankingThresholds[previousIndex] != this.rankingThresholds[tierIndex])
				{
					rankingProgress = (this.currentRanking - this.rankingThresholds[previousIndex]) / (this.rankingThresholds[tierIndex] - this.rankingThresholds[previousIndex]);
				}
				else if (this.rankingThresholds[0] > 0f)
				{
					rankingProgress = this.currentRanking / this.rankingThresholds[0];
				}
				float secondaryProgress = 0f;
				if (this.secondaryThresholds[previousIndex] != this.secondaryThresholds[tierIndex])
				{
					secondaryProgress = ((float)this.currentSecondary - this.secondaryThresholds[previousIndex]) / (float)(this.secondaryThresholds[tierIndex] - this.secondaryThresholds[previousIndex]);
				}
				else if (this.secondaryThresholds[0] > 0u)
				{
					secondaryProgress = (float)this.currentSecondary / this.secondaryThresholds[0];
				}
				limiter = (rankingProgress > secondaryProgress);
			}
		}
		if (this.tierLimiter != limiter)
		{
			this.tierLimiter = limiter;
			this.onTierLimiterChanged(this.tierLimiter);
		}
	}

	private System.Action<uint> onTierChanged;
	private System.Action<bool> onTierLimiterChanged;
	private uint tier;
	private bool tierLimiter;
	private System.Collections.Generic.List<float> rankingThresholds;
	private System.Collections.Generic.List<uint> secondaryThresholds;
	private float currentRanking;
	private uint currentSecondary;

	[Svelto.IoC.Inject]
	public ITierData TierData { private get; set; }

	[Svelto.IoC.Inject]
	public IRobotRanking RobotRanking { private get; set; }

	public uint currentTier
	{
		get
		{
			return this.tier;
		}
	}
}
