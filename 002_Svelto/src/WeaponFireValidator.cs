/*
 * Checks fire requests against the stored machine data for range, damage, fire rate and hit
 * position. On the first failure it logs and tracks the player, then kicks them. The checks run in
 * a fixed order and stop at the first failure. The fire-rate check records the shot in the
 * player's tracker, so shots that fail range or damage are never counted. ValidateFireRate runs
 * the rate check alone.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class WeaponFireValidator
{
    [Inject]
    internal ChunkRepository MachineDataStore { private get; set; }

    [Inject]
    internal CommandFactory ServiceRequests { private get; set; }

    public bool ValidateFireRequest(int playerId, IWeaponTargetFilter weapon, Vector3 origin, Vector3 hitPoint, List<DamageEntry> damages, float fireTime)
    {
        if (!IsInRange(weapon, origin, hitPoint))
        {
            string message = StringDecoder.GetString(-62474935);
            ReportCheat(playerId, message, message);
            KickPlayer(playerId, ServiceCodes.HAX_FIRERANGE);
            return false;
        }

        if (!IsDamageValid(weapon, damages))
        {
            string message = StringDecoder.GetString(-62474984);
            ReportCheat(playerId, message, message);
            KickPlayer(playerId, ServiceCodes.HAX_FIREDAMAGE);
            return false;
        }

        // With tolerance 0.66, the average interval between shots must exceed 66% of the expected
        // interval.
        if (!IsFireRateValid(playerId, weapon, fireTime, 0.66f))
        {
            string message = StringDecoder.GetString(-62474968);
            ReportCheat(playerId, message, message);
            KickPlayer(playerId, ServiceCodes.HAX_FIRERATE);
            return false;
        }

        if (!IsHitPositionValid(weapon, hitPoint, damages))
        {
            string message = StringDecoder.GetString(-62474754);
            ReportCheat(playerId, message, message);
            KickPlayer(playerId, ServiceCodes.HAX_FIREPOSITION);
            return false;
        }

        return true;
    }

    public bool ValidateFireRate(int playerId, IWeaponTargetFilter weapon, float fireTime)
    {
        bool isValid = IsFireRateValid(playerId, weapon, fireTime, 0.66f);

        if (!isValid)
        {
            ReportCheat(playerId, StringDecoder.GetString(-62474872), StringDecoder.GetString(-62474831));
            KickPlayer(playerId, ServiceCodes.HAX_FIRERATE);
        }

        return isValid;
    }

    void ReportCheat(int playerId, string logMessage, string trackedMessage)
    {
        // The player's name is appended to both messages: the first goes to the error log and the
        // second to the analytics event.
        Debug.LogError(logMessage + MachineDataStore.GetPlayerName(playerId));
        Analytics.TrackPair(StringDecoder.GetString(-62467377), trackedMessage + MachineDataStore.GetPlayerName(playerId));
    }

    void KickPlayer(int playerId, ServiceCodes reason)
    {
        ClientKickCommand command = ServiceRequests.Create<ClientKickCommand>();
        // The kick carries the player id and the failed check's code through the chained
        // dependency before the command runs.
        command.Chain<DisconnectClientWithWarningDependnecy>(new DisconnectClientWithWarningDependnecy(playerId, reason));
        command.Execute();
    }

    bool IsInRange(IWeaponTargetFilter weapon, Vector3 origin, Vector3 hitPoint)
    {
        float range = weapon.GetRange();

        // The 1.05 factor applies to squared distances, so the allowed distance is about 2.5% over
        // range. A range of 100 gives a limit of 10500, about 102.5 units.
        return (hitPoint - origin).sqrMagnitude <= range * range * 1.05f;
    }

    bool IsDamageValid(IWeaponTargetFilter weapon, List<DamageEntry> damages)
    {
        int maxDamage = weapon.GetDamage();
        int totalDamage = 0;

        // Categories not listed leave the total at 0, so their damage always passes.
        switch (weapon.GetCategory())
        {
            case WeaponCategory.LaserCannon:
                totalDamage = SumDamage(damages, totalDamage);
                break;
            case WeaponCategory.PlasmaCannon:
                // Plasma is judged by the largest total on a single target, not by the overall
                // sum. Entries A 30, B 40 and A 20 give A 50, so 50 is compared.
                totalDamage = GetHighestDamagePerTarget(damages);
                break;
            case WeaponCategory.RailGun:
                totalDamage = SumDamage(damages, totalDamage);
                break;
        }

        return totalDamage <= maxDamage;
    }

    static int SumDamage(List<DamageEntry> damages, int total)
    {
        for (int i = 0; i < damages.Count; i++)
            total += damages[i].damage;

        return total;
    }

    static int GetHighestDamagePerTarget(List<DamageEntry> damages)
    {
        Dictionary<int, int> damagePerTarget = new Dictionary<int, int>();
        int highest = 0;

        for (int i = 0; i < damages.Count; i++)
        {
            int targetId = damages[i].targetId;

            if (!damagePerTarget.ContainsKey(targetId))
                damagePerTarget[targetId] = 0;

            damagePerTarget[targetId] += damages[i].damage;

            if (damagePerTarget[targetId] > highest)
                highest = damagePerTarget[targetId];
        }

        return highest;
    }

    bool IsFireRateValid(int playerId, IWeaponTargetFilter weapon, float fireTime, float tolerance)
    {
        FireRateTracker tracker = MachineDataStore.GetFireRateTracker(playerId);
        tracker.RegisterShot(fireTime);

        // Until the tracker has enough samples, every shot is accepted, though each one is still
        // recorded.
        if (!tracker.HasEnoughSamples())
            return true;

        int weaponCount = MachineDataStore.GetWeaponFilters(playerId).Count;
        float averageInterval = tracker.GetAverageInterval();
        // The weapon's GetAverageDamage, taken for the player's weapon count, serves as the
        // expected interval. An expected 1.0 accepts an average of 0.7 but rejects 0.6.
        float expectedInterval = weapon.GetAverageDamage(weaponCount);

        return IsAboveThreshold(averageInterval, expectedInterval, tolerance);
    }

    bool IsAboveThreshold(float value, float expected, float tolerance)
    {
        return value > expected * tolerance;
    }

    bool IsHitPositionValid(IWeaponTargetFilter weapon, Vector3 hitPoint, List<DamageEntry> damages)
    {
        HashSet<int> checkedTargets = new HashSet<int>();

        for (int i = 0; i < damages.Count; i++)
        {
            if (checkedTargets.Contains(damages[i].targetId))
                continue;

            int targetId = damages[i].targetId;
            checkedTargets.Add(targetId);

            // Each distinct target is checked once, at its position advanced by velocity times
            // latency. Position (0,0,0), velocity (10,0,0) and latency 0.2 predict (2,0,0).
            Vector3 predictedPosition = MachineDataStore.GetPosition(targetId) + MachineDataStore.GetVelocity(targetId) * MachineDataStore.GetLatency(targetId);
            float distance = Vector3.Distance(predictedPosition, hitPoint);

            // The hit must lie within 150 units plus the weapon's hit tolerance of that
            // prediction; one target outside it fails the whole request.
            if (distance > 150f + weapon.GetHitTolerance())
                return false;
        }

        return true;
    }
}
