/*
 * The battle server scene's view behaviours under the context, for the host to add to the server
 * root before the server context: the two teams' bases, 200 m apart, each with a 10 m capture
 * zone threatened from 30 m; a spawn point of team 0 20 m in front of its base, which a client's
 * spawn point request gets (OperationRouter); and what the laser cube's prefab (blank in this
 * build, see CubeCatalog) would hold: its weapon behaviour with the weapon's values, which the
 * server checks shots against.
 */
using UnityEngine;

public static class ServerScene
{
    public static void Add(GameObject root)
    {
        Base(root, 0, new Vector3(0f, 0f, -100f));
        Base(root, 1, new Vector3(0f, 0f, 100f));
        GameObject spawn = new GameObject("SpawningPoint");
        spawn.transform.parent = root.transform;
        spawn.transform.position = new Vector3(0f, 0f, -80f);
        spawn.AddComponent<SpawningPoint>();
        GameObject laser = (GameObject)Resources.Load("Cubes/Laser");
        if (laser.GetComponent<BaseWeapon>() == null)
            laser.AddComponent<InstantProjectileWeapon>().WeaponStats = new WeaponInfo();
    }

    static void Base(GameObject root, int team, Vector3 position)
    {
        GameObject teamBase = new GameObject("TeamBase" + team);
        teamBase.transform.parent = root.transform;
        teamBase.transform.position = position;
        TeamBaseBehaviourServer behaviour = teamBase.AddComponent<TeamBaseBehaviourServer>();
        behaviour.teamId = team;
        behaviour.radiusSquared = 10f * 10f;
        behaviour.threateningRadiusSquared = 30f * 30f;
    }
}
