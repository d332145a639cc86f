/*
 * The settings of an AI robot type: its safe top speed, turning speed, size and how it shoots.
 */
internal sealed class AIBot
{
    public float MaxSafeSpeed;
    public float MaxTurningSpeed;
    public bool LargeMachine;
    public AIShootingInfo ShootingInfo;
}
