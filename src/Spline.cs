/*
 * Describes a path piece that is either a straight line along initialDir or an arc of finalAngle
 * degrees around center. It is evaluated by t from 0 to 1 through f for position and f1 for
 * direction, and yOffset adds a vertical rise. calculate must run after initialPoint, initialDir,
 * radius, factor or finalAngle change, because it derives q, radiusC, center, finalPoint and the
 * rise values that evaluation reads; resize and moveOnRight call it themselves. getTFromPoint and
 * the methods built on it map a world point back to t, and getSplineAndCoeffFromLen locates a
 * distance across several splines.
 */
using UnityEngine;

//questo rappresenta sostanzialmente un'arco del cerchio,
//ok c'è il coefficiente factor e isLinear

public class Spline : ScriptableObject, SplineAbstract
{
    //calcolati
    public float yAngleStart;
    public float yAngleChage;
    public float yCircleRadius;
    public Quaternion q;
    public Quaternion invQ;
    public Vector3 initialDir;
    public Vector3 initialPoint;
    public Vector3 finalPoint;
    public Vector3 finalDir;
    public Vector3 center;
    public float factor;
    public bool isLinear;
    public float radius;
    public float radiusC;
    public float finalAngle;
    public float lenOfLine;
    public float len;


    public void drawDebug(Color c)
    {
        Vector3 start = f(0);
        for (int i = 1; i <= 10; i++)
        {
            Vector3 now = f(i / 10f);
            Debug.DrawLine(start, now, c, 0f);
            start = now;
        }
        Utils.drawCross(center, 2, c);

    }

    public Spline clone()
    {
        Spline s = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
        return copyTo(s);
    }

    public Spline copyTo(Spline s)
    {
        s.q = q;
        s.invQ = invQ;
        s.initialDir = initialDir;
        s.initialPoint = initialPoint;
        s.finalPoint = finalPoint;
        s.factor = factor;
        s.isLinear = isLinear;
        s.radius = radius;
        s.finalAngle = finalAngle;
        s.lenOfLine = lenOfLine;
        s.len = len;
        s.radiusC = radiusC;
        s.center = center;

        s.calculate();

        return s;

    }

    private Vector3 fRotation(float i, float r)
    {
        // The start vector points from center back to initialPoint, so i = 0 with r = radiusC
        // returns initialPoint. Rotating it by -finalAngle*i about up sweeps the arc; for example,
        // finalAngle 90 and i 0.5 turn it 45 degrees.
        Vector3 tot = new Vector3(Mathf.Sign(finalAngle) * r, 0, 0);
        float rotationAngle = finalAngle;
        float angleAddition = rotationAngle * i;

        Quaternion dz = Quaternion.AngleAxis(-angleAddition, Vector3.up);
        tot = center + q * dz * tot;
        return tot;
    }

    public Vector3 yOffset(float i)
    {
        Vector3 tot = Vector3.zero;

        //gestisce l'angolo di start
        //gestisce il raggio
        //gestisce l'angolo


        float angleToTest = yAngleStart - yAngleChage * i;
        float angle1 = yAngleStart * Mathf.Deg2Rad;
        float angle2 = angleToTest * Mathf.Deg2Rad;

        // The rise is the change of a cosine on a vertical circle of radius yCircleRadius, so it
        // is zero at i = 0. For example, yAngleStart 90, change 10 and radius 10 give 10*cos(80°)
        // ≈ 1.74 at i = 1. A negative change flips the sign.
        float position1 = yCircleRadius * Mathf.Cos(angle1);
        float position2 = yCircleRadius * Mathf.Cos(angle2);

        if (yAngleChage < 0)
        {
            tot.y = -(position2 - position1);
        }
        else
        {
            tot.y = position2 - position1;
        }

        return tot;
    }

    public Vector3 f(float i)
    {
        Vector3 offsetY = yOffset(i);
        if (!isLinear)
        {
            Vector3 tot = fRotation(i, radius * factor);
            return tot + offsetY;
        }
        else
        {
            //  tu ricorda che prendi la lenOfLine  
            float diTanto = lenOfLine * i * factor;
            Vector3 tot = initialDir * diTanto + initialPoint;
            return tot + offsetY;
        }
    }

    public Vector3 f1(float i)
    {

        if (!isLinear)
        {
            // On arcs this is local forward turned by the same -finalAngle*i as the position, so
            // it stays tangent to the arc.
            Vector3 tot = Vector3.forward;

            float rotationAngle = finalAngle;
            float angleAddition = rotationAngle * i;

            Quaternion dz = Quaternion.AngleAxis(-angleAddition, Vector3.up);
            tot = dz * tot;
            tot = q * tot;
            return tot;
        }
        return initialDir;

    }

