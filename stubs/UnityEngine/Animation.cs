/*
 * Stands in for UnityEngine.Animation, AnimationClip, AnimationState and Motion: the legacy
 * animation component. No clips are loaded: it holds a state only for a clip added by AddClip (a
 * scene's clip, of the length it was made with), which GetClip and the indexer find; Play starts
 * nothing and isPlaying stays false.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public float length { get; internal set; }
    }

    public class AnimationState : TrackedReference
    {
        internal AnimationClip clip;

        public float length { get { return clip.length; } }
        public float normalizedTime { get; set; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public bool isPlaying { get { return false; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                _states.TryGetValue(name, out state);
                return state;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _states[newName] = new AnimationState { clip = clip };
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        /// <summary>
        /// Plays nothing; a clip of that name would be needed to play, and none is loaded.
        /// </summary>
        public bool Play(string name)
        {
            return false;
        }

        public bool Play()
        {
            return false;
        }

        public void Rewind()
        {
            foreach (AnimationState state in _states.Values)
                state.normalizedTime = 0f;
        }

        public IEnumerator GetEnumerator()
        {
            return _states.Values.GetEnumerator();
        }
    }
}
