/*
 * Turns mesh triangles into per-row x ranges along integer z rows, and walks the meshes under a
 * transform, handing each triangle to a callback in a destination transform's local space.
 * drawMeshes visits every Transform under a root. For each one, drawMesh maps the mesh's vertices
 * into destination space through getTransformedVertices and then calls the delegate once per index
 * triple. storeTriangleBorder resets a MeshBorderData and passes the triangle's three edges to
 * storeBorder, which widens borderMin and borderMax for each z row an edge crosses and tracks minZ
 * and maxZ. BorderPoints.addPoints then copies rows minZ..maxZ out as one point list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DrawMesh {

	public class BorderPoints {
		/// <summary>
		/// Each entry is a separate point list, and both overloads store new arrays, so later
		/// changes to a caller's array or to a reused MeshBorderData leave stored entries
		/// unchanged.
		/// </summary>
		public List<Vector3[]> data = new List<Vector3[]> ();

		public void addPoints(Vector3[] el) {
			Vector3[] a = new Vector3[el.Length];
			el.CopyTo (a,0);
			data.Add (a);
		}
		public void addPoints(MeshBorderData b) {
			// The output holds the min-border points for rows minZ..maxZ followed by the
			// max-border points for the same rows. For example, minZ 3 and maxZ 5 give 6 points:
			// borderMin[3..5], then borderMax[3..5].
			int len = b.maxZ - b.minZ + 1;
			Vector3[] points = new Vector3[len*2];
			int a = 0;
			
			for (int i = b.minZ; i <= b.maxZ; i++, a++) {
				points[a] = b.borderMin[i];
			}
			for (int i = b.minZ; i <= b.maxZ; i++, a++) {
				points[a] = b.borderMax[i];
			}
			data.Add (points);
		}
		
		public void clear() {
			data.Clear();
		}
		
	}

	public class MeshBorderData {
		public Vector3[] borderMin;
		public Vector3[] borderMax;
		/// <summary>
		/// Set by storeTriangleBorder to -normal.x/normal.y of the last triangle stored.
		/// </summary>
		public float increaseZonX;

		public int minZ;
		public int maxZ;
		
		
		/// <summary>
		/// With 2048 rows, storeBorder needs every truncated z to fall in 0..2047, or the array
		/// access throws.
		/// </summary>
		public MeshBorderData() {
			borderMin = new Vector3[2048];
			borderMax = new Vector3[2048];
		}
		
		/// <summary>
		/// Marks every row as empty by putting x=+10000 in borderMin and x=-10000 in borderMax, so
		/// the first point stored in a row wins both comparisons in storeBorder.
		/// </summary>
		public void clearBorder() {
			int i = 0;
			
			Vector3 minA = new Vector3 (-10000f, 0, 0);
			Vector3 maxA = new Vector3 (10000f, 0, 0);
			
			
			for(i = 0; i<borderMin.Length; i++) {
				borderMin[i] = maxA;
				borderMax[i] = minA;
				
			}
		}

	}



	public static void swap(ref Vector3 v1, ref Vector3 v2) {
		Vector3 t = v1;
		v1 = v2;
		v2 = t;
	}


	public static void getTransformedVertices (out Vector3[] v, Transform reference, Transform t) {
		MeshFilter mf = (MeshFilter)t.GetComponent(typeof(MeshFilter));
		Mesh m = mf.mesh;
		v = null;
		if(m == null) {
			return;
		}
		// In Unity, m.vertices returns a fresh array, so overwriting its entries leaves the mesh
		// untouched.
		v = m.vertices;
		int a;
		for(a = 0; a<v.Length; a++) {
			Vector3 abs = t.TransformPoint(v[a]); 
			Vector3 destinationT = reference.InverseTransformPoint(abs);
			v[a] = destinationT;
		}
	}

	/// <summary>
	/// Orders the ends by z, widens minZ and maxZ with their truncated z, then steps one row at a
	/// time. For v1=(0,0,2) and v2=(4,0,4), zd becomes (2,0,1): rows 2 and 3 receive x 0 and 2, and
	/// row 4 receives v2 at x 4. Returns 1 for a stepped edge and 0 for a flat one.
	/// </summary>
	public static int storeBorder(Vector3 v1, Vector3 v2, MeshBorderData b) {
		Vector3[] minBorder = b.borderMin;
		Vector3[] maxBorder = b.borderMax;
		
		if (v1.z > v2.z) {
			swap (ref v1, ref v2);
		}
		if (v1.z < b.minZ) {
			b.minZ = (int)v1.z;
		}
		if (b.maxZ < v2.z) {
			b.maxZ = (int)v2.z;
		}
		
		
		Vector3 zd = (v2 - v1);
		int zs = (int)v1.z;
		int ze = (int)v2.z;
		
		Vector3 startPoint = v1;
		Vector3 endPoint = v1;
		
		// A nearly flat edge in z only widens row zs with its two ends, and returns 0.
		if (zd.z <= 0.01f) {
			if (v2.x < v1.x) {startPoint = v2;} else {endPoint = v2;}
			if (minBorder [zs].x > startPoint.x) {
				minBorder [zs] = startPoint;
			}
			if (maxBorder [zs].x < endPoint.x) {
				maxBorder [zs] = endPoint;
			}
			return 0;
		}
		// Dividing by the z span makes zd the change per unit of z, so each loop pass lands on the
		// next row.
		zd /= zd.z;
		
		for (; zs < ze; zs++) {
			if (minBorder [zs].x > startPoint.x) {
				minBorder [zs] = startPoint;
			}
			
			if (maxBorder [zs].x < endPoint.x) {
				maxBorder [zs] = endPoint;
			}
			startPoint += zd;
			endPoint += zd;
		}
		
		// The loop stops before ze, so the end row is set from v2 itself.
		if (minBorder [ze].x > v2.x) {
			minBorder [ze] = v2;
		}
		if (maxBorder [ze].x < v2.x) {
			maxBorder [ze] = v2;
		}
		return 1;
	}

	/// <summary>
	/// A zero-area triangle, or one whose normal has no y part, returns 0 before clearBorder runs,
	/// so b keeps its previous rows. Otherwise minZ and maxZ start inverted so the first edge sets
	/// both, and the result counts the non-flat edges, from 0 to 3.
	/// </summary>
	public static int storeTriangleBorder(Vector3 vh1, Vector3 vh2, Vector3 vh3, MeshBorderData b) {
		
		
		Vector3 newVec = Vector3.Cross (vh2 - vh1, vh3 - vh1);
		
		
		if (newVec.magnitude == 0) {
			return 0;
		}
		
		newVec.Normalize ();
		
		if(Mathf.Abs(newVec.y) == 0.0f) {
			return 0;
		}
		
		b.increaseZonX = -1 * newVec.x / newVec.y;
		b.clearBorder ();
		
		b.minZ = 10000;
		b.maxZ = -10000;
		
		int cnt = storeBorder (vh1, vh2, b);
		cnt += storeBorder (vh2, vh3, b);
		cnt += storeBorder (vh3, vh1, b);
		return cnt;
		
	}

	public static int tr1 = -1;
	public static int tr2 = -1;

	/// <summary>
	/// The three vertices arrive already in destination's local space; data is passed through
	/// unchanged.
	/// </summary>
	public delegate void DrawTriangleFunction(Vector3 v1, Vector3 v2, Vector3 v3, 
	                                          Mesh meshToRender, 
	                                          Transform destination, 
	                                          Transform objectToRender, 
	                                          UnityEngine.Object data);
	
	/// <summary>
	/// Returns silently when trs has no MeshFilter or mesh; each group of three entries in
	/// triangles is one triangle.
	/// </summary>
	public static void drawMesh(Transform trs, 
	                            Transform destination, 
	                            UnityEngine.Object data, 
	                            DrawTriangleFunction drawTrangle) {
		
		MeshFilter mf = trs.GetComponent<MeshFilter> ();
		if (mf == null) {
			return;
		}
		Mesh m = mf.mesh;
		
		if (m == null) {
			return;
		}
		
		Vector3[] v;
		
		
		DrawMesh.getTransformedVertices (out v, destination, trs);
		
		
		int a = 0;
		
		int[] triangles = m.triangles;
		
		
		
		for (a = 0; a < triangles.Length; a += 3) {
			drawTrangle (v [triangles [a]], v [triangles [a + 1]], v [triangles [a + 2]], m, destination, trs,data);
			
		}
		
	}
	
	public static void drawMeshes(Transform tt, 
	                              Transform destination, 
	                              UnityEngine.Object data,
	                              DrawTriangleFunction drawTrangle) {
		// GetComponentsInChildren includes tt itself, so the root's own mesh is drawn too;
		// transforms without a MeshFilter are skipped inside drawMesh.
		Transform[] trs = tt.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in trs) {
			drawMesh(t, destination, data,drawTrangle);
		}
		
	}

}
