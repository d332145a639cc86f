/*
 * Reports the online battle's assists, as the victim's client reports the other bonuses earned
 * on its robot (CubeUsageReporter, DamagedCubesTracker): the players whose hits cost the player's
 * robot cubes are kept, and when the robot is destroyed those other than its killer are sent for
 * the assist bonus (PlayerSettingsRequest → AssistBonusRequest).
 */
using System.Collections.Generic;
using Svelto.Context;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.ServiceLayer;

internal sealed class BattleStatsReporter : ControllerBase, IWaitForFrameworkDestruction
{
    private List<string> _attackers = new List<string>();

    [Inject] internal MachineEventDispatcher MachineEvents { private get; set; }
    [Inject] internal ChunkRepository Players { private get; set; }
    [Inject] internal IServiceRequestFactory ServiceRequests { private get; set; }

    public void OnDependenciesInjected()
    {
        MachineEvents.AddEntitiesAddedListener(OnLocalCubesLost);
        MachineEvents.AddMachineMovedListener(OnMachineDestroyed);
    }

    public void OnFrameworkDestroyed()
    {
        MachineEvents.RemoveEntitiesAddedListener(OnLocalCubesLost);
        MachineEvents.RemoveMachineMovedListener(OnMachineDestroyed);
    }

    private void OnLocalCubesLost(int shooterId, FasterList<Cube> cubes, bool destroyed)
    {
        string shooter = Players.GetPlayerName(shooterId);
        if (!_attackers.Contains(shooter))
            _attackers.Add(shooter);
    }

    private void OnMachineDestroyed(int machineId, int killerId)
    {
        if (!Players.IsLocalPlayer(machineId))
            return;
        List<string> assists = new List<string>(_attackers);
        assists.Remove(Players.GetPlayerName(killerId));
        _attackers.Clear();
        if (assists.Count > 0)
        {
            ServiceRequests.Create<PlayerSettingsRequest, List<string>>(assists).SetAnswer(new ServiceAnswer(delegate (ServiceBehaviour behaviour)
            {
                ErrorWindow.ShowStandardErrorWindow(behaviour);
            })).Execute();
        }
    }
}
