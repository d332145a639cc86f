/*
 * Routes per-team float stat events to one view. After injection it subscribes UpdateOwnStats for
 * the current machine's ID and UpdateOpponentStats for every other unique ID. Each handler
 * forwards its value with an own-or-opponent flag.
 */
using System.Collections.Generic;
using Svelto.IoC;

internal sealed class TeamStatsPresenter : ControllerBase
{
	private TeamBaseStatsView teamStats;

	[Inject]
	public KeyedEventHub TeamStatsEvents
	{
		private get;
		set;
	}

	public void OnDependenciesInjected()
	{
		int teamId = MachineCatalog.GetCurrentIndex();
		HashSet<int> allTeamIDs = MachineCatalog.GetUniqueIds();
		foreach (int item in allTeamIDs)
		{
			if (item == teamId)
			{
				TeamStatsEvents.AddFloatHandler(item, UpdateOwnStats);
			}
			else
			{
				TeamStatsEvents.AddFloatHandler(item, UpdateOpponentStats);
			}
		}
	}

	public void SetStatsView(TeamBaseStatsView statsView)
	{
		teamStats = statsView;
	}

	public void UpdateOwnStats(float value)
	{
		teamStats.UpdateStats(true, value);
	}

	public void UpdateOpponentStats(float value)
	{
		teamStats.UpdateStats(false, value);
	}
}
