/*
 * Lays out lobby player entries coloured by online presence, using the injected ChunkRepository.
 * The local player goes into myTeam using the "me" colours. Every other player first gets a Robot
 * from CpuPlayerHighlighter by robot name, then goes into myTeam with team colours or into
 * enemyTeam with enemy colours. The present or absent variant depends on IsPlayerOnline(name).
 */
using UnityEngine;
using Fabric;
using Svelto.IoC;

public sealed class LobbyPlayerListViewSimulation : LobbyPlayerListView
{
	private ChunkRepository _onlinePlayerService;

	[Inject]
	internal ChunkRepository PresenceService 
	{ 
		private get{
			return _onlinePlayerService;
		}
		set
		{
			_onlinePlayerService = value;
		}
	}

	protected override void AddPlayer(uint level, string name, string robotName, uint tier, bool isMe, bool isMyTeam, int platoonId)
	{
		if (isMe)
		{
			myTeam.AddPlayer(level, name, robotName, tier, platoonId);

			// With no injected service, the local player is shown in the absent colour.
			if (PresenceService != null && PresenceService.IsPlayerOnline(name))
			{
				myTeam.SetPlayerColour(name, mePresentColour);
			}
			else
			{
				myTeam.SetPlayerColour(name, meAbsentColour);
			}

			// The return keeps the local player from being added a second time by the team
			// branches below.
			return;
		}

		Robot robot = CpuPlayerHighlighter.GetCpuRobotFromName(robotName);
		if (isMyTeam)
		{
			myTeam.AddPlayer(level, name, robot, tier, platoonId);
			if (PresenceService.IsPlayerOnline(name))
			{
				myTeam.SetPlayerColour(name, teamPresentColour);
			}
			else
			{
				myTeam.SetPlayerColour(name, teamAbsentColour);
			}
		}
		else
		{
			enemyTeam.AddPlayer(level, name, robot, tier, platoonId);
			if (PresenceService.IsPlayerOnline(name))
			{
				enemyTeam.SetPlayerColour(name, enemyPresentColour);
			}
			else
			{
				enemyTeam.SetPlayerColour(name, enemyAbsentColour);
			}
		}

	}
}
