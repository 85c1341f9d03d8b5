using UnityEngine;

public class BlobShadowController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
		// Follows the parent at a fixed height offset, faces straight down, and is rolled to match
		// the parent's forward.
		transform.position = transform.parent.position + Vector3.up * 8.246965f;
        transform.rotation = Quaternion.LookRotation( -Vector3.up,transform.parent.forward);
 
    }
}
