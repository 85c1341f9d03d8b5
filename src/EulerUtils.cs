/*
 * Provides angle helpers for aiming and placing objects, in degrees. They cover the signed yaw and
 * pitch of a vector measured from +z, clamped aim offsets in a given frame, wrapped angle
 * differences, circle-centre geometry on the XZ plane, rotations that turn z toward a normal, and
 * a per-frame slerp toward a point. All methods are static and share only the constant
 * LookRotationYZRot. The Transform overloads move a world point or direction into the transform's
 * local space and then defer to the vector versions.
 */
using UnityEngine;

public class EulerUtils : MonoBehaviour {
	
	/// <summary>
	/// The quaternion product applies its right factor first: 90 degrees about x, then 180 degrees
	/// about z.
	/// </summary>
	public static Quaternion LookRotationYZRot =  Quaternion.AngleAxis (180,Vector3.forward)*Quaternion.AngleAxis (90,Vector3.right);
	
	public static bool inside(float angle, float start, float end) {

		return true;
	}

	/// <summary>
	/// Yaw in -180..180. Y is dropped, the angle is measured from +z, and it is negated when
	/// x&lt;0: (1,0,1) gives 45 and (-1,0,1) gives -45.
	/// </summary>
	public static float getAngleForward(Vector3 dest) {
		dest.y = 0;
		float a = Vector3.Angle (Vector3.forward, dest);
		if(dest.x<0) a = -a;
		return a;
	}

	/// <summary>
	/// Same computation as getAngleForward.
	/// </summary>
	public static float getAngleX(Vector3 dest) {
		dest.y = 0;
		float a = Vector3.Angle (Vector3.forward, dest);
		if(dest.x<0) a = -a;
		return a;
	}
	
	public static float getAngleX(Transform t, Vector3 dest) {
		dest = t.InverseTransformPoint(dest);
		return getAngleX (dest);
	}
	
	/// <summary>
	/// Pitch in -90..90. For example, (3,-4,0) has horizontal length 3 and height -4, giving about
	/// -53.13.
	/// </summary>
	public static float getAngleY(Vector3 dest) {
		float heigth = dest.y;
		// Compares the vertical part against the horizontal length, so the angle is the true
		// elevation.
		dest.y = 0;
		dest = new Vector3 (0, heigth, dest.magnitude);
		float angle = Vector3.Angle(Vector3.forward, dest);
		if(dest.y < 0) angle = -angle;
		return angle;
		
	}
	
	public static float getAngleY(Transform t, Vector3 dest) {
		dest = t.InverseTransformPoint(dest);
		return getAngleY (dest);
	}

	public static float getAngleYDiretion(Transform t, Vector3 dest) {
		// InverseTransformDirection ignores t's position, so this measures a direction against t's
		// orientation only.
		dest = t.InverseTransformDirection(dest);
		return getAngleY (dest);
	}
	
	/// <summary>
	/// Dot products give dest's components along x, y and z. ZX is the yaw of (z0,0,z2), and ZY is
	/// the pitch of z1 against that horizontal length.
	/// </summary>
	public static void getAnglesOnZ(out float ZX, out float ZY, Vector3 dest, Vector3 x, Vector3 y, Vector3 z) {
		
		float z0 = Vector3.Dot (dest, x);
		float z1 = Vector3.Dot (dest, y);
		float z2 = Vector3.Dot (dest, z);
		Vector3 zdest = new Vector3 (z0, 0, z2);
		
		dest = zdest;
		ZX = Vector3.Angle (Vector3.forward, dest);
		if (z0 < 0)
				ZX = -ZX;
		
		zdest = new Vector3 (0, z1, dest.magnitude);
		ZY = Vector3.Angle (Vector3.forward, zdest);
		if (z1 < 0)
				ZY = -ZY;
			

	}
	
