/*
 * World-switch hook that plays one animation clip on this object's Animation component, reporting
 * the clip's length as its duration.
 */
using UnityEngine;
using Framework.ES;

public sealed class WorldSwitchAnimation : MonoBehaviour, IComponent, IRunOnWorldSwitching {

    /**
     * Whether the camera is fading in.
     */
    public bool fadeIn;
    public bool FadeIn {
        get {
            return fadeIn;
        }
    }

    /**
     * Priority of executing the effect when teleporting.
     * One and two are the default priorities.
     */
    public int priority = 2;
    public int Priority {
        get {
            return priority;
        }
    }

    public AnimationClip clip;
    public float Duration {
        get {
            // Unity objects convert to false when missing or destroyed, so having no clip gives a
            // duration of 0.
            return clip ? clip.length : 0;
        }
    }

    public void Execute(bool isWorkshop) {
        if (this != null && animation != null && clip != null) {
            animation.Play(clip.name);
        }
    }
}