    public Vector3 f2(float i)
    {
        if (!isLinear)
        {
            Vector3 tot = Vector3.left;
            float rotationAngle = finalAngle * i;

            //rotazione su la Y
            Quaternion dz = Quaternion.AngleAxis(rotationAngle, Vector3.up);
            Vector3 res = dz * tot - new Vector3(-radius, 0, 0);
            res = q * res;
            return res;
        }
        return Vector3.zero;
    }

    public float calculateLen()
    {
        //non va di certo bene per non lineari
        if (!isLinear)
        {
            // Arcs are measured as ten chords over f, so the length includes the rise and is
            // slightly below the curve's length. Lines use lenOfLine*factor without the rise.
            len = 0;
            Vector3 a0 = f(0);
            for (int i = 1; i <= 10; i++)
            {
                Vector3 a1 = f(i / 10f);
                len += (a1 - a0).magnitude;
                a0 = a1;
            }
            return len;
        }
        else
        {
            len = lenOfLine * factor;
            return len;
        }
    }

    public Quaternion getMainQuaternion(float t, Vector3 upDir)
    {

        Vector3 direction = f1(t);


        if (direction.magnitude < 0.01) //discretizzazione della derivata in un punto, facendo il diff del punto successivo
        {                          //col corrente ()
            direction = f(t + 0.01f) - f(t);
        }

        return Quaternion.LookRotation(direction, upDir);
    }

    public Quaternion getMainQuaternion(float t)
    {
        return getMainQuaternion(t, Vector3.up);
    }

    //restituisce l'angolo relativo tra right e il point
    public float getAngleY(Vector3 p)
    {
        p = p - center;
        p = Quaternion.Inverse(q) * p;
        p.y = 0;
        // Vector3.Angle is unsigned, so the result runs from 0 to 180 degrees in the arc's
        // flattened local frame.
        return Vector3.Angle(Vector3.right, p);
    }

    public float tFromAngle(float angle)
    {
        float angleT;
        if (finalAngle > 0)
        {
            angleT = angle / finalAngle;
        }
        else
        {
            // For a negative finalAngle the center lies on the right, where initialPoint sits at
            // 180 degrees, so the angle is mirrored first. For example, finalAngle -90 and angle
            // 135 give t 0.5.
            angle = 180 - angle;
            angleT = angle / (-finalAngle);
        }

        //metto dei caps
        if (angleT < 0)
            angleT = 0;

        if (angleT > 1)
            angleT = 1;

        return angleT;
    }

    //z va da 0 a 1
    public float getTFromPoint(Vector3 p)
    {
        if (isLinear)
        {
            // Lines project onto initialDir and divide by the effective length, with no clamp. For
            // example, lenOfLine 10, factor 2 and a point 5 along give t 0.25, and points past
            // either end give t outside 0 to 1.
            float distanceAlongLine = Vector3.Dot(p - initialPoint, initialDir);
            float t = distanceAlongLine / lenOfLine / factor;
            return t;
        }
        else
        {
            float angle = getAngleY(p); //angolo relativo da zero a finalAngle.

            float t = tFromAngle(angle);
            return t;
        }
    }

    public Vector3 getSplineDirectionCorrespondingToPosition(Vector3 p)
    {
        if (isLinear)
        {
            return f1(0);
        }

        float t = getTFromPoint(p);

        return f1(t);
    }

    public Vector3 getSplinePositionCorrespondingToPosition(Vector3 p)
    {
        float t = getTFromPoint(p);

        return f(t);
    }

    public void getSplinePositionCorrespondingToPosition(out Vector3 pOut, out float t, Vector3 p)
    {
        t = getTFromPoint(p);

        pOut = f(t);
    }


    public Vector3 getPositionCorrespondingToPoint(Vector3 p, float i)
    {
        if (isLinear)
        {
            p = p - initialPoint;

            p = Quaternion.Inverse(q) * p;

            p.z = lenOfLine * factor * i;

            p = initialPoint + q * p;

            return p;
        }
        // Arcs reuse the point's own distance from center as radius, which gives the parallel arc
        // through it. Lines keep the point's local side and height offsets and replace only the
        // along-line distance.
        float lenToPoint = (p - center).magnitude;
        return fRotation(i, lenToPoint);
    }


    public void moveOnRight(float amount)
    {
        // initialPoint is unchanged, so calculate keeps the start point and moves center by the
        // radius change.
        radiusC += amount;
        radius = radiusC / factor;
        calculate();
        calculateLen();
    }

    public void moveOnLeft(float amount)
    {
        moveOnRight(-amount);
    }


