/*
 * Static helpers for Unity scenes: searching and clearing transform hierarchies, drawing debug
 * geometry with Debug.DrawLine, small vector math, random sizing, console tracing and a coroutine
 * that fades scene lighting. Most drawing helpers build on drawCross, lineDirection and
 * drawCubeFromVectors. Every trace and tracelog overload funnels into the six-argument trace.
 * findSingleObject is built on findObject, getAngleBetweenVectors on getAngle2d, and randomSize on
 * randomVector and intVector. The methods keep no state between calls; each works only on its
 * arguments and the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Utils 
{
	/// <summary>
	/// Pair of indices yielded by count; because the struct is private, callers outside Utils
	/// receive each pair only as a boxed object.
	/// </summary>
	struct CoupleI
	{
		public int a;
		public int b;
	}

	public const float vectorCorrdTollerance = 0.01f;
	public static bool toDebug=false;
	/// <summary>
	///  GetComponentInChildren Utility:  you obtain a couple dictionary (collider,component) where the first is collider inside the children of "t" that
	///	has a component T1 and the second is the component of the type.
	///	The scope of this method is to return a dictionary enegine that you can query passing a collider you can find the object with a component  
	/// grouped by Collider.
	/// </summary>
	/// <example>
	/// This sample shows how to use getLookupCollidersForComponentInChildren.
	/// <code>
	/// var lookup=Utils.getLookupCollidersForComponentInChildren&lt;TextureWithTexels&gt; (transform);
	/// GameObject go=lookup[this.collider].gameObject;
	/// </code>
	/// </example>
	public static Dictionary<Collider, T1> getLookupCollidersForComponentInChildren<T1>(Transform t) where T1 : Component
	{
		Dictionary<Collider, T1> group=new Dictionary<Collider,T1>();

		T1[] r1=t.GetComponentsInChildren<T1>();

		// Nested T1 components both list the colliders below the inner one, so such a collider
		// keeps whichever component comes later in the returned order; the indexer assignment
		// overwrites the duplicate key instead of throwing.
		foreach (			T1 bundle in r1		) {
			Collider[] cc=bundle.GetComponentsInChildren<Collider>();
			foreach (Collider c in cc) {
				group[c]=bundle;
			}
		}
		return group;
	}

	/// <summary>
	/// Uses world-space collider bounds under t, including t's own, and subtracts t's height, so a
	/// negative result means the colliders reach below t's origin; triggers count only when
	/// useTriggers is true.
	/// </summary>
	public static float getCollidersRelativeMinY(Transform t,bool useTriggers)
	{
		
		Collider[] cs=t.GetComponentsInChildren<Collider>();

		// The huge start value lets the first usable collider win; with no usable collider the
		// result stays near 1e11 minus t's height.
		float miny = 1e+11f; //pow 11
		for(int i=0;i<cs.Length;i++){
			
			if(cs[i].isTrigger && !useTriggers){
				continue;
			}
			
			if(miny > cs[i].bounds.min.y){
				miny = cs[i].bounds.min.y;
			}
		}
		
		// Example: lowest bounds bottom at y 0.5 with t at y 2 gives -1.5.
		float relative = miny - t.position.y;
		
		return  relative;
	}

	/// <summary>
	/// Since T is constrained to class, == compares references; the first matching index is
	/// returned, so duplicates report their first position, and -1 means not found.
	/// </summary>
	public static int indexOf<T>(T[] values,T toFind) where T:class
	{
		int cont=0;
		foreach (T tt in values) {
			if(tt==toFind)return cont;
			cont++;
		}
		return -1;
	}

	/// <summary>
	/// Selection sort over an index array: values is left untouched and the result lists indices in
	/// ascending value order. Example: {3,1,2} starts as a={0,1,2}, pass 0 swaps in index 1 giving
	/// {1,0,2}, pass 1 swaps in index 2 giving {1,2,0}.
	/// </summary>
	public static int[] sortArray<T>(T[] values) where T:IComparable
	{
		int N = values.Length;

		int[] a = new int[N];
		
		for (int i = 0; i < N; i++) 
		{ 
			a[i] = i;
		}
		for (int i = 0; i < N - 1; i++) 
		{ 
			int  m = i;
			T min = values[a[m]];
			for (int j = i + 1; j < N; j++) 
			{ 
				int k = a[j];
				if (values[k].CompareTo(min)<0) 
				{ 
					m = j;
					min = values[k]; 
				}
			}
           int tmp = a[m]; a[m] = a[i]; a[i] = tmp;
		}
		return a;
	}


	/// <summary>
	/// Destroys every active descendant of t, and never t itself.
	/// </summary>
	public static void cleanChild(Transform t) {
     	Component [] cs=t.GetComponentsInChildren(typeof(Transform));

     	for(int i=0;i<cs.Length;i++){
			// Destroying a parent also destroys its descendants, so their later entries compare
			// equal to null and are skipped.
			if(cs[i]==null)continue;
			if(cs[i].transform==t)continue;
     		// The true flag lets DestroyImmediate remove objects that are assets, not just scene
     		// instances.
     		GameObject.DestroyImmediate(cs[i].gameObject,true);
     	}
	}



	/// <summary>
	/// Treats s as rows of a character grid with cells of size dxyz and returns the centre of the
	/// first cell holding c's first character, or Vector3.zero when none matches.
	/// </summary>
	public static Vector3 findChar3dPosInside2dString(string[] s,string c,float dxyz)
	{
		for (int i=0; i<s.Length; i++) {
			for (int j=0; j<s[0].Length; j++) {
				if (s[i][j]==c[0]) {
					// Row 0 maps to the largest z. Example: 3 rows, dxyz 2, match at row 0, column
					// 1 gives (3, 1, 5).
					return new Vector3(j*dxyz+dxyz/2,dxyz/2,(s.Length-1-i)*dxyz+dxyz/2);
				}
			}
		}
		return Vector3.zero;
	}
	public static bool conditionAlwaysFalse=false;
	/// <summary>
	/// Tests only the x component; on NaN it logs the message, pauses the editor with Debug.Break
	/// and returns true.
	/// </summary>
	public static bool breakOnNaN(Vector3 v,string message)
	{
		if (float.IsNaN(v.x)) {
			Debug.Log(message);
			Debug.Break();
			return true;
		}
		return false;
	}

	public static void removeAllChildren(Transform t)
	{
		// Repeats until no child is left, taking one child per pass.
		while(t.childCount>0){
			foreach (Transform b in t) {


                // Unparenting first makes childCount drop at once, so the while condition sees the
                // change.
                b.parent = null;
				GameObject.DestroyImmediate(b.gameObject);

                
				// The child list has changed, so enumeration restarts from a fresh foreach instead
				// of continuing.
				break;
			}
		}
	}
	/// <summary>
	/// complete calculation by quadrant
	/// </summary>
	/// <returns>The angle2d.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="is1len">If set to <c>true</c> is1len.</param>
	public static float getAngle2d (float x, float y, bool is1len)
	{
		// A zero vector has no direction and returns 0 instead of dividing by a zero length.
		if (x == 0 && y == 0)
			return 0;
		float len;
		if (is1len)
		{
			len = 1;
		}
		else
		{
			len = Mathf.Sqrt(x * x + y * y);
		}
		// Result is in radians, from -PI/2 up to 3PI/2. With is1len true, (x,y) is taken to be
		// unit length as given. Example: (-1,-1) has length 1.414, asin(-0.707) is -PI/4, and x<0
		// turns it into PI+PI/4 = 5PI/4.
		float r = Mathf.Asin(y / len);
		if (x >= 0) {
			//r is ok
		} 
		else {
			r=Mathf.PI-r;
		}
		return r;

	}

	public static float getAngleBetweenVectors(Vector3 a, Vector3 b)
	{
		// a and b are copies of the caller's structs, so normalizing does not alter the caller's
		// vectors.
		a.Normalize();
		b.Normalize();

		Vector3 c = Vector3.Cross(a, b);
		float y = c.magnitude;
		// x is the cosine and y the sine magnitude of the angle between the unit vectors; z
		// decides the sign given to y.
		float x = Vector3.Dot(a, b);
		float z = Vector3.Dot(a, Vector3.Cross(b, c));

		if (z < 0)
			y = -y;

		return getAngle2d(x,y,true);

	}
	/// <summary>
	/// Trace the specified c, c1, c2, c3, c4 and c5.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	/// <param name="c3">C3.</param>
	/// <param name="c4">C4.</param>
	/// <param name="c5">C5.</param>
	public static void trace (object c, object c1, object c2, object c3, object c4, object c5)
	{
		// Joins the non-null arguments with single spaces and skips nulls entirely. Example: ("a",
		// null, 3) prints "a 3".
		string r = string.Empty;
		if (c != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c.ToString ();
		}
		if (c1 != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c1.ToString ();
		}
		if (c2 != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c2.ToString ();
		}
		if (c3 != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c3.ToString ();
		}
		if (c4 != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c4.ToString ();
		}
		if (c5 != null) {
			if(r!=string.Empty){
				r+=" ";
			}
			r += c5.ToString ();
		}
		MonoBehaviour.print(r);
	}
	/// <summary>
	/// Trace the specified c, c1, c2, c3 and c4.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	/// <param name="c3">C3.</param>
	/// <param name="c4">C4.</param>
	public static void trace (object c, object c1, object c2, object c3, object c4)
	{
		Utils.trace (c, c1, c2, c3, c4, null);
	}
	/// <summary>
	/// Trace the specified c, c1, c2 and c3.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	/// <param name="c3">C3.</param>
	public static void trace (object c, object c1, object c2, object c3)
	{
		Utils.trace (c, c1, c2, c3, null, null);
	}
	/// <summary>
	/// Trace the specified c, c1 and c2.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	public static void trace (object c, object c1, object c2)
	{
		Utils.trace (c, c1, c2, null, null, null);
	}
	/// <summary>
	/// Trace the specified c and c1.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	public static void trace (object c, object c1)
	{
		Utils.trace (c, c1, null, null, null, null);
	}
	/// <summary>
	/// Trace the specified c.
	/// </summary>
	/// <param name="c">C.</param>
	public static void trace (object c)
	{
		Utils.trace (c, null, null, null, null, null);
	}
	/// <summary>
	/// Tracelog the specified c, c1, c2, c3 and c4.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	/// <param name="c3">C3.</param>
	/// <param name="c4">C4.</param>
	public static void tracelog (object c, object c1, object c2, object c3, object c4)
	{
		// Each tracelog overload forwards to the trace overload with one more null argument, which
		// ends in the six-argument form.
		Utils.trace (c, c1, c2, c3, c4);
	}
	/// <summary>
	/// Tracelog the specified c, c1, c2 and c3.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	/// <param name="c3">C3.</param>
	public static void tracelog (object c, object c1, object c2, object c3)
	{
		Utils.trace (c, c1, c2, c3, null);
	}
	/// <summary>
	/// Tracelog the specified c, c1 and c2.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	/// <param name="c2">C2.</param>
	public static void tracelog (object c, object c1, object c2)
	{
		Utils.trace (c, c1, c2, null, null);
	}
	/// <summary>
	/// Tracelog the specified c and c1.
	/// </summary>
	/// <param name="c">C.</param>
	/// <param name="c1">C1.</param>
	public static void tracelog (object c, object c1)
	{
		Utils.trace (c, c1, null, null, null);
	}
	/// <summary>
	/// Tracelog the specified c.
	/// </summary>
	/// <param name="c">C.</param>
	public static void tracelog (object c)
	{
		Utils.trace (c, null, null, null, null);
	}

	/// <summary>
	/// Marks the start with a cross, then draws to point+direction, so direction's length sets the
	/// line's length.
	/// </summary>
	public static void drawSegment (Vector3 point, Vector3 direction, float crossSize, Color c) {
		drawCross (point, crossSize, c);
		Debug.DrawLine (point, point + direction, c);
	}

	/// <summary>
	/// angle is in degrees about y and len along local forward; TransformPoint makes the end point
	/// follow ctransform's position, rotation and scale.
	/// </summary>
	public static void drawLine (Transform ctransform, float angle, float len, Color c)
	{
		Vector3 forward = Vector3.forward * len;

		forward = Quaternion.AngleAxis (angle, Vector3.up) * forward;

		Vector3 t1 = ctransform.TransformPoint (forward);

		Debug.DrawLine (ctransform.position, t1, c);

	}
	
	public static void drawConnectedPoints (Vector3[] controlPoints, Color c) {
		for (int i = 0; i < controlPoints.Length - 1; i ++) {
			Debug.DrawLine (controlPoints [i], controlPoints [i + 1], c);
		}
	}

	/// <summary>
	/// The loop stops before the last point, so its cross is drawn afterwards; controlPoints must
	/// hold at least one point.
	/// </summary>
	public static void drawConnectedPointsWithCrosses (Vector3[] controlPoints, Color c) {
		for (int i = 0; i < controlPoints.Length - 1; i ++) {
			Debug.DrawLine (controlPoints [i], controlPoints [i + 1], c);
			drawCross (controlPoints [i], 2, c);
		}
		drawCross (controlPoints [controlPoints.Length-1], 2,c);
	}

	/// <summary>
	/// Reads controlPoints[len], so len may be at most Length-1; the final cross always marks the
	/// array's last element, whatever len is.
	/// </summary>
	public static void drawConnectedPointsWithCrosses (Vector3[] controlPoints,int len, Color c) {
		for (int i = 0; i < len; i ++) {
			Debug.DrawLine (controlPoints [i], controlPoints [i + 1], c);
			drawCross (controlPoints [i], 2, c);
		}
		drawCross (controlPoints [controlPoints.Length-1], 2,c);
	}


	/// <summary>
	/// Draws the rotated x, y and z axes in red, green and blue, each dim long.
	/// </summary>
	public static void drawAxis (Quaternion q,Vector3 center,float dim)
	{
		Debug.DrawLine (center,center+q*Vector3.right *dim, Color.red);
		Debug.DrawLine (center,center+q*Vector3.up *dim, Color.green);
		Debug.DrawLine (center,center+q*Vector3.forward *dim, Color.blue);
	}

	/// <summary>
	/// The rotated direction is local to t and is turned into world space by lineDirection.
	/// </summary>
	public static void drawLineFromAngleOnZX (Transform t, float angle, Color c, float l)
	{

		Quaternion q = Quaternion.AngleAxis (angle, Vector3.up);
		Vector3 p = q * new Vector3 (0, 0, l);
		lineDirection (t, p, c);
	}
	
	/// <summary>
	/// Here the rotated direction is used as-is in world space from point t.
	/// </summary>
	public static void drawLineFromAngleOnZX (Vector3 t, float angle, Color c, float l)
	{
		
		Quaternion q = Quaternion.AngleAxis (angle, Vector3.up);
		Vector3 p = q * new Vector3 (0, 0, l);
		lineDirection (t, p, c);
	}

	/// <summary>
	/// to is a point in t's local space.
	/// </summary>
	public static void line (Transform t, Vector3 to, Color c)
	{
		Debug.DrawLine (t.position, t.TransformPoint (to), c);
	}
	/// <summary>
	/// dir is local to t; TransformDirection applies rotation only, so dir keeps its length.
	/// </summary>
	public static void lineDirection (Transform t, Vector3 dir, Color c)
	{
		Debug.DrawLine (t.position, t.position + t.TransformDirection (dir), c);
	}
	public static void lineDirection (Vector3 position, Vector3 dir, Color c)
	{
		Debug.DrawLine (position, position + dir, c);
	}
	public static void line (Transform t, Vector3 from, Vector3 to, Color c)
	{
		Debug.DrawLine (t.TransformPoint (from), t.TransformPoint (to), c);
	}
	/// <summary>
	/// from is a local point and dir a local direction, both mapped into world space.
	/// </summary>
	public static void lineDirection (Transform t, Vector3 from, Vector3 dir, Color c)
	{
		Vector3 from2 = t.TransformPoint (from);
		Debug.DrawLine (from2, from2 + t.TransformDirection (dir), c);
	}
	/// <summary>
	/// Draws three world-aligned strokes, each reaching l to either side of v, so every stroke
	/// spans 2l.
	/// </summary>
	public static void drawCross (Vector3 v, float l, Color c)
	{
		
		Vector3 scale = new Vector3 (l, 0, 0);
		Vector3 scaley = new Vector3 (0, l, 0);
		Vector3 scalez = new Vector3 (0, 0, l);
		
		Debug.DrawLine (v - scale, v + scale, c);
		
		Debug.DrawLine (v - scaley, v + scaley, c);
		
		Debug.DrawLine (v - scalez, v + scalez, c);
	}
	/// <summary>
	/// edge is half the side length: corners sit at ±edge on t's local x and z axes, so the drawn
	/// side is 2*edge.
	/// </summary>
	public static void drawSquare (Transform t, int edge, Color c)
	{
		Vector3 dx = t.TransformDirection (new Vector3 (edge, 0, 0));
		Vector3 dy = t.TransformDirection (new Vector3 (0, 0, edge));
		Vector3 p1 = t.position - dx - dy;
		Vector3 p2 = t.position + dx - dy;
		Vector3 p3 = t.position + dx + dy;
		Vector3 p4 = t.position - dx + dy;
		
		Debug.DrawLine (p1, p2, c);
		Debug.DrawLine (p2, p3, c);
		Debug.DrawLine (p3, p4, c);
		Debug.DrawLine (p4, p1, c);
	}

	public static void drawBound (Bounds b,Color c)
	{
		// getBoundVertices must return eight corners in the layout drawCubeFromVectors expects.
		Vector3[] rettangolo = BoundUtils.getBoundVertices (b);
		drawCubeFromVectors (rettangolo, c);
	}	
	
	public static void drawBound (Vector3 center,float l,Color c)
	{
		// l becomes the Bounds size, so it is the full edge length and not a half-extent.
		Bounds b=new Bounds(center,new Vector3(l,l,l));
		drawBound(b, c);
	}

	public static void drawLocalBound (Transform t,Bounds b,Color c)
	{
		// The bounds are taken as local to t, and each corner is mapped into world space,
		// including t's scale.
		Vector3[] rettangolo = BoundUtils.getBoundVertices (b);
		for (int i=0; i<rettangolo.Length; i++) {
			rettangolo[i]=t.TransformPoint(rettangolo[i]);
		}
		drawCubeFromVectors (rettangolo, c);
	}

	/// <summary>
	/// Expects eight corners: 0-3 loop one face, 4-7 the opposite face, and corner i joins corner
	/// i+4.
	/// </summary>
	public static void drawCubeFromVectors (Vector3[] r, Color c)
	{
		
		Debug.DrawLine (r [0], r [1], c);
		Debug.DrawLine (r [1], r [2], c);
		Debug.DrawLine (r [2], r [3], c);
		Debug.DrawLine (r [3], r [0], c);
		
		Debug.DrawLine (r [4], r [5], c);
		Debug.DrawLine (r [5], r [6], c);
		Debug.DrawLine (r [6], r [7], c);
		Debug.DrawLine (r [7], r [4], c);
		
		Debug.DrawLine (r [4], r [0], c);
		Debug.DrawLine (r [5], r [1], c);
		Debug.DrawLine (r [6], r [2], c);
		Debug.DrawLine (r [7], r [3], c);
	}
	
	/// <summary>
	/// World-space square on the XZ plane; as in the transform version, edge is half the side.
	/// </summary>
	public static void drawSquare (Vector3 p, float edge, Color c)
	{
		Vector3 dx = new Vector3 (edge, 0, 0);
		Vector3 dy = new Vector3 (0, 0, edge);
		Vector3 p1 = p - dx - dy;
		Vector3 p2 = p + dx - dy;
		Vector3 p3 = p + dx + dy;
		Vector3 p4 = p - dx + dy;
		
		Debug.DrawLine (p1, p2, c);
		Debug.DrawLine (p2, p3, c);
		Debug.DrawLine (p3, p4, c);
		Debug.DrawLine (p4, p1, c);
	}
		
	public static void drawSquare (Transform t, Vector3 p, int edge, Color c)
	{
		Vector3 dx = t.TransformDirection (new Vector3 (edge, 0, 0));
		Vector3 dy = t.TransformDirection (new Vector3 (0, 0, edge));

		// p is given in t's local space; the corner offsets dx and dy were already turned into
		// world directions.
		p = t.TransformPoint (p);
		Vector3 p1 = p - dx - dy;
		Vector3 p2 = p + dx - dy;
		Vector3 p3 = p + dx + dy;
		Vector3 p4 = p - dx + dy;
		
		Debug.DrawLine (p1, p2, c);
		Debug.DrawLine (p2, p3, c);
		Debug.DrawLine (p3, p4, c);
		Debug.DrawLine (p4, p1, c);
	}
	/// <summary>
	/// Works on a copy of v and returns it; the caller's vector is unchanged.
	/// </summary>
	public static Vector3 Abs (Vector3 v)
	{
		v.x = Mathf.Abs (v.x);
		v.y = Mathf.Abs (v.y);
		v.z = Mathf.Abs (v.z);
		return v;
	}



	
	public static void moveObjects (Vector3 np, Quaternion nq, Transform main, Transform a1, Transform a2, Transform a3, Transform a4)
	{

		Quaternion relativeRotation=new Quaternion();
		
		// a1's rotation relative to main must be read before main is rotated, or the offset would
		// be lost.
		Quaternion invRot1 = Quaternion.Inverse(main.rotation);
		
		if(a1!=null){
			relativeRotation = invRot1 * a1.rotation;
		}
		
		main.position=np;
		main.rotation=nq;

		// Clears velocities so the moved body does not keep its earlier motion.
		if(main.rigidbody!=null){
		main.rigidbody.velocity=Vector3.zero;
		main.rigidbody.angularVelocity=Vector3.zero;
		}


		if(a1!=null){
			a1.position=np;
			// a1 is placed at np, the same point as main, and keeps its rotation offset: nq *
			// inverse(old main) * old a1.
			a1.rotation = nq * relativeRotation;

			if(a1.rigidbody!=null){
			a1.rigidbody.velocity=Vector3.zero;
			a1.rigidbody.angularVelocity=Vector3.zero;
			}

		}
	}
	/// <summary>
	/// Truncates each coordinate toward zero, then removes the remainder to reach a multiple of
	/// stepPosition; because C# % keeps the sign, negatives also move toward zero. Example: (7.9,
	/// -7.9, 3) with step 5 gives (5, -5, 0). A step of 0 throws DivideByZeroException.
	/// </summary>
	public static Vector3 intVector (Vector3 p, int stepPosition)
	{
		int x = (int)p.x;
		int y = (int)p.y;
		int z = (int)p.z;
		
		if (stepPosition != 1) {
			x = x - (x % stepPosition);
			y = y - (y % stepPosition);
			z = z - (z % stepPosition);
		}
		
		p = new Vector3 (x, y, z);
		
		return p;
	}
	/// <summary>
	/// Each component is uniform between 0 and the matching size component, inclusive.
	/// </summary>
	public static Vector3 randomVector (Vector3 size)
	{
		return new Vector3 (UnityEngine.Random.value * size.x, UnityEngine.Random.value * size.y, UnityEngine.Random.value * size.z);
	}
	/// <summary>
	/// Returns the largest absolute component; on ties a later component wins, so (2,2,1) returns
	/// y.
	/// </summary>
	public static float maxCoordinate (Vector3 v)
	{
		v = Abs (v);
		if (v.x > v.y) {
			if (v.x > v.z) {
				return v.x;
			} else {
				return v.z;
			}
		} else {
			if (v.y > v.z) {
				return v.y;
			} else {
				return v.z;
			}
		}
	}
	/// <summary>
	/// Adds a random extent, snapped down to multiples of stepSize, to minSize. Example: min 1, max
	/// 11, step 5 yields 1, 6 or 11 on each axis.
	/// </summary>
	public static Vector3 randomSize (Vector3 minSize, Vector3 maxSize, int stepSize)
	{
		Vector3 dimR = maxSize - minSize;
		dimR = randomVector (dimR);
		dimR = intVector (dimR, stepSize);
		dimR = dimR + minSize;
		return dimR;
	}
	public static bool checkDimLessEqualThan (Vector3 a, Vector3 b)
	{
		return (a.x <= b.x && a.y <= b.y && a.z <= b.z);
	}
	public static bool checkDimLessThan (Vector3 a, Vector3 b)
	{
		return (a.x < b.x && a.y < b.y && a.z < b.z);
	}
	public static bool checkGreaterLessThan (Vector3 a, Vector3 b)
	{
		return (a.x > b.x && a.y > b.y && a.z > b.z);
	}
	public static void swap (ref float a,ref float b)
	{
		float temp = a;
		a = b;
		b = temp;
	}
	public static void swap (ref int a,ref int b)
	{
		int temp = a;
		a = b;
		b = temp;
	}
	public static void swap (ref Vector3 a,ref Vector3 b)
	{
		Vector3 temp = a;
		a = b;
		b = temp;
	}
	/// <summary>
	/// v must hold at least one point. Each axis is tracked on its own, so minp and maxp are
	/// corners of the box around the points and need not be input points.
	/// </summary>
	public static void findMinMax (out Vector3 minp, out Vector3 maxp,Vector3[] v)
	{
		Vector3 minf = v [0];
		Vector3 maxf = v [0];
		for (int i = 0; i < v.Length; i++) {
			Vector3 c = v [i];
			if (minf.x > c.x) {
				minf.x = c.x;
			}
			if (maxf.x < c.x) {
				maxf.x = c.x;
			}
			if (minf.y > c.y) {
				minf.y = c.y;
			}
			if (maxf.y < c.y) {
				maxf.y = c.y;
			}
			
			if (minf.z > c.z) {
				minf.z = c.z;
			}
			if (maxf.z < c.z) {
				maxf.z = c.z;
			}
			
		}
		minp = minf;
		maxp = maxf;
	}
	/// <summary>
	/// Yields every (a,b) pair with both ranges inclusive, a in the outer loop. Example: (0,1,5,6)
	/// gives (0,5),(0,6),(1,5),(1,6). It yields nothing if sa&gt;ea or sb&gt;eb.
	/// </summary>
	public static IEnumerable count (int sa, int ea, int sb, int eb)
	{
		for (int j=sa; j<=ea; j++) { 
			for (int i=sb; i<=eb; i++) {
				CoupleI c=new CoupleI();
				c.a=j;
				c.b=i;
                yield return c;
			}
		}
		
	}
	
	/// <summary>
	/// 0-9 return digits and 10 upward count from 'a', so 10 gives 'a' and 35 gives 'z'; negatives
	/// give '?'.
	/// </summary>
	public static char getSingleCharFromNumber (int i)
	{
		if (i < 0) {
			return '?';
		}
		if (i < 10) {
			return i.ToString () [0];
		} else {
			byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes ("a");
			asciiBytes [0] += (byte)(i - 10);
			Char[] asciiChars = System.Text.Encoding.ASCII.GetChars (asciiBytes);
			return asciiChars [0];
		}
	}


	/// <summary>
	/// Checks t itself first, then its active descendants, and returns the first exact name match
	/// or null.
	/// </summary>
	public static Transform FindDescendant(Transform t, string name)
	{
		Transform[] r=t.GetComponentsInChildren<Transform>();
		foreach (Transform s in r) {
			if (s.name==name) {
				return s;
			}
		}
		return null;
	}


    /// <summary>
    /// Counts matches in one pass, then fills an array of exactly that size in a second pass. Both
    /// passes must use the same test. With startsWith set, a name matches when it begins with the
    /// given text.
    /// </summary>
    public static Transform[] findObject(string name, System.Type type, Transform parent, bool includeInactive, bool startsWith)
    {
		

		
		int len;
		int counter = 0;
		if(parent!=null){
			Component[] obj=parent.GetComponentsInChildren(type,includeInactive);
			// A null name skips filtering and returns every found component's transform.
			if(name!=null){
				for(int i=0;i<obj.Length;i++){
					if (startsWith==false){
						if(obj[i].transform.name==name){
							counter++;
						}
					}
					else{
						// IndexOf equal to 0 means the name begins with the text; an empty name
						// therefore matches every object.
						if (obj[i].transform.name.IndexOf(name)==0){
							counter++;
						}
					}
				}
				// The array size comes from the count pass, so this second pass must apply the
				// identical test.
				Transform[] ret=new Transform[counter];
				counter=0;
				for(int i=0;i<obj.Length;i++){
					if (startsWith==false){
						if(obj[i].transform.name!=name)continue;
					}
					else{
						if (obj[i].transform.name.IndexOf(name)!=0)continue;
					}
					ret[counter++]=obj[i].transform;
				}
				
				return ret;
			}
			else{
				len=obj.Length;
				Transform[] ret=new Transform[len];
				for(int i=0;i<len;i++){
					ret[i]=obj[i].transform;
				}
				return ret;
			}
		}
		else{
			// Without a parent the search covers the whole scene, and includeInactive and
			// startsWith are not used.
			UnityEngine.Object[] obj=GameObject.FindObjectsOfType(type);
			if(obj==null){
				MonoBehaviour.print("no obj found "+type);
			}

			if(name!=null){
				for(int i=0;i<obj.Length;i++){
					Component comp=obj[i] as Component;
					if(comp.transform.name==name){
						counter++;
					}
					
				}
				Transform[] ret=new Transform[counter];
				counter=0;
				for(int i=0;i<obj.Length;i++){
					Component comp=obj[i] as Component;
					if(comp.transform.name!=name)continue;
					ret[counter++]=comp.transform;
				}
				
				return ret;
			}
			else{
				len=obj.Length;
				Transform[] ret=new Transform[len];
				for(int i=0;i<len;i++){
					Component comp=obj[i] as Component;
					ret[i]=comp.transform;
				}
				return ret;
			}
		}
	}


    /// <summary>
    /// Exact name match only; returns the first hit in search order or null when nothing matches.
    /// </summary>
    public static Transform findSingleObject(string name, System.Type type, Transform parent, bool includeInactive)
    {
		Transform[] obj = findObject(name, type, parent, includeInactive, false);


		if (obj.Length == 0)
        {
            return null;
        }
        else
        {
            return obj[0];
        }
    }
	/// <summary>
	/// Restrict the line attaching to extremes the specified amount of unit obtaning the restricted line .
	/// </summary>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="amount">Amount.</param>
	public static void restrictLine(ref Vector3 p1,ref Vector3 p2,float amount) {
		// Moves each end toward the other by amount. Example: (0,0,0) to (10,0,0) with amount 2
		// gives (2,0,0) and (8,0,0). An amount above half the length makes the ends cross, and
		// equal points stay put because the normalized zero vector is zero.
		Vector3 dir=p2-p1;
		Vector3 normal=dir.normalized;
		p1=p1+normal*amount;
		p2=p2-normal*amount;
	}

    public static void handleBilboard(Transform target, Transform obj, Camera c, Vector2 positionRespectCameraView)
    {
        // The offset is added in camera space, so it is measured in world units along the camera's
        // right and up axes.
        Vector3 viewframe = c.worldToCameraMatrix.MultiplyPoint3x4(obj.position);
        viewframe.x += positionRespectCameraView.x;
        viewframe.y += positionRespectCameraView.y;

        Vector3 position = c.cameraToWorldMatrix.MultiplyPoint(viewframe);

        target.position = position;
        // Faces target along the line from the camera through it, using the camera's up.
        target.rotation = Quaternion.LookRotation(position - c.transform.position, c.transform.up);
    }

	public static void handleGuiObject (Transform target, Transform obj, Camera c, Vector2 positionRespectCameraView)
	{
		// Works in viewport coordinates, where 0..1 covers the screen, and z is zeroed, so
		// target's position must be in that space.
		Vector3 viewframe = c.WorldToViewportPoint (obj.position);
		viewframe.x += positionRespectCameraView.x;
		viewframe.y += positionRespectCameraView.y;
		viewframe.z = 0;
		
		Vector3 delta = target.position - viewframe;
		// A jump above 0.05 on any axis snaps at once; a smaller gap moves a quarter of the way
		// per call. Example: x 0.5 toward 0.54 becomes 0.51.
		if (Mathf.Abs (delta.x) > 0.05f || Mathf.Abs (delta.y) > 0.05f || Mathf.Abs (delta.z) > 0.05f) {
			target.position = viewframe;
		} else {
			
			target.position = (3 * target.position + viewframe) / 4f;
		}
	}
	
	/// <summary>
	/// Coroutine to run with StartCoroutine: after 2 seconds and one frame it fades every light and
	/// the ambient colour linearly to zero over 3 seconds, then waits 1 more second.
	/// </summary>
	public static IEnumerator turnOffLight ()
	{
		yield return new WaitForSeconds(2.0f); // wait 2 seconds
		yield return 0; // skip a frame
		
		int i=0;
		float duration=3.0f;
		
		float t=Time.time;
		float endGameTime=t+duration;
		
		// Lights and intensities are captured once, so lights created during the fade are not
		// dimmed.
		UnityEngine.Object[] lights=UnityEngine.Object.FindObjectsOfType(typeof(Light));
		float[] intensity=new float[lights.Length];
		
		for (i=0; i<lights.Length; i++) {
			Light light=(Light)lights[i];
			
			intensity[i]=light.intensity;
		}
		
		
		Color ambientLightIntensity=RenderSettings.ambientLight;
		
		endGameTime=t+duration;
		while (true) {
			t=Time.time;

			// p falls from 1 to 0 over the fade; 1.5 s in, lights run at half their captured
			// intensity.
			float p=(endGameTime-t)/duration;
			
			if(p<0){
				p=0;
			}


			RenderSettings.ambientLight=ambientLightIntensity*p;
			
			for (i=0; i<lights.Length; i++) {
				Light light=(Light)lights[i];
				
				light.intensity=intensity[i]*p;
			}
			
			yield return 0;
			
			// The check comes after the frame is applied, so the last frame sets p clamped to 0
			// and everything ends fully dark.
			if (t>endGameTime)	break;
		}
		yield return new WaitForSeconds(1.0f);
		
	}


	/// <summary>
	/// Builds the path from the root down with slashes on both ends. Example: leaf under a under
	/// root gives "/root/a/leaf/".
	/// </summary>
	public static string getPathFromRootToObject (Transform t)
	{
		string s = string.Empty;
		while (t != null) {
			s = t.name + "/" + s;
			if (t == t.parent)
				break;
			t = t.parent;
		}
		s = "/" + s;
		return s;
		
	}
	
	
	/// <summary>
	/// Returns t's path below reference without reference's own name, in the form Transform.Find
	/// accepts. Example: R/A/B gives "A/B". t must lie under reference; otherwise the walk passes
	/// the root and reading the name of null throws.
	/// </summary>
	public static string getPathToChildren (Transform reference, Transform t)
	{
		string s = string.Empty;
		if (t == reference)
			return string.Empty;
		while (t != reference) {
			if(s!=string.Empty){
				s = "/" + s;
			}
			s = t.name + s;
			t = t.parent;
		}
		return s;
		
	}
	
	
	public static void bestTarget ()
	{
		
		
	}
	
	public static Color randomColor ()
	{
		return new Color (UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
	}

	/// <summary>
	/// Includes colliders on t itself and on its active descendants.
	/// </summary>
	public static Collider[] getAllColliders (Transform t)
	{
		Component[] cs=t.GetComponentsInChildren(typeof(Collider));

		Collider[] ret=new Collider[cs.Length];

		for(int i=0;i<cs.Length;i++){
			ret[i]=cs[i] as Collider;
		}
		return ret;
	}

	public static Dictionary<Collider,int> getAllCollidersDict (Transform t)
	{
		Component[] cs=t.GetComponentsInChildren(typeof(Collider));
		
		Dictionary<Collider,int> ret=new Dictionary<Collider, int>();
		
		for(int i=0;i<cs.Length;i++){
			// The value is always 1; the dictionary serves as a set for fast collider membership
			// checks.
			ret[cs[i] as Collider]=1;
		}
		return ret;
	}



	public static  void drawLines (Vector3[] v,Color c)
	{
		int i=0;
		for (i=0; i<v.Length - 1; i++) {
			Debug.DrawLine (v [i], v [i + 1], c);
		}
	}

	/// <summary>
	/// Checks t first, then each ancestor in turn, and returns the nearest match or null.
	/// </summary>
	public static T getComponentInParent<T>(Transform t)where T:Component
	{
		T r = null;
		while(t!=null)
		{
			r=t.GetComponent<T>();
			if(r!=null)
			{
				break;
			}
			t=t.parent;
		}
		return r;
	}
	
	
	public class DictProperies : Dictionary<string,string>
	{
	}
	
	
	public class PlayerInfo
	{
		public string name=string.Empty;
		public int vitality =100;
		
		public DictProperies properties=new DictProperies();
		public int data1;
	}

	/// <summary>
	/// Copies world position and rotation from src onto dst, then recurses into each child of dst
	/// that has a direct child of src with the same name; unmatched children keep their pose.
	/// </summary>
	public void CopyTransformsRecurse (Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;

		// Children are handled after their parent, because moving the parent drags them along;
		// their own copied world poses are set afterwards and stay.
		foreach (Transform child in dst)
		{
			// Match the transform with the same name
			var curSrc = src.Find (child.name);
			if (curSrc)
				CopyTransformsRecurse (curSrc, child);
		}
	}
}
