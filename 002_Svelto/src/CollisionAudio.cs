/*
 * Plays impact one-shots and sliding loops through Fabric for the physics body this is attached
 * to. OnCollisionEnter picks an impact event and a loop event from the other object's tag or layer
 * and a speed band, and scales a CollisionMagnitude parameter from the relative speed. Two
 * dictionaries keyed by event name track the loops: _CollisionSources holds when a loop may start
 * (float.MaxValue once it is playing), and _CollisionSourcesActivated holds when it should be
 * stopped. FixedUpdate stops expired loops, fades out the terrain, metal and cube slide loops, and
 * calls each tracked loop again so that pending ones start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Svelto.DataStructures;

public sealed partial class CollisionAudio : MonoBehaviour
{
	/// <summary>
	/// Maps an event name to the time after which its loop starts playing; the value becomes
	/// float.MaxValue once the loop has started, so it is not posted twice.
	/// </summary>
	private Dictionary<string,float> _CollisionSources = new Dictionary<string,float>();
	/// <summary>
	/// Maps an event name to the time after which FixedUpdate stops the loop and removes both of
	/// its entries.
	/// </summary>
	private Dictionary<string,float> _CollisionSourcesActivated = new Dictionary<string, float>();

	/// <summary>
	/// Reused buffer for a snapshot of the _CollisionSources keys, because loopCollisionEvent
	/// writes to that dictionary while UpdateStandardSources iterates.
	/// </summary>
	private FasterList<string> _keys = new FasterList<string>(); 
		
	private Rigidbody _rigidbody;
	
	bool _frameTerrainExit;
	bool _frameMetalExit;
    bool _frameDefaultExit;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	#region Collision Event Handlers
	
	void OnCollisionEnter(Collision collision)
	{
		// A collision with no contact points has no collider to inspect, so nothing is played.
		if(collision.contacts.Length < 1)
		{
			return;
		}

		// Contacts made by this body's own WheelColliders are ignored.
		if(collision.contacts[0].thisCollider is WheelCollider)
		{
			return;
		}

		// Magnitude is a quarter of the relative speed, clamped to 0..1, so 4 units/s or more
		// gives full magnitude and 2 units/s gives 0.5; 0.7 is used only when the speed is zero.
		float impactMagnitude = 0.7f;
        float velocity =  collision.relativeVelocity.magnitude;

        if (velocity > 0)
		{
            impactMagnitude = velocity;
			impactMagnitude *= 0.25f;
			impactMagnitude = Mathf.Clamp( impactMagnitude,0,1);
		}
		
		// This tag check is separate from the layer chain below, so a Cube-tagged object also gets
		// the sounds for its layer.
		if(collision.gameObject.tag == "Cube")
		{
            // Speed bands: above 6 is high, above 3 up to 6 is medium, and anything else is low.
            if (velocity > 6)
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_High",impactMagnitude);
			}
            else if(velocity > 3)
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_Med",impactMagnitude);
			}
			else
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_Low",impactMagnitude);
			}

			// FromTime mode sets a stop time two seconds ahead, and each further impact pushes
			// that time back.
			loopCollisionEvent("Play_SFX_Gameplay_CubeSlide_Loop",0, CollisionAudioMode.FromTime);
		}

		if (collision.gameObject.layer == PhysicsLayers.LayerIndexFourteen)
		{
            if (velocity > 6)
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Terrain_High",impactMagnitude);
			}
            else if(velocity > 3)
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Terrain_Med",impactMagnitude);
			}
			else
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Terrain_Low",impactMagnitude);
			}
			loopCollisionEvent("Play_SFX_Gameplay_Lander_Terrain_Slide_Loop",0, CollisionAudioMode.FromTime);
		}
		else if(collision.gameObject.layer == PhysicsLayers.LayerIndexTwelve)
		{
            if (velocity > 6)
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Metal_High",impactMagnitude);
			}
            else if(velocity > 3)
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Metal_Med",impactMagnitude);
			}
			else
			{
				playCollisionEvent("Play_SFX_Gameplay_Lander_Metal_Low",impactMagnitude);
			}
			loopCollisionEvent("Play_SFX_Lander_Metal_Slide_Loop",0, CollisionAudioMode.FromTime);
		}
		else if(collision.gameObject.tag != "Cube")
		{
            if (velocity > 6)
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_High",impactMagnitude);
			}
            else if(velocity > 3)
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_Med", impactMagnitude);
			}
			else
			{
				playCollisionEvent("Play_SFX_Gameplay_Cube_Low",impactMagnitude);
			}
			loopCollisionEvent("Play_SFX_Gameplay_CubeSlide_Loop",0, CollisionAudioMode.FromTime);
		}
	}

	void OnCollisionExit(Collision collision)
	{
		// Each contact schedules a fade of the loop that matches what was touched; Cube-tagged
		// contacts skip the layer checks.
		foreach(ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.gameObject.tag == "Cube")
			{
				fadeOutCollisionTrack("Play_SFX_Gameplay_CubeSlide_Loop");
				continue;
			}

            if (contact.otherCollider.gameObject.layer == PhysicsLayers.LayerIndexFourteen)
			{
				fadeOutCollisionTrack("Play_SFX_Gameplay_Lander_Terrain_Slide_Loop");
			}
            else if (contact.otherCollider.gameObject.layer == PhysicsLayers.LayerIndexTwelve)
			{
				fadeOutCollisionTrack("Play_SFX_Lander_Metal_Slide_Loop");

			}
			else
			{
				fadeOutCollisionTrack("Play_SFX_Gameplay_CubeSlide_Loop"); 
			}
		}
    }

    void playCollisionEvent(string collisionEvent, float magnitude)
	{
		// Posts the one-shot, then sets its CollisionMagnitude on this game object.
		Fabric.EventManager.Instance.PostEvent(collisionEvent,Fabric.EventAction.PlaySound,null, gameObject);
		Fabric.EventManager.Instance.SetParameter(collisionEvent, "CollisionMagnitude", magnitude, gameObject);
	}
	/// <summary>
	/// Called in FromTime mode from impacts and in StandardUpdate mode on every physics step. The
	/// first call for an event only records a start time 0.05 s ahead; a later call after that time
	/// posts PlaySound once and marks the loop as started.
	/// </summary>
	void loopCollisionEvent(string collisionEvent, float magnitude, CollisionAudioMode iteration)
	{
		if(iteration == CollisionAudioMode.FromTime)
		{
			// FromTime calls set a fresh stop time 2 s ahead, so a loop keeps playing only while
			// impacts keep arriving.
			_CollisionSourcesActivated[collisionEvent] = Time.time + 2;
		}

		if(!_CollisionSources.ContainsKey(collisionEvent))
		{
			_CollisionSources[collisionEvent] = Time.time +0.05f;//This way they wait for the stop command
			return;
		}

		// If we havent updated, start the jammer!
		if(Time.time > _CollisionSources[collisionEvent])
		{
			_CollisionSources[collisionEvent] = float.MaxValue;
			Fabric.EventManager.Instance.PostEvent(collisionEvent,Fabric.EventAction.PlaySound,null,gameObject);
		}

		// Only the physics-step update sets the magnitude, from the body's speed.
		if(iteration == CollisionAudioMode.StandardUpdate)
		{
			Fabric.EventManager.Instance.SetParameter(collisionEvent, "CollisionMagnitude", magnitude, gameObject);
		}
	}

	void FixedUpdate()
	{
		//Update from time
        for(int i = 0;i < _CollisionSourcesActivated.Keys.Count;i++)
		{
            // Keys are copied into an array on every pass because cullCollisionEvent removes
            // entries; i-- visits the same index again after a removal so that the next key is not
            // skipped.
            string key = _CollisionSourcesActivated.Keys.ToArray()[i];
            // An expired entry is removed only if its loop is still in _CollisionSources;
            // otherwise it stays in _CollisionSourcesActivated.
            if (_CollisionSourcesActivated[key] < Time.time && cullCollisionEvent(key))
            {
                i--;
            }
		}

		// Each exit flag, if set, is cleared; otherwise an active slide loop of that kind is faded
		// out.
		if(_frameTerrainExit)
		{
			_frameTerrainExit = false;
		}
		else if(_CollisionSources.ContainsKey("Play_SFX_Gameplay_Lander_Terrain_Slide_Loop"))
		{
			fadeOutCollisionTrack("Play_SFX_Gameplay_Lander_Terrain_Slide_Loop");
		}
		if(_frameMetalExit)
		{
			_frameMetalExit = false;
		}
		else if(_CollisionSources.ContainsKey("Play_SFX_Lander_Metal_Slide_Loop"))
		{
			fadeOutCollisionTrack("Play_SFX_Lander_Metal_Slide_Loop");
		}
		if(_frameDefaultExit)
		{
			_frameDefaultExit = false;
		}
		else if(_CollisionSources.ContainsKey("Play_SFX_Gameplay_CubeSlide_Loop"))
		{
			fadeOutCollisionTrack("Play_SFX_Gameplay_CubeSlide_Loop");
		}

		// The StandardUpdate calls are what start loops whose delay has passed and set their
		// CollisionMagnitude from the body's speed.
		UpdateStandardSources();
	}

	void UpdateStandardSources()
	{
		float rpm = _rigidbody.velocity.magnitude*.5f;
		_keys.Clear();
		_keys.AddRange(_CollisionSources.Keys, _CollisionSources.Count);
		
		// Iterates over the snapshot, so the writes to _CollisionSources inside loopCollisionEvent
		// do not disturb the loop.
		for(int i = _keys.Count-1;i >= 0;i--)
		{
			loopCollisionEvent(_keys[i], rpm, CollisionAudioMode.StandardUpdate);
		}
	}
	
	void fadeOutCollisionTrack(string collisionEvent)
	{
		// Sets the magnitude to zero and schedules a stop 0.05 s later; an existing stop time is
		// left as it is, so a pending 2 s timer is not shortened.
		if(!_CollisionSourcesActivated.ContainsKey(collisionEvent))
		{
			_CollisionSourcesActivated.Add(collisionEvent, Time.time + .05f);
			Fabric.EventManager.Instance.SetParameter(collisionEvent, "CollisionMagnitude", 0, gameObject);
		}
	}
	
	bool cullCollisionEvent(string collisionEvent)
	{
		// Returns true only when it removed entries, which tells FixedUpdate to step its index
		// back.
		if(_CollisionSources.ContainsKey(collisionEvent))
		{
			Fabric.EventManager.Instance.PostEvent(collisionEvent,Fabric.EventAction.StopSound,null,gameObject);
			_CollisionSources.Remove(collisionEvent);
			_CollisionSourcesActivated.Remove(collisionEvent);
			return true;
		}

		return false;
	}

	#endregion
}