    public Vector3 fWithOffset(float t, float offsetX, float offsetY)
    {
        if (!isLinear)
        {
            Vector3 pos;
            // Positive offsetX always moves right of travel. Arcs with positive finalAngle have
            // center on the left, so their radius grows, while the other arcs shrink it; for
            // lines, Cross(forward, down) gives right.
            if (finalAngle > 0)
            {
                pos = fRotation(t, radius * factor + offsetX);
            }
            else
            {
                pos = fRotation(t, radius * factor - offsetX);
            }


            pos.y += offsetY;

            pos += yOffset(t);

            return pos;
        }
        else
        {
            float diTanto = lenOfLine * t * factor;
            Vector3 tot = initialDir * diTanto + initialPoint;

            //dir direzione offset

            Vector3 dir = Vector3.Cross(initialDir, Vector3.down); // -up

            tot += dir.normalized * offsetX;
            tot.y += offsetY;

            tot += yOffset(t);

            return tot;
        }
    }

    //assumendo che finalAngle e radius siano costanti,
    //e tu cambi factor, lenOfLine e isLinear, calcola tutto il resto
    //se poi vuoi allungarla aumenti lenOfLine o factor, ma non devi cambiare radius o finalAngle
    public void calculate()
    {
        q = Quaternion.LookRotation(initialDir, Vector3.up);
        invQ = Quaternion.Inverse(q);
        radiusC = radius * factor;
        // Center sits radiusC to the left of initialPoint for positive finalAngle and to the right
        // otherwise, since Mathf.Sign gives 1 for 0.
        center = initialPoint + q * new Vector3(radiusC, 0, 0) * Mathf.Sign(-finalAngle);

        float fYAngleChange = yAngleChage;
        // The rise is switched off while the flat chord, finalDir and finalPoint are measured, so
        // those exclude it; the saved change is restored afterwards.
        yAngleChage = 0;
        yCircleRadius = 0;

        Vector3 fir = f(0);
        Vector3 fi1 = f(1);

        float distFir = (fir - fi1).magnitude;


        finalDir = f1(1);
        finalPoint = f(1);

        yAngleChage = fYAngleChange;
        if (yAngleChage == 0) yAngleChage = 0.1f; //vedi se così si rompe tutto o meno. Essenzialmente mi serve per non fare infinito.
        if (yAngleChage != 0)
        {
            float radYAngle = yAngleChage * Mathf.Deg2Rad;
            // This is the radius of the vertical circle whose chord over yAngleChage degrees
            // equals the flat chord. For example, chord 10 and 60 degrees give 1 - cos = 0.5 and a
            // radius of 10. A zero change becomes 0.1 so that 1 - cos is nonzero.
            yCircleRadius = Mathf.Sqrt(distFir * distFir / ((1 - Mathf.Cos(radYAngle)) * 2));
        }
        else
        {
            yCircleRadius = 0;
        }
    }

    public void resize(Vector3 r)
    {
        if (isLinear)
        {
            initialPoint += q * r;
        }
        else
        {
            if (finalAngle > 0)
            {
                // The sign keeps positive r.x moving the edge right of travel, as in fWithOffset.
                // The rest of r shifts center locally, and initialPoint is rebuilt at radiusC from
                // it.
                radiusC += r.x;
            }
            else
            {
                radiusC -= r.x;
            }
            radius = radiusC / factor;
            r.x = 0; //forse non serve, perchè poi si ricalcola
            center += q * r;
            initialPoint = center - q * new Vector3(radiusC, 0, 0) * Mathf.Sign(-finalAngle);
        }

        calculate();
        calculateLen();
    }

    public void move(Vector3 m)
    {
        initialPoint += m;
    }

    public static void getSplineAndCoeffFromLen(out Spline s, out float c, out bool redoneFromStart, float distance, Spline[] splines)
    {

        float tLength = 0;
        foreach (Spline s1 in splines)
        {
            tLength += s1.calculateLen();
        }

        redoneFromStart = false;

        //if distance goes outside, it means a different pass.
        //consider it as 0
        while (tLength > 0 && tLength < distance)
        {
            // Whole passes are removed and flagged: lengths 10 and 20 with distance 45 leave 15. A
            // distance equal to the total is kept and lands at c 1 on the last spline.
            distance -= tLength;
            redoneFromStart = true;
        }

        for (int i = 0; i < splines.Length; i++)
        {
            s = splines[i];
            // Continuing that example, 15 exceeds 10 and leaves 5, giving c 0.25 on the second
            // spline. An empty array logs the error and returns null with -1.
            if (distance > s.calculateLen())
            {
                distance -= s.calculateLen();
            }
            else
            {
                c = distance / s.len;
                return;
            }
        }
        Debug.LogError("Should never happen: unable to find position in path");
        s = null;
        c = -1;
    }
}
