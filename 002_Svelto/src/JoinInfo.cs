/// <summary>
/// Ways to join a game; Num, at 5, equals the count of real kinds.
/// </summary>
internal enum JoinInfo {
    Mothership = 0,
    Simulation = 1,
    SimulationTeam = 2,
    Platoon = 3,
    Friend = 4,
    Num = 5,
}
