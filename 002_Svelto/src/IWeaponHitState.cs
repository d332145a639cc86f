/*
 * What the cube raycaster last hit and the aim and exposure state around it; MainLevel binds
 * WeaponHitState to it.
 */
public interface IWeaponHitState
{
}
