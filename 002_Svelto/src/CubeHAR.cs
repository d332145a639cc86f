/*
 * Gives the parent rigidbody an impulse boost and a rolling torque that grow over a two-second
 * window after a pulse starts. A cube owned by the local player reads its CubeInput each frame:
 * when a pulse starts it records startTime and enables the HarChargeController time latch, and it
 * disables the latch when the pulse is released or has run past two seconds while active. Remote
 * cubes only play the fire effect and clear the pulse. ApplyForces and FireSFX are called from
 * elsewhere, and when useTime is set they do nothing once the window has passed. Start registers
 * local cubes with the controller and OnDestroy unregisters them.
 */
using UnityEngine;

using Svelto.IoC;
using Svelto.Communication.SignalChain;

using Fabric;

public class CubeHAR : MonoBehaviour
{    
    //Cube-specific settings
    public bool isActive;
    public ParticleSystem[] loopSFX;
    public GameObject fireSFX;

    public int level;
    /// <summary>
    /// Mass above this adds no extra force or torque, since both clamp the body's mass to it.
    /// </summary>
    public float maxMass;
    public float accel;
    
    public float torqueNoWings;
    public float torqueWithWings;
    
    public string activeSound;
    public string loopSound;
    public string fireSound;
    public string chargeSound;
    
    bool hasWings;
    /// <summary>
    /// Whether the pulse seen in the last frame was already held; it turns button state into start
    /// and release edges.
    /// </summary>
    bool isFired;
    
    /// <summary>
    /// Set only when a local pulse starts; ApplyForces and FireSFX measure their two-second window
    /// from it.
    /// </summary>
    float startTime;

    bool ownedByPlayer;
    
    
    //Injected controller for HAR time dilation
    [Inject] internal HarChargeController HarController { private get; set; }
    [Inject] internal ChunkRepository PlayerLookup { private get; set; }

    [Inject] internal GameObjectPool SfxPool { get; set; }

    //Physics
    Rigidbody _RB;
    public Rigidbody RB 
    { 
        get { return _RB; }
        set { _RB = value; } 
    }

    Transform _cacheRBT;
    public Transform cacheRBT 
    { 
        get { return _cacheRBT; } 
        set { _cacheRBT = value; }
    }

    public CubeInput cubeInput { private get; set; }

    public bool applyForces { get; set; }

    void Awake()
    {
        //Create the input component during awake to allow other components to set properties prior to start()
        cubeInput = gameObject.AddComponent<CubeInput>();
    }
    
	// Use this for initialization
	void Start() 
    {
	    if (transform.parent != null)
        {
            // Both stay null if the cube has no parent.
            RB = transform.parent.rigidbody;
            cacheRBT = RB.transform;
        }
		
        // GetComponentInChildren also checks the parent itself, so any CubeAerofoil there or below
        // counts as wings.
        var aerofoils = transform.parent != null ? transform.parent.GetComponentInChildren<CubeAerofoil>() : null;
        if (aerofoils != null)
        {
            hasWings = true;
        }
        
        GameObject parentGameObject = TransformUtility.FindRootGameObject(transform);
        int ownerID = PlayerLookup.GetMachineId(parentGameObject);
        ownedByPlayer = PlayerLookup.IsLocalPlayer(ownerID);

        // if the cube is owned by the player then communication is enabled
        if (ownedByPlayer)
        {
            //Enable the time dilation and timer message latch
            HarController.EnableMessageLatching(this);
        }

        //Start our FX loop
        SetFX(false);

        // Keeps one fire effect ready and attaches AutoRecycleBehaviour pointing back to this
        // pool.
        SfxPool.Preallocate(fireSFX, 1, (go) => {
            go.SetActive(false);
            var r = go.AddComponent<AutoRecycleBehaviour>();
            r.SetPool(SfxPool);
        });

    }

    void SetFX(bool toggle)
    {
        foreach (ParticleSystem loop in loopSFX)
        {
            if (loop != null)
            {
                if (toggle)
                {
                    loop.Play();
                }
                else
                {
                    loop.Stop();
                }
            }
        }
    }

    public void Listen<T>(T message)
    {
        if (message is string)
        {
            string str = message as string;
            if(str == StringDecoder.GetString(-62491822))
            {
                RB = transform.parent.rigidbody;
            }
        }
    }

    public void Activate()
    {
        SetFX(true);
        isActive = true;
    }

    public void Deactivate()
    {
        SetFX(false);
        isActive = false;
        
        EventManager.Instance.PostEvent(chargeSound, EventAction.StopSound, null, gameObject);
    }

