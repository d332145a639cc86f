/*
 * Each radar sweeps all players at intervals, keeps the set of opposing machines within range,
 * tells the radar event bus as each enters or leaves it, and picks the nearest unjammed one as its
 * target. Update runs the sweep, the dish rotation and the indicator lights in that order, and all
 * three share frameDelay: the sweep resets it to 0, and the lights change only in that frame. The
 * static spawnOrder gives each new instance a different starting delay, so radars sweep on
 * different frames. Start registers the radar with the bus, and OnDestroy reports every tracked
 * player out of range before unregistering.
 */
using System.Collections.Generic;
using UnityEngine;

using Fabric;
using Svelto.IoC;

using CodeStage.AntiCheat.ObscuredTypes;

public class CubeEnemyRadar : MonoBehaviour, ControllerBase
{
    /// <summary>
    /// Horizontal dish; each Rotate call turns it about its local z axis, which is its forward
    /// vector.
    /// </summary>
    public Transform horizTrans;
    /// <summary>
    /// Vertical dish; its position is also where all range and distance checks are measured from.
    /// </summary>
    public Transform vertTrans;

    public float rotationSpeed = 1f;
    /// <summary>
    /// Bounds of a band of local z angles, in degrees, that the vertical dish may not rotate into.
    /// </summary>
    public float minDishAngle = 300f;
    public float maxDishAngle = 345f;

    public float range = 50.0f;
    public float antiJammerPower = 3.0f;

    /// <summary>
    /// Lit by distance after each sweep; null entries are skipped everywhere.
    /// </summary>
    public GameObject[] indicators;

    /// <summary>
    /// Current target, or null; sweeps rewrite it and RotateDish and SetIndicator read it.
    /// </summary>
    Rigidbody targetRb;

    /// <summary>
    /// Frames since the last sweep; a sweep runs once it exceeds 30, so each radar sweeps once
    /// every 32 frames.
    /// </summary>
    int frameDelay;

    /// <summary>
    /// IsAlly result for this radar's own machine; players whose result differs are treated as
    /// enemies.
    /// </summary>
    bool owningTeamID;

    /// <summary>
    /// Shared by every instance and only ever increased, so each radar starts with a larger delay
    /// than the last one; a value of 5 means the first sweep comes 27 frames later.
    /// </summary>
    static int spawnOrder;

    /// <summary>
    /// Copied from range and antiJammerPower in Start, so changing those public fields afterwards
    /// has no effect.
    /// </summary>
    ObscuredFloat maxRange;
    ObscuredFloat jammerPower;

    /// <summary>
    /// Players currently reported in range to RadarHub; membership changes only through
    /// SetPlayerRange, OnPlayerDisconnected and OnDestroy.
    /// </summary>
    HashSet<int> playersInRangeList = new HashSet<int>();

    [Inject] internal ChunkRepository PlayerLookup { private get; set; }
    [Inject] internal RadarEventBus RadarHub { private get; set; }
    [Inject] internal EventBroadcaster ThreatSource { private get; set; }
    [Inject] internal RadarJammerTracker CloakChecker { private get; set; }
    [Inject] internal MachineEventDispatcher OwnerEventSource { private get; set; }

    int _ownerID;
    public int ownerId { get { return _ownerID; } }

	// Use this for initialization
	void Start ()
    {
        frameDelay = spawnOrder;                 // Makes this script do once every n frames and sets each of these objects on different frames
        spawnOrder++;                           // Offsets the interval per instantiation

        maxRange = range;
        jammerPower = antiJammerPower;

        // Initializes indicators
        foreach (var indicator in indicators)
        {
            if (indicator != null)
            {
                indicator.SetActive(false);
            }
        }

        GameObject parentGameObject = TransformUtility.FindRootGameObject(transform);
        _ownerID = PlayerLookup.GetMachineId(parentGameObject);
        owningTeamID = PlayerLookup.IsAlly(ownerId);

        RadarHub.RegisterCubeRadar(ownerId, this);
        // Starts the same sound event that is stopped when a target is acquired and replayed when
        // it is lost.
        EventManager.Instance.PostEvent(StringDecoder.GetString(-62499953), EventAction.PlaySound, null, gameObject);
    }

