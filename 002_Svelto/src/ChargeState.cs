/*
 * Where a rail gun is in its charge: idle, charging, fully charged, or firing.
 */
internal enum ChargeState
{
    Idle,
    Charging,
    Charged,
    Firing
}
