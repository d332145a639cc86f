/*
 * Watches which teams still have active members and sends the won, lost and quit commands at most
 * once per Reset. It starts suspended, and the GameStartCountdown finish listener clears that.
 * Each Tick first waits for two or more active teams, or for 12 seconds after MarkResetRequested.
 * It then waits for fewer than two active teams. A TeamBaseController completion leads to the same
 * outcome. Both paths share _commandsSent and end by suspending ticking.
 */
using System.Collections.Generic;
using UnityEngine;

sealed class AutoCollectTrigger : ControllerBase, Framework.Tick.ITickable
{
    [Svelto.IoC.Inject] public CommandFactory Locator { private get; set; }

    [Svelto.IoC.Inject] public ChunkRepository CubeSource { private get; set; }

    [Svelto.IoC.Inject] public GameStartCountdown Scene { private get; set; }

    [Svelto.IoC.Inject] public TeamBaseController Rounds { private get; set; }

    public void OnDependenciesInjected()
    {
        // The commands are created once and reused; _SendWon and _SendLost chain fresh data into
        // the same instances on every send.
        _quitCommand = Locator.Create<QuitAfterDelayServerCommand>();
        _gameWonCommand = Locator.Create<GameWonCommand>();
        _gameLostCommand = Locator.Create<GameLostCommand>();

        Rounds.AddCompletedListener(OnTeamCompleted);
        // Because the trigger starts suspended, Tick does nothing until the start countdown
        // finishes.
        Scene.AddFinishedListener(() =>
        {
            _suspended = false;
        });
    }

    public void Suspend()
    {
        _suspended = true;
    }

    public void Reset()
    {
        // Returns to the first phase and resumes ticking. _resetRequested stays set, so the
        // timeout timer restarts on the next Tick.
        _waitingForResult = false;
        _timerStart = -1f;
        _commandsSent = false;
        _suspended = false;
    }

    public void MarkResetRequested()
    {
        _resetRequested = true;
    }

    public void Tick(float deltaSec)
    {
        if (_suspended)
        {
            return;
        }

        var activeIds = CubeSource.GetActiveIds();

        if (!_waitingForResult)
        {
            // A _timerStart below zero means not started, so the timer is set only once per Reset.
            if (_resetRequested && _timerStart < 0f)
            {
                Print.Log("Score submission will start monitoring connection success.");
                _StartTimer();
            }

            // The first phase ends when two or more teams are active, or 12 seconds after the
            // timer started even if fewer teams ever appeared.
            if (_HasSeveralTeams(activeIds) || _TimedOut())
            {
                Print.Log("Conditions met, starting submission.");

                _waitingForResult = true;
            }
        }
        else if (_HasOneTeamLeft(activeIds))
        {
            // Second phase: fewer than two teams remain active, which includes none.
            Print.Log("Score submitted failed/successfully.");

            if (!_commandsSent)
            {
                ICollection<int> allIds = CubeSource.GetAllIds();

                // If ids are known and a team is still active, the team of the first active id
                // wins. Otherwise only the quit command runs.
                if (allIds.Count > 0 && _CountTeams(activeIds) > 0)
                {
                    Print.Log(StringDecoder.GetString(-62456723));

                    int team = CubeSource.GetTeamOf(activeIds[0]);
                    _SendWon(team);
                    _SendLost(team);
                    _quitCommand.Execute();
                }
                else
                {
                    Print.Log(StringDecoder.GetString(-62456597));

                    _quitCommand.Execute();
                }

                _commandsSent = true;
            }

            // Suspends even when the commands were already sent, so Tick stays idle until Reset.
            _suspended = true;
        }
    }

    void OnTeamCompleted(int team)
    {
        Print.Log(StringDecoder.GetString(-62456820));

        // Shares _commandsSent with Tick, so whichever path runs first sends the results and the
        // other only suspends.
        if (!_commandsSent)
        {
            _SendWon(team);
            _SendLost(team);
            _quitCommand.Execute();
            _commandsSent = true;
        }

        _suspended = true;
    }

    void _SendWon(int team)
    {
        Print.Log(StringDecoder.GetString(-62456723));

        var winners = CubeSource.GetTeamMembers(team);
        _gameWonCommand.Chain(winners);
        _gameWonCommand.Execute();
    }

    void _SendLost(int team)
    {
        Print.Log(StringDecoder.GetString(-62456659));

        // Losers are all known ids minus the winning team's members; for example, ids {1,2,3,4}
        // with members {2,4} leave {1,3}. List.Remove drops only the first match of each member.
        var losers = new List<int>(CubeSource.GetAllIds());
        var winners = CubeSource.GetTeamMembers(team);

        for (int i = 0; i < winners.Count; i++)
        {
            losers.Remove(winners[i]);
        }

        _gameLostCommand.Chain(losers);
        _gameLostCommand.Execute();
    }

    void _StartTimer()
    {
        _timerStart = Time.time;
    }

    bool _HasSeveralTeams(ICollection<int> ids)
    {
        return _CountTeams(ids) > 1;
    }

    bool _TimedOut()
    {
        // If the timer started at Time.time 100, this turns true once Time.time passes 112.
        return _timerStart >= 0f && Time.time > _timerStart + timeoutSeconds;
    }

    bool _HasOneTeamLeft(ICollection<int> ids)
    {
        // This is a count below 2, so zero active teams also counts as one team left.
        return _CountTeams(ids) < 2;
    }

    int _CountTeams(ICollection<int> ids)
    {
        // Counts distinct teams; ids whose teams are 0, 0 and 1 give 2.
        var teams = new HashSet<int>();

        foreach (int id in ids)
        {
            int team = CubeSource.GetTeamOf(id);

            if (!teams.Contains(team))
            {
                teams.Add(team);
            }
        }

        return teams.Count;
    }

    ICommand _quitCommand;
    GameWonCommand _gameWonCommand;
    GameLostCommand _gameLostCommand;

    bool _waitingForResult;
    bool _resetRequested;
    bool _commandsSent;

    float _timerStart = -1f;
    bool _suspended = true;

    const float timeoutSeconds = 12f;
}
