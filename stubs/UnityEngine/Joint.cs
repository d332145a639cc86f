/*
 * Stands in for UnityEngine.Joint and HingeJoint: a link between two bodies. It keeps the body it
 * is connected to; with no contact solver it holds nothing together.
 */
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class HingeJoint : Joint
    {
    }
}