    public void ApplyForces(bool useTime)
    {
        //internal physics timing
        if (useTime && Time.time - startTime > 2f)
        {
            return;
        }
        
        // Rises from 1 to 1.5 over the first two seconds of the pulse; one second in gives 1 + 0.5
        // * 1 * 0.5 = 1.25.
        float timeScale = 1.0f + 0.5f * Mathf.Clamp(Time.time - startTime, 0.0f, 2f) * 0.5f;;
        
        //Linear "booster"
        Vector3 dir = Vector3.up - 0.5f * cacheRBT.forward; //Gravity counteract which scales with mass
        dir.Normalize();
        // With mass 10, maxMass 5 and accel 2 the impulse has magnitude 10 along a direction
        // tilted back from straight up.
        dir *= Mathf.Clamp(RB.mass, 0.0f, maxMass) * accel;  //gaining benefits here would scale with size at the cost of speed
        RB.AddForce(dir, ForceMode.Impulse);           
        
        //Torque
        float torqueMag;

        //Apply less torque if u have wings, creates downforce in the back
        if(hasWings)
        {
            // Scales with tilt: the angle between world up and the body's up divided by 360, so an
            // upside-down body uses half of the torque setting.
            torqueMag = (1.0f/360.0f) * Vector3.Angle(Vector3.up, cacheRBT.up) * Mathf.Clamp(RB.mass, 0.0f, maxMass) * torqueWithWings * timeScale;
        }
        else //if no wings, throw the torque and make the ship more agile
        {
            torqueMag = (1.0f/360.0f) * Vector3.Angle(Vector3.up, cacheRBT.up) * Mathf.Clamp(RB.mass, 0.0f, maxMass) * torqueNoWings * timeScale;
        }
        
        //check sideways orientation  
        float angleR = Vector3.Angle(Vector3.up, cacheRBT.right);
        float angleL = Vector3.Angle(Vector3.up, -cacheRBT.right);
        float dotR = Vector3.Dot(Vector3.up, cacheRBT.up);
        
        if(angleR < angleL)
        {
            // Torque is applied only when the body's up points below the horizon; the side that
            // faces upward picks the sign of the spin about forward.
            if(dotR < 0.0f)
            {
                RB.AddTorque(cacheRBT.forward * -torqueMag, ForceMode.Impulse);
            }
        }
        else
        {
            if(dotR < 0.0f)
            {
                RB.AddTorque(cacheRBT.forward * torqueMag, ForceMode.Impulse);
            }
        }
    }

    public void FireSFX(bool useTime)
    {
        //internal physics timing
        if (useTime && Time.time - startTime > 2f)
        {
            return;
        }
        
        var GO = SfxPool.Use(fireSFX);
        // Reparenting after placing makes the effect follow the cube.
        GO.SetActive(true);
        GO.transform.position = transform.position;
        GO.transform.parent = transform;
        
        ParticleSystem explodePS = GO.GetComponentInChildren<ParticleSystem>();
        // Simulate(0) resets the particle system to its start before Play, so a reused pooled
        // effect begins fresh.
        explodePS.Simulate(0.0f);
        explodePS.Play();
        
        //Stop Sound
        EventManager.Instance.PostEvent(chargeSound, EventAction.StopSound, null, gameObject);
        EventManager.Instance.PostEvent(activeSound, EventAction.StopSound, null, gameObject);
        EventManager.Instance.PostEvent(loopSound, EventAction.StopSound, null, gameObject);
        
        EventManager.Instance.PostEvent(fireSound, EventAction.PlaySound, null, gameObject);
        
    }
    
    public void StartCharge()
    {
        EventManager.Instance.PostEvent(chargeSound, EventAction.PlaySound, null, gameObject);
    }
    
    void Update()
    {
        if(ownedByPlayer)
        {
            HandleCube();
        }
        else
        {
            HandleRemote();
        }
    }
    
    void HandleCube()
    {
        if(!cubeInput.PulseAR && isFired)
        {
            isFired = false;
            // Release edge: the latch is disabled with true here and with false when the window
            // runs out.
            HarController.DisablingTimeMessageLatch(true);
        }
        
        if(cubeInput.PulseAR && !isFired)
        {
            startTime = Time.time;
            HarController.EnablingTimeMessageLatch();
            isFired = true;
        }
        
        // Holding the pulse past two seconds while active disables the latch again on every frame
        // until it is released.
        if(cubeInput.PulseAR && isFired && isActive && (Time.time - startTime) > 2f)
        {
            HarController.DisablingTimeMessageLatch(false);
        }
    }
    
    void HandleRemote()
    {
        //For remote cubes only the fire effect is shown
        if(cubeInput.PulseAR)
        {
            FireSFX(false);
            // Clearing the pulse here makes each remote pulse fire the effect once.
            cubeInput.ClearPulseAR();
        }
    }
    
    
    void OnDestroy()
    {
        // Matches Start, where only local cubes enable latching.
        if(ownedByPlayer)
        {
            //Disable the timer message latch if it has been destroyed
            HarController.DisableMessageLatching(this);
        }
    }
}
