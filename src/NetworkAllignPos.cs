/*
 * Smooths a networked rigidbody towards the state that its owner streams. The owner writes
 * position, rotation and velocity. A receiver eases rotation and velocity towards the values it
 * reads and switches on doAllign. FixedUpdate then pulls the position towards the last received
 * position, extrapolated by velocity over the time since that read.
 */
using UnityEngine;

public class NetworkAllignPos : MonoBehaviour 
{
    public Transform ctransform;
    public Rigidbody crigidbody;
    
	[HideInInspector]
	public float readTime = 0;
	[HideInInspector]
	public bool doAllign = false;
	
	[HideInInspector]
    public Quaternion q = Quaternion.identity;
    [HideInInspector]
	public Vector3 position = Vector3.zero;
	[HideInInspector]
	public Vector3 velocity = Vector3.zero;
	
		
	void Start () 
	{
		// Makes this component the one the NetworkView serializes, so OnSerializeNetworkView below
		// carries the body's state.
		networkView.observed = this;

		ctransform = transform;
		crigidbody = rigidbody;
	}
	
	void FixedUpdate()
	{
		if(doAllign)
		{
			// Moves 10% of the way towards the extrapolated target on each fixed step. Example:
			// received position 0, velocity 2 on x, 0.5 s later gives a target of 1, so an object
			// at 0 moves to 0.1.
			ctransform.position = Vector3.Lerp(ctransform.position, position+(Time.time-readTime)*velocity, 0.1f);
		}
	}

	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if(stream.isWriting)
		{
			position = ctransform.position;
			q = ctransform.rotation;
			velocity = crigidbody.velocity;
			
			stream.Serialize(ref position);
			stream.Serialize(ref q);
			stream.Serialize(ref velocity);
		}
		else
		{
			doAllign = true;
			readTime = Time.time;
			
			// Reads must follow the write order exactly (position, rotation, velocity), or the
			// fields would be read from the wrong bytes.
			stream.Serialize(ref position);
			stream.Serialize(ref q);
			stream.Serialize(ref velocity);
			
			ctransform.rotation = Quaternion.Slerp(ctransform.rotation, q, 0.1f);
			
			crigidbody.velocity = Vector3.Lerp(crigidbody.velocity, velocity, 0.1f);
		}
	}
}
