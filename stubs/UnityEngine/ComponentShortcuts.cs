/*
 * Stands in for the engine's shortcut properties on UnityEngine.Component and GameObject
 * (rigidbody, renderer, animation, particleSystem, networkView): each is the object's component of
 * that kind, or null.
 */
namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
    }

    public partial class GameObject
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
