/*
 * Holds a Spline on a scene object; getSplines copies each component's Spline in array order.
 */
using UnityEngine;

public class SplineComponent : MonoBehaviour
{
    public Spline s;

    public static Spline[] getSplines(SplineComponent[] sc)
    {
        Spline[] res = new Spline[sc.Length];

        for (int i = 0; i < sc.Length; i++)
        {
            res[i] = sc[i].s;
        }

        return res;
    }
}
