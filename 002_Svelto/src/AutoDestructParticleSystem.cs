/*
 * mStarted records that the system has been seen alive, so the object is switched off only after a
 * live frame followed by a finished one. A system that never plays leaves it active.
 */
using UnityEngine;

/// <summary>
/// Deactivates the GameObject once its particle system has finished playing.
/// </summary>

public sealed class AutoDestructParticleSystem : MonoBehaviour
{
	bool mStarted = false;
	ParticleSystem pParticleSystem;

	void Start ()
	{
		pParticleSystem = particleSystem;
	}

	void LateUpdate ()
	{
	    if (pParticleSystem != null)
        {
		    bool isPlaying = pParticleSystem.isPlaying;
		    isPlaying |= pParticleSystem.IsAlive();

		    if (isPlaying && !mStarted)
            {
			    mStarted = true;
            }
		    else if (!isPlaying && mStarted)
            {
			    mStarted = false;
			    gameObject.SetActive(false);
		    }
	    }
	}
}
