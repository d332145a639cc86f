/*
 * Animates a cube flying into its resting place. InitialUpdate must be called once after
 * WorldStartPosition and WorldEndPosition are set: it moves the cube out to the launch point and
 * shrinks it. Each Update then blends position, spin around X and scale back to the stored local
 * pose over launchDuration seconds. When the time runs out, the component restores the exact
 * stored pose and removes itself.
 */
using UnityEngine;

public sealed class CubeLaunchTween: MonoBehaviour
{
	Quaternion startLocalRotation;
	Vector3 startLocalPosition;
    Vector3 startLocalScale;
	float time;
	const float launchDuration = 0.3f;

    /// <summary>
    /// Parent X scale read in InitialUpdate; Update divides the launch offset by it.
    /// </summary>
    float oldLocalScaleX;

    Vector3 worldStartPosition;
    public Vector3 WorldStartPosition
    {
        set { worldStartPosition = value; }
        private get { return worldStartPosition; }
    }

    Vector3 worldEndPosition;
    public Vector3 WorldEndPosition
    {
        set { worldEndPosition = value; }
        private get { return worldEndPosition; }
    }

	void Start(){		
		this.time = 0f;
	    this.startLocalRotation = this.transform.localRotation;
	}


    public void InitialUpdate()
    {
        oldLocalScaleX = this.transform.parent.localScale.x;

        this.startLocalScale = this.transform.localScale;
        this.startLocalPosition = this.transform.localPosition;
        // Start minus end, turned into parent-local space, is the offset from the resting local
        // position out to the launch point.
        var wrongDirection = this.WorldStartPosition - this.WorldEndPosition;
        var direction = this.transform.parent.InverseTransformDirection (wrongDirection);
        this.transform.localPosition = this.startLocalPosition + direction / oldLocalScaleX;
        this.transform.localScale = this.startLocalScale * .3f;

    }

	void Update(){
	
		this.time += Time.deltaTime;
		// Snapping to the stored values removes whatever the last partial frame left short of the
		// exact pose.
		if(this.time > launchDuration){
			this.transform.localPosition = this.startLocalPosition;
            this.transform.localScale = this.startLocalScale;
			this.transform.localRotation = this.startLocalRotation;
		    var launchTween = this.gameObject.GetComponent<CubeLaunchTween> ();
			GameObject.Destroy(launchTween);
		}else{

			// Worked example: at 0.15 s the transition is 0.5, so the offset is halved, the angle
			// is 135 degrees and the scale is 0.65 of the start scale.
			var transition = this.time / launchDuration;
			var otherTransition = (1 - transition);
            var wrongDirection = (this.WorldStartPosition - this.WorldEndPosition) * otherTransition;
            var direction = this.transform.parent.InverseTransformDirection (wrongDirection);
            
            this.transform.localPosition = this.startLocalPosition + direction / oldLocalScaleX;
			var angle = otherTransition * 270;
			this.transform.localRotation = this.startLocalRotation * Quaternion.Euler(angle,0,0);
            this.transform.localScale = startLocalScale * (0.3f + transition * 0.7f);
		}
	}
}
