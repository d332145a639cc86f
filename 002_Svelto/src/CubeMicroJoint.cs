/*
 * Keeps a hinge joint attached to the nearest rigidbody above the cube. Start connects the joint
 * and, if the parent has a joint socket, moves the cube under it. A "cubeRepositioned" chain
 * message reconnects the joint, starting from the CubeInstance that FixLocalPosition found.
 */
using UnityEngine;

public sealed class CubeMicroJoint : MonoBehaviour, Svelto.Communication.SignalChain.IChainListener {
	private CubeInstance cubeInstance;
	private HingeJoint hingeJoint;

	void Start () {
		var otherBody = GetFirstRigidbodyFrom(transform.parent);

		hingeJoint = GetComponent<HingeJoint>();
		FixLocalPosition();
		hingeJoint.connectedBody = otherBody;

		var jointSocket = TransformUtility.GetJointSocket(transform.parent);
		if(jointSocket!=null)
			transform.parent = jointSocket.transform;
	}

	public void Listen<T>(T message){
		if(message is string){
			var messageString = message as string;
			if(messageString == "cubeRepositioned"){
				// The search starts from the CubeInstance's parent, not this transform, because
				// Start may have moved this transform under a joint socket.
				hingeJoint.connectedBody = GetFirstRigidbodyFrom(cubeInstance.transform.parent);
				transform.parent = hingeJoint.connectedBody.transform.parent;
			}
		}
	}

	/// <summary>
	/// Walks up from the given transform itself; returns null when no transform on the way has a
	/// rigidbody.
	/// </summary>
	private Rigidbody GetFirstRigidbodyFrom(Transform transform){
		while(transform!=null){
			if(transform.rigidbody!=null){
				return transform.rigidbody;
			}
			transform = transform.parent;
		}
		return null;
	}

	private void FixLocalPosition(){
		// Stops at the first transform, this one or an ancestor, holding a CubeInstance;
		// cubeInstance stays null when none does.
		for(Transform tr = transform ; tr!=null && cubeInstance == null ; tr = tr.parent){
			cubeInstance = tr.GetComponent<CubeInstance>();
		}
	}
}
