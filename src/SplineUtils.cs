/*
 * Picks, from several splines, the one whose matched point is nearest a world point, and returns
 * that spline with its t and point.
 */
using UnityEngine;

public class SplineUtils
{
    public static void getSplinePositionCorrespondingToPosition<S>(out S sp, out float coef,out Vector3 pOnSpline, S[] splines, Vector3 p) where S : SplineAbstract
    {
        // An empty array leaves default outputs: no spline, t 0 and the zero vector.
        float minDist = 100000000000f;
        pOnSpline = Vector3.zero;
        sp = default(S);
        coef = 0;
        foreach (S s in splines)
        {
            Vector3 temp;
            float t;
            s.getSplinePositionCorrespondingToPosition(out temp, out t, p);
            float dist = (p - temp).magnitude;
            // The strict comparison keeps the earlier spline on ties.
            if (dist < minDist)
            {
                sp = s;
                minDist = dist;
                pOnSpline = temp;
                coef = t;
            }
        }
    }
}
