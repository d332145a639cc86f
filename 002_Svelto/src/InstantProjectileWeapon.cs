/*
 * A laser weapon cube: the damage it deals at the ends of its damage range and its projectile and
 * impact prefabs (for the player's and the enemy's shots), set on the cube's prefab. Its view is
 * an InstantProjectileWeaponController, bound to its robot at Start; BaseWeapon updates it (aim, and
 * a shot when its fire timing lets it) every frame and takes it off its fire timing when the cube
 * goes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public sealed class InstantProjectileWeapon : BaseWeapon
{
    public ObscuredInt MinDamage;
    public ObscuredFloat MinDamageDistance;
    public ObscuredFloat MaxDamageDistance;
    public GameObject ProjectilePrefab;
    public GameObject ProjectilePrefab_E;
    public GameObject SuccessfulImpactPrefab;
    public GameObject SuccessfulImpactPrefab_E;
    public GameObject _SuccessfulImpactShieldsPrefab;
    public GameObject _SuccessfulImpactShieldsPrefab_E;
    public GameObject ImpactPrefab;
    public GameObject ImpactSelfPrefab;

    InstantProjectileWeaponController _view;

    internal override WeaponBase GetWeaponView()
    {
        if (_view == null)
            _view = new InstantProjectileWeaponController(CommandFactory, WeaponData, DamageSelector, this);
        return _view;
    }

    void Start()
    {
        ((InstantProjectileWeaponController)GetWeaponView()).BindWeapon(this);
    }
}
