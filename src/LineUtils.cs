/*
 * Provides geometric queries: a segment intersection test in the XZ plane and an even-odd
 * point-in-polygon test built on it, nearest-hit raycast helpers, and a ray test against a thin
 * box around a point. The raycast helpers can skip two transforms or return the hit in a
 * transform's local space. They chain as follows: LocalLocal turns a local ray into world space
 * and calls GlobalLocal, which calls GlobalGlobal and then maps the hit's point and normal into
 * local space. The toDebug flags and Utils.toDebug only draw lines and log values.
 */
using UnityEngine;


public class LineUtils  
{
	/// <summary>
	/// Ignores y. It finds t2, the fraction along segment 2 where it meets segment 1's line, and
	/// the result's y comes from segment 2. For s1 from (0,0,0) to (0,0,2) and s2 from (-1,0,1) to
	/// (1,0,1): m1=0, tD=-2, t2=0.5, and the intersection is (0,0,1).
	/// </summary>
	public static bool pointsIntersectXZ( Vector3 s1Start, Vector3 s1End, Vector3 s2Start, Vector3 s2End, out Vector3 intersection, out bool onBorder, bool toDebug) {
		
	
		onBorder = false;
		intersection = Vector3.zero;
		
		Vector3 d1 = (s1End - s1Start);
		Vector3 d2 = (s2End - s2Start);

		float t2 = -1.0f;
		
		if (d1.z != 0) {
			float m1 = d1.x / d1.z;
			

			float tD = d2.z * m1 - d2.x;
			
			// tD of zero means the two lines are parallel in XZ.
			if ( tD == 0) 
				return false;

			t2 = ((s2Start.x - s1Start.x - (s2Start.z-s1Start.z) * m1)) / tD;
		} else if (d2.z!=0) {
			t2 = (s1Start.z - s2Start.z)/d2.z;
		} else return false;
		
		if(t2<0.0f || t2>1.0f) return false;
		
		intersection = s2Start+d2*t2;
		
		// t2 only places the point on segment 2, so the point must also fall inside segment 1's x
		// and z extent.
		if (s1Start.x<s1End.x) {
			if (intersection.x<s1Start.x || s1End.x<intersection.x)  {
				if (toDebug) {
					Debug.Log (1);
				}
				return false;
			}
		} else {
			if (intersection.x < s1End.x || s1Start.x<intersection.x) {
				if (toDebug) {
					Debug.Log (2);
				}
				return false;
			}
		}
		if (s1Start.z<s1End.z) {
			if (intersection.z<s1Start.z || s1End.z<intersection.z)  {
				if (toDebug) {
					Debug.Log (3);
				}
				return false;
			}
		} else {
			if (intersection.z < s1End.z || s1Start.z<intersection.z) {
				if(toDebug) {
					Debug.Log(s1Start.z + " " + s1End.z);
				}
				return false;
			}
		}
		
		if(toDebug) {
			Debug.DrawLine(s1Start, s1Start+d1, Color.blue);
			Debug.DrawLine(s2Start, s2Start+d2, Color.blue );
			Debug.Log(intersection);
			Debug.Log(t2);
			Debug.Log("a1 = newVector3" + s1Start +", a2 = newVector3" + s1End +", b1 = newVector3" + s2Start + ",b2 = newVector3 " + s2End + ",");
		}
		
		// onBorder is true only when the point is exactly at an end of segment 2.
		onBorder = (t2 == 0 || t2 == 1);
		return true;
	}

	/// <summary>
	/// Casts a 100-unit segment in +x from el and counts the edges it crosses; an odd count means
	/// inside. Points more than 100 units left of an edge miss it, and an empty array returns
	/// false.
	/// </summary>
	public static bool isPointInsideVerticesXZ(Vector3 el, Vector3[] vertices, bool toDebug) {
		int i = vertices.Length-1;
		int cnt = 0;
		
		Vector3 diff = el + new Vector3(100,0,0);
		
		if (toDebug) {
			Debug.DrawLine(el, diff, Color.red);
		}
		
		// Only consecutive pairs are tested, so a closed outline needs its first vertex repeated
		// at the end.
		for(int j = 0; j <i; j++ ) {
			
			Vector3 intersecting;
			bool onBorder;
			
			
			bool b = pointsIntersectXZ(el, diff, vertices[j], vertices[j+1], out intersecting, out onBorder, false);
			
			if (b == false) {
				continue;
			}
			
			cnt ++;
		}
		if (toDebug) {
			Debug.Log (cnt);
		}
		
		if (cnt % 2 == 0) {
			return false;
		}
		
		if (toDebug) {
			Debug.Log ("Intersect");
		}
		return true;
		
	}

	/// <summary>
	/// The cast always reaches 1000 units, and maxDistance only filters the hits. On false, hit
	/// keeps its other fields with distance -10; among equal distances the first hit stays.
	/// </summary>
	public static bool findMinLinearContactGlobalGlobalExcept(ref RaycastHit hit, Ray ray, float maxDistance, int flag, Transform except1, Transform except2) {
		hit.distance = -10;
		RaycastHit[] rs = Physics.RaycastAll (ray, 1000, flag);
		int a;
		int minIndex = -1;
		// Keeps the nearest qualifying hit, since RaycastAll does not sort its results.
		for(a = 0; a<rs.Length; a++) {
			if (rs[a].transform == except1) 
				continue;
			if (rs[a].transform == except2) 
				continue;
			
			if(rs[a].distance > maxDistance)
				continue;
			
			if(minIndex != -1 && rs[a].distance >= rs[minIndex].distance)
				continue;
			
			minIndex = a;
		}
		if(minIndex!= -1) {
			hit = rs[minIndex];
			return true;
		}
		return false;
	}

