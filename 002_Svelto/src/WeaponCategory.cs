/// <summary>
/// Weapon kinds; NotAWeapon is 0 and is therefore the default value.
/// </summary>
public enum WeaponCategory {
	NotAWeapon,
	LaserCannon,
	PlasmaCannon,
	RailGun
}
