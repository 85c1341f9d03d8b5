/*
 * Editor step that hands its argument transform to Utils.cleanChild and ignores the output.
 */
using UnityEngine;

public class ClearChilds : EditorOperation {
	public override void doOperation(Transform arguments,Transform t) {
		Utils.cleanChild( arguments);
	}
}
