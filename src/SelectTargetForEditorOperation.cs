/*
 * Default selector: returns every T component in target's hierarchy.
 */
using UnityEngine;

public class SelectTargetForEditorOperation<T> : MonoBehaviour where T:Component {
	public Transform	target;

	public virtual T[] getElements() {
		return target.GetComponentsInChildren<T>();
	}
}