	public static bool findMinLinearContactGlobalGlobal(ref RaycastHit hit, Ray ray, int flag) {
		hit.distance = -10;
		RaycastHit[] rs = Physics.RaycastAll (ray, 1000, flag);
		int a;
		int minIndex = -1;
		float minLength = 10000f;
		// Hits at or under the running minimum replace it, so among equal distances the later hit
		// wins.
		for(a = 0; a<rs.Length; a++) {
			if(rs[a].distance > minLength)
				continue;
			
			minLength = rs[a].distance;
			minIndex = a;
		}
		if(minIndex!= -1) {
			hit = rs[minIndex];
			return true;
		}
		return false;
	}

	public static bool findMinLinearContactGlobalGlobal(ref RaycastHit hit, Vector3 p1, Vector3 dir, int flag) {
		hit.distance = -10;
		// The ray length is dir.magnitude, so dir sets both the direction and the range: (0,0,5)
		// checks 5 units.
		RaycastHit[] rs = Physics.RaycastAll (p1, dir, dir.magnitude, flag );
		int a;
		int minIndex = -1;
		float minLength = 10000f;
		for(a = 0; a<rs.Length; a++) {
			if(rs[a].distance > minLength)
				continue;
			
			minLength = rs[a].distance;
			minIndex = a;
		}
		if(minIndex!= -1) {
			hit = rs[minIndex];
			return true;
		}
		return false;
	}
	
	public static bool findMinLinearContactGlobalLocal(ref RaycastHit hit, Transform t, Vector3 p1, Vector3 dir, int flag) {
		if(findMinLinearContactGlobalGlobal(ref hit, p1, dir, flag)) {
			Vector3 el = t.InverseTransformPoint(hit.point);
			hit.point = el;
			// InverseTransformDirection ignores scale, so the returned normal stays unit length.
			el = t.InverseTransformDirection(hit.normal);
			hit.normal = el;
			return true;
		}
		return false;
	}
	
	public static bool findMinLinearContactLocalLocal(ref RaycastHit hit, Transform t, Vector3 p1, Vector3 dir, int flag) {
		p1 = t.TransformPoint(p1);
		// TransformDirection keeps dir's length, so the range is the local length of dir.
		dir = t.TransformDirection(dir);
		return findMinLinearContactGlobalLocal(ref hit, t, p1, dir, flag);
	}

	public static void findSideContacts(Transform ctransform, Vector3 sideCollisionMin, Vector3 sideCollisionMax, ref RaycastHit minHit, ref RaycastHit maxHit, int layer) {
		Vector3 globPos = ctransform.position;
		
		Vector3 vMin = ctransform.TransformDirection(sideCollisionMin);
		Vector3 vMax = ctransform.TransformDirection(sideCollisionMax);
		
		Debug.DrawLine (globPos, globPos + vMin, Color.red);
		Debug.DrawLine (globPos, globPos + vMax);
		
		// The results are ignored; a side that finds nothing keeps distance -10 in its hit.
		findMinLinearContactGlobalLocal(ref minHit, ctransform, globPos, vMin, layer);
		findMinLinearContactGlobalLocal(ref maxHit, ctransform, globPos, vMax, layer);
	}
	
	
	/// <summary>
	/// Uses a 1000-wide box that is flat along axis mainDirection (0 for x, 1 for y, any other
	/// value for z) as a plane patch through center. The Ray normalizes rayDir, so distance is in
	/// world units, and a hit farther than rayDir.magnitude is rejected.
	/// </summary>
	public static bool simplePlaneIntersection(out Vector3 i, out float distance, Vector3 rayStart, Vector3 rayDir, Vector3 center, int mainDirection) {
		
		i = Vector3.zero;
		Bounds fb;
		
		
		Ray r = new Ray(rayStart, rayDir);
		
		
		
		if (mainDirection == 0) {
			fb = new Bounds(center, new Vector3( 0,1000,1000 ));
		} else 	if (mainDirection == 1) {
			fb = new Bounds(center, new Vector3( 1000,0,1000 ));
		} else {
			fb = new Bounds(center, new Vector3( 1000,1000,0 ));
		}
		if (Utils.toDebug) {
			Utils.drawBound(fb, Color.white);
			Debug.DrawRay(r.origin, r.direction, Color.red);
		}
		bool b = fb.IntersectRay(r, out distance);
		if ( !b ) {
			return false;
		}
		if (distance < 0) {
			return false;
		}
		
		float dist = rayDir.magnitude;
		if (distance > dist) {
			return false;
		}
		
		i = r.GetPoint(distance);
		
		if (Utils.toDebug) {
			BoundUtils.printMM(fb);
			Debug.Log (i);
			Debug.Log (distance);
			Utils.drawCross (i, 4, Color.black);
		}
		return true;
	}

}
