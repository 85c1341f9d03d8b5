/*
 * Runs a list of editor steps in edit mode. Ticking operate or operate2 in the inspector makes the
 * next Update clear both flags and call doOperation once, which runs every active entry with that
 * entry's own argument and output.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorOperator : EditorOperation {
	public bool operate=false;
	public EditorOperationData[] operations;
	public bool operate2;
	
	void Start () {
	}

	public void DrawTrinagleDebug(Transform t,Mesh m,int i) {
		if (i<0) {return;}
		
		int [] triangles=m.triangles;
		Vector3 [] vertices=m.vertices;
		
		// Turns the triangle number into its first slot in the triangles array, three slots per
		// triangle; triangle 2 starts at slot 6.
		i*=3;
		
		Debug.DrawLine ( t.TransformPoint ( vertices[triangles[i]] ),t.TransformPoint ( vertices[triangles[i+1]] ) ,Color.red);
		Debug.DrawLine ( t.TransformPoint ( vertices[triangles[i+1]] ),t.TransformPoint ( vertices[triangles[i+2]] ) ,Color.red);
		Debug.DrawLine ( t.TransformPoint ( vertices[triangles[i+2]] ),t.TransformPoint ( vertices[triangles[i]] ) ,Color.red);
	}

	public void Update () {
		if (!operate && !operate2) {
			return;
		}
		// Both flags are cleared before the run so one tick gives exactly one run.
		operate=operate2=false;
		// Ticked on its own, a step works on what lies under this object.
		doOperation (transform,null);
	}
	
	public override void doOperation (Transform argument,Transform output)
	{
		foreach (EditorOperationData eo in operations) {
			if (!eo.active) {continue;}
			eo.function.doOperation( eo.argument,eo.output);
		}
	}
}
