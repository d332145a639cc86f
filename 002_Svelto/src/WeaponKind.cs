/*
 * The kind of weapon a robot carries, as the crosshair shows it.
 */
internal enum WeaponKind
{
    Instant,
    Plasma,
    Rail
}