    void UpdateTarget()
    {
        if (frameDelay > 30)
        {
            Rigidbody target = null;
            float closestDistanceSquared = float.PositiveInfinity;
            Rigidbody oldTargetRigidbody = targetRb;
            // Cleared before the loop so that the sweep ends with no target if no enemy qualifies.
            targetRb = null;

            List<int> playerIDs = PlayerLookup.GetPlayerIDs();

            for (int i = 0; i < playerIDs.Count; i++)
            {
                if (!IsPlayerNotFriendly(playerIDs[i]))
                    continue;

                List<ChunkPart> cubesAlive = PlayerLookup.GetParts(playerIDs[i]);
                if (cubesAlive != null && cubesAlive.Count > 0)
                {
                    // The first live part's rigidbody stands for the whole machine's position.
                    target = cubesAlive[0].rigidbody;
                }
                else
                {
                    // Players with no live parts are skipped before SetPlayerRange, so they keep
                    // whatever in-range status they last had.
                    continue;
                }
                if (!target)
                {
                    continue;
                }

                Vector3 dir = target.transform.position;
                // Flattening to the dish's height makes range a horizontal distance; squared
                // values avoid a square root, so a range of 50 compares against 2500.
                dir.y = vertTrans.position.y;
                float distanceSquared = (vertTrans.position - dir).sqrMagnitude;

                bool inRange = distanceSquared < maxRange * maxRange;

                // Range is tracked for jammed players too; jamming only stops a player from
                // becoming the target.
                SetPlayerRange(inRange, playerIDs[i]);

                if (inRange && distanceSquared < closestDistanceSquared && !CloakChecker.IsJammed(playerIDs[i]))
                {
                    closestDistanceSquared = distanceSquared;
                    targetRb = target;
                }
            }

            // Sounds play only when the target changed and this radar belongs to the local player.
            if (oldTargetRigidbody != targetRb && PlayerLookup.IsLocalPlayer(ownerId))
            {
                if (targetRb == null)
                {
                    EventManager.Instance.PostEvent(StringDecoder.GetString(-62499934), EventAction.PlaySound, null, gameObject);
                    EventManager.Instance.PostEvent(StringDecoder.GetString(-62499953), EventAction.PlaySound, null, gameObject);
                }
                else
                {
                    EventManager.Instance.PostEvent(StringDecoder.GetString(-62500231), EventAction.PlaySound, null, gameObject);
                    EventManager.Instance.PostEvent(StringDecoder.GetString(-62499953), EventAction.StopSound, null, gameObject);
                }
            }

            frameDelay = 0;
        }
        else
        {
            frameDelay++;
        }
    }

    bool IsPlayerNotFriendly(int playerID)
    {
        return PlayerLookup.IsAlly(playerID) != owningTeamID;
    }

    void SetPlayerRange(bool inRange, int id)
    {
        if (inRange && !playersInRangeList.Contains(id))
        {
            RadarHub.OnPlayerInRadar(id, this);
            playersInRangeList.Add(id);
        }
        else if (!(inRange) && playersInRangeList.Contains (id))
        {
            RadarHub.OnPlayerOutOfRadar(id, this);
            playersInRangeList.Remove (id);
        }
    }

    /// <summary>
    /// Returns the live set rather than a copy, so callers see later sweeps' changes.
    /// </summary>
    public HashSet<int> GetPlayersInRangeList ()
    {

        return playersInRangeList;
    }

