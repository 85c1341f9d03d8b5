using UnityEngine;

//questa classe è tipo la Spline, ma invece che una funzione x,y del tipo fx(t)
//restituisce il vettore ==  y3_(f3(t))

//prende in input due punti (px1x, px0x, none per le altre due componenti) e le due derivate benvestite


public class Spline3 : ScriptableObject
{
    /// <summary>
    /// One quadratic per axis, scaled by t2 so that input 0 gives x0 and input 1 gives x1, with end
    /// slopes dr0 and dr1 times factor.
    /// </summary>
    public class Spline1
    {

        public float t2;
        public float c;
        public float b;
        public float a;
        public float factor;

        public void calculate(float x0, float x1, float dr0, float dr1, string msg)
        {
            float dr0t = dr0 * factor;
            float dr1t = dr1 * factor;
            float x0t = x0;
            float x1t = x1;
            // Derived from x(s) = a s² + b s + c with x'(0) = dr0 and x(t2) = x1. Example: 0 to 10
            // with slopes 2 and 3 gives t2 4 and a 0.125. Needs a nonzero scaled slope sum; equal
            // ends keep the axis at x0.
            float na = (0.25f * (dr1t * dr1t - dr0t * dr0t)) / (x1t - x0t);
            float nb = dr0t;
            float nc = x0t;

            float nt2 = (x1t - x0t) * 2 / (dr1t + dr0t);
            if (x1t == x0t)
            {
                na = 0;
                nt2 = 0;
            }

            a = na;
            b = nb;
            c = nc;
            t2 = nt2;
        }

        public float transformInput(float t)
        {
            return t * t2;
        }

        public float f(float x)
        {
            x = transformInput(x);
            return a * x * x + b * x + c;
        }

        /// <summary>
        /// This is the slope with respect to the scaled parameter, so f1(0) and f1(1) equal the
        /// scaled end slopes.
        /// </summary>
        public float f1(float x)
        {
            x = transformInput(x);
            return 2 * a * x + b;
        }


    }

    public Spline1 sx = new Spline1();
    public Spline1 sy = new Spline1();
    public Spline1 sz = new Spline1();


    public float len;

    public Vector3 px0;
    public Vector3 px1;
    public Vector3 pdr0;
    public Vector3 pdr1;

    public void calculate()
    {
        sx.calculate(px0.x, px1.x, pdr0.x, pdr1.x, "x");
        sy.calculate(px0.y, px1.y, pdr0.y, pdr1.y, null);
        sz.calculate(px0.z, px1.z, pdr0.z, pdr1.z, "z");
    }

    public Vector3 f(float x)
    {
        Vector3 v;

        v.x = sx.f(x);
        v.y = sy.f(x);
        v.z = sz.f(x);

        return v;
    }

    public Vector3 f1(float x)
    {
        Vector3 v;

        v.x = sx.f1(x);
        v.y = sy.f1(x);
        v.z = sz.f1(x);

        return v;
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


    public float calculateLen()
    {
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
}