	/// <summary>
	/// The target angles are clamped to their ranges before the actual angles are subtracted. For
	/// example, a target yaw of 70 with xAngleMax 45 and an actual yaw of 10 gives angleZX 35.
	/// </summary>
	public static void getAngleOnYForTargetDirection (out float angleZX, out float angleZY, Vector3 targetDirection, Vector3 actualDirection, Vector3 x, Vector3 y, Vector3 z, float xAngleMin, float xAngleMax, float yAngleMin, float yAngleMax ) {
		float targetZX, targetZY;
		getAnglesOnZ(out targetZX, out targetZY, targetDirection, x,y,z);
		
		float a,b;
		getAnglesOnZ (out a, out b, actualDirection, x,y,z);
		
		targetZX = Mathf.Min (xAngleMax, targetZX);
		targetZX = Mathf.Max (xAngleMin, targetZX);
		
		targetZY = Mathf.Min (yAngleMax, targetZY);
		targetZY = Mathf.Max (yAngleMin, targetZY);
		
		angleZX = targetZX - a;
		angleZY = targetZY - b;
	}
	
	
	public static float diffAngle(float a, float b) {
		
		// Values above 180 are wrapped: 350 becomes -10, so diffAngle(350,10) is 20.
		if (a > 180)
			a = a - 360;
		if (b > 180)
			b = b - 360;
		
		float c = b - a;
		c = Mathf.Abs (c);
		if (c > 180) {
			c = 360-c;
		}
		// The result lies in 0..180; for example, diffAngle(90,300) turns 300 into -60 and returns
		// 150.
		return c;
	}
	
	/// <summary>
	/// Returns an XZ vector of length r at heading a+90. With a=0 and r=2, the 90-degree turn about
	/// y takes (0,0,2) to (2,0,0).
	/// </summary>
	public static Vector3 getSegmentToCenterOfXYCircle(float a, float r ) {
		
		Quaternion q = Quaternion.AngleAxis (a+90, Vector3.up);
		Vector3 dest = q*new Vector3(0,0,r);
		
		return dest;
	}
	
	/// <summary>
	/// The sign of r picks the side of c. With a=0, r=2 gives c+(2,0,0), and r=-2 gives c-(2,0,0);
	/// r=0 takes the second branch and returns c.
	/// </summary>
	public static Vector3 getCenterOfXYCircle(Vector3 c, float a, float r) {
		Vector3 p2;
		
		Quaternion q; 
		
		if (r>0) q = Quaternion.AngleAxis (a-90, Vector3.up);
		else q = Quaternion.AngleAxis (a+90, Vector3.up);
		
		Vector3 dest = q*new Vector3(0,0,r);
		
		
		if (r > 0) p2 = c - dest;
		else {
			p2 = c + dest;
			r = -r;
		}
		return p2;
	}
	
	
	
	public static Quaternion orientateFollowingZAxisAndPosition(Vector3 origZAxis, Vector3 axis) {

			return Quaternion.FromToRotation (origZAxis, axis);
	}
	
	/// <summary>
	/// Moves t to point and turns it so its local +z runs along normal.
	/// </summary>
	public static void positionObjectOnContact(Transform t, Vector3 point, Vector3 normal) {
		t.position = point;
		t.rotation = orientateFollowingZAxisAndPosition (Vector3.forward, normal);
	}
	
	public static Quaternion LookRotationYZ(Vector3 y, Vector3 z) {
		// y becomes the forward axis and z the up hint, before the fixed LookRotationYZRot is
		// applied on the right.
		Quaternion q = Quaternion.LookRotation (y, z);
		
		return q*LookRotationYZRot;
	}
	
	/// <summary>
	/// The target is moved into parent space and made relative to obj.localPosition. A
	/// coordinateToAvoid of 0, 1 or 2 zeroes that axis, and a negative value skips the step. The
	/// return value reflects the gap measured before this frame's step and is true while that gap
	/// is 0.2 degrees or more.
	/// </summary>
	public static bool pointToTarget(Transform obj, Transform parent, Vector3 absDestination, float angularVelocity, int coordinateToAvoid) {

		if (parent != null) {
			absDestination = parent.InverseTransformPoint (absDestination);
		}
		absDestination -= obj.localPosition;
		
		if (coordinateToAvoid >= 0) {
			absDestination [coordinateToAvoid] = 0;
		}
		//target looking to Z axis
		Quaternion q = Quaternion.FromToRotation (Vector3.forward, absDestination);
		
		float t = Quaternion.Angle (obj.localRotation, q);
		
		// Seconds the turn of t degrees takes at angularVelocity degrees a second, so each frame
		// turns angularVelocity*deltaTime degrees; angularVelocity 0 makes rotationTime infinite.
		float rotationTime = t / angularVelocity;
		
		obj.localRotation = Quaternion.Slerp (obj.localRotation, q, (Time.deltaTime / rotationTime));
		
		if (Mathf.Abs (t) < 0.2f)
			return false;
		
		return true;
		
	}

	public static float rotationSpeedFromRadiusAndSpeed(float radius, float speed) {
		//Angular velocity = translation velocity / radius				
		if (radius < 0.01f) {
				radius = 0.01f;
		}
		// With the radius clamped to 0.01, speed 1 at radius 0 gives 100 radians per unit time.
		float angularVelocity = speed / radius;
		
		return angularVelocity;
	}
}
