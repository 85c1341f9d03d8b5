/*
 * Base editor step whose doOperation takes argument and output transforms and does nothing by
 * default.
 */
using UnityEngine;

public class EditorOperation : MonoBehaviour {
	
	public virtual void doOperation (Transform argument,Transform output)
	{
	}
}