    void RotateDish ()
    {
        if (targetRb != null)
        {
            float angle;
            float direction;

            // Aims at the target's world centre of mass, not its transform position.
            Vector3 targtDir = targetRb.worldCenterOfMass - vertTrans.position;

            // Rotate the radar horizontal dish.  
            float dot = Vector3.Dot(targtDir, horizTrans.forward);

            // Project targetDir onto the horizontal plane
            Vector3 target = targtDir - horizTrans.forward * dot;
            // Removing the component along the dish's rotation axis leaves the direction within
            // its plane of rotation; the angle to up gives the turn needed and the sign of the dot
            // with right gives its direction.
            target.Normalize();

            // Get dot product between new target vector and up vector to find angle
            angle = Vector3.Angle(target, horizTrans.up);

            // Get dot product between new target vector and right vector to find direction of rotation
            direction = -1.0f * Mathf.Sign(Vector3.Dot(target, horizTrans.right));

            // Limit speed of motor to rotation speed
            if (angle > rotationSpeed * Time.deltaTime)
            {
                // Caps the turn at rotationSpeed degrees per second; at speed 1 and a 0.02 second
                // frame, the dish turns at most 0.02 degrees.
                angle = rotationSpeed * Time.deltaTime;
            }

            horizTrans.Rotate(new Vector3(0, 0, angle * direction), Space.Self);

            // Rotate the vertical dish.

            dot = Vector3.Dot(targtDir, vertTrans.forward);

            // Project targetDir onto the horizontal plane
            Vector3 targetDish = targtDir - vertTrans.forward * dot;
            targetDish.Normalize();

            // Get dot product between new target vector and up vector to find angle
            angle = Vector3.Angle(targetDish, vertTrans.up);

            // Get dot product between new target vector and right vector to find direction of rotation
            direction = -1.0f * Mathf.Sign(Vector3.Dot(targetDish, vertTrans.right));

            // Limit speed of motor to rotation speed
            if (angle > rotationSpeed * Time.deltaTime)
            {
                angle = rotationSpeed * Time.deltaTime;
            }

            // Don't hit the base of the dish
            if (angle * direction + vertTrans.localEulerAngles.z > minDishAngle && angle * direction + vertTrans.localEulerAngles.z < maxDishAngle)
            {
                // Skips the whole frame's vertical turn if it would land strictly inside the band;
                // with z at 299 and a step of +2, the result 301 lies within 300 to 345, so
                // nothing turns.
                return;
            }

            vertTrans.Rotate(new Vector3(0, 0, angle * direction), Space.Self);
        }
        else
        {
            // No target so just rotate the radar horizontal dish.
            horizTrans.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
        }
    }

    void SetIndicator ()
    {
        // Right after a sweep (UpdateTarget has just reset the delay).
        if (frameDelay == 0)
        {
            if (targetRb != null)
            {
                int i;

                // Uses full 3D distance to the centre of mass, unlike the flattened distance the
                // sweep uses for range.
                float dist = Vector3.Distance(targetRb.worldCenterOfMass, vertTrans.position);
                // Splits the range into one band per indicator; range 50 with 5 indicators gives
                // thresholds 50, 40, 30, 20 and 10, so a target 23 away lights indicators 0 to 2
                // only.
                float stepSize = maxRange / indicators.Length;

                for (i = 0; i < indicators.Length; i++)
                {
                    // Light up indexed light if the target is between the index's range and the previous one 
                    if (dist < maxRange - i * stepSize)
                    {
                        if (indicators[i] != null)
                        {
                            indicators[i].SetActive(true);
                        }
                    }
                    else
                    {
                        if (indicators[i] != null)
                        {
                            indicators[i].SetActive(false);
                        }
                    }
                }
            }
            else    // Otherwise turn off the lights
            {
                foreach (GameObject indicator in indicators)
                {
                    if (indicator != null)
                    {
                        indicator.SetActive(false);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTarget();
        RotateDish();
        SetIndicator();
    }

    void OnDestroy()
    {
        // Reports each tracked player out of range before the radar goes, so the bus is not left
        // holding this radar.
        foreach (int playerID in playersInRangeList)
        {
            RadarHub.OnPlayerOutOfRadar(playerID, this);
        }
        playersInRangeList.Clear();

        RadarHub.UnRegisterCubeRadar(ownerId, owningTeamID, this);

        OwnerEventSource.RemoveMachineDisabledListener(OnPlayerDisconnected);
    }


    public void OnDependenciesInjected()
    {
        // Subscribes once injection is done; OnDestroy removes the same handler.
        OwnerEventSource.AddMachineDisabledListener(OnPlayerDisconnected);
    }

    void OnPlayerDisconnected(int playerID)
    {
        // Drops the player without calling OnPlayerOutOfRadar, unlike SetPlayerRange.
        playersInRangeList.Remove(playerID);
    }

    public float GetRange()
    {
        return maxRange;
    }

    public float GetPower()
    {
        return jammerPower;
    }
}
