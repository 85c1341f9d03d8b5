/*
 * Holds cached references to the object's Transform and Rigidbody, which stay null until initCache
 * is called.
 */
using UnityEngine;



public class CachedBehaviour : MonoBehaviour 
{
	[HideInInspector]
	public	Transform ctransform;
	[HideInInspector]
	public	Rigidbody crigidbody;
	public bool toDebug;

	/// <summary>
	/// Inits the cache.
	/// </summary>
	public void initCache()
	{
		ctransform=transform;
		crigidbody=rigidbody;
	}
}
