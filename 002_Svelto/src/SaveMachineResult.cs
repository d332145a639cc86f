/*
 * The save service's result code: Success (-1, also what a reply without a code counts as) or why
 * the server refused the robot.
 */
internal enum SaveMachineResult
{
    Success = -1,
    InsufficientCubes,
    InsufficientCpu,
    TooManyWeaponTypes,
    InvalidCubePosition
}
