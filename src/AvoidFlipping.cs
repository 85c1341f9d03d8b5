using UnityEngine;

/// <summary>
/// Keeps ctransform within maxAngle of world up and cancels strong upward motion. It runs every
/// physics step and on each hit against layer 8.
/// </summary>
public class AvoidFlipping : MonoBehaviour
{

    public Rigidbody crigidbody;
    public Transform ctransform;
    public float maxAngle;
    // Use this for initialization
    void Start()
    {
        // When ctransform is not set it falls back to the rigidbody's transform; crigidbody must
        // be assigned, since its upward speed is checked too.
        if (ctransform == null)
        {
            ctransform = crigidbody.transform;
        }

    }

    void FixedUpdate()
    {
        // if angle between our vertical axis and global vertical axis is more than maxAngle
        // rotate them on difference
        float angle = Vector3.Angle(ctransform.up, Vector3.up);
        if (angle > maxAngle)
        {
            Quaternion rotDrivenUp = Quaternion.FromToRotation(ctransform.up, Vector3.up);
            float angle2;

            Vector3 v3;
            rotDrivenUp.ToAngleAxis(out angle2, out v3);
            // Only the excess beyond maxAngle is corrected. For example, a 50° tilt with maxAngle
            // 30 is turned back 20°, leaving the body at the limit.
            angle2 = angle2 - maxAngle;
            rotDrivenUp = Quaternion.AngleAxis(angle2, v3);
            ctransform.rotation = rotDrivenUp * ctransform.rotation;


        }
        // Upward speed over 3 is zeroed outright, not capped at 3. Downward speed is left alone.
        if (crigidbody.velocity.y > 3f)
        {
            Vector3 v3 = crigidbody.velocity;
            v3.y = 0;

            crigidbody.velocity = v3;
        }



    }

    void OnCollisionEnter(Collision collision)
    {
        bool first = true;
        foreach (ContactPoint cp in collision.contacts)
        {
            if (cp.otherCollider.gameObject.layer == 8)
            {

                rigidbody.position += cp.normal * 0.2725f;
                // Only the first matching contact steers the heading. Every matching contact still
                // pushes the body out along its normal.
                if (first)
                {
                    first = false;
                    Vector3 hDir = Vector3.Cross(cp.normal, Vector3.up);
                    // Of the two directions along the wall, take the one nearer the current facing
                    // so the body slides along it instead of turning round.
                    if (Vector3.Dot(hDir, transform.forward) < 0)
                    {
                        hDir = -hDir;
                    }

                    Quaternion rot = Quaternion.FromToRotation(transform.forward, hDir);
                    float angle;
                    Vector3 v3;
                    rot.ToAngleAxis(out angle, out v3);



                    // The turn is at most 5 degrees per collision.
                    float speed = Mathf.Clamp(angle, -5f, 5f);
                    rot = Quaternion.AngleAxis(speed, v3);
                    transform.rotation *= rot;
                }
            }
        }


    }
}
