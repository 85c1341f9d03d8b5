/*
 * Builds a 3D curve from two end points and two end derivatives by solving an independent cubic
 * per axis over t from 0 to 1. calculate must run after px0, px1, pdr0 or pdr1 change; f, f1 and
 * f2 then give position, first derivative and second derivative.
 */
using UnityEngine;

//questa classe è tipo la Spline, ma invece che una funzione x,y del tipo fx(t)
//restituisce il vettore ==  y3_(f3(t))

//prende in input due punti (px1x, px0x, none per le altre due componenti) e le due derivate benvestite


public class SplineSimple : ScriptableObject
{
    public class Spline1
    {

        public float d;
        public float c;
        public float b;
        public float a;
        public float factor;

        public void calculate(float x0, float x1, float dr0, float dr1)
        {
            // End slopes are scaled by factor before solving, so factor stretches both tangents.
            dr0 *= factor;
            dr1 *= factor;

            a = x0;
            b = dr0;
            // This solves for f(0) = x0, f'(0) = dr0, f(1) = x1 and f'(1) = dr1. For example, x0
            // 0, x1 1 and both slopes 0 give ne 1, d -2 and c 3, that is 3t² - 2t³.
            float ne = x1 - x0 - dr0;
            d = dr1 - dr0 - 2 * ne;
            c = ne - d;
        }


        public float f(float x)
        {
            // Horner form of a + bx + cx² + dx³.
            float r = d;
            r *= x;
            r += c;
            r *= x;
            r += b;
            r *= x;
            r += a;

            return r;
        }

        public float f1(float x)
        {
            // b + 2cx + 3dx², which equals the scaled dr1 at x = 1.
            float r = 3 * d;
            r *= x;
            r += 2 * c;
            r *= x;
            r += b;
            return r;
        }


        public float f2(float x)
        {
            // 2c + 6dx.
            float r = 6 * d;
            r *= x;
            r += 2 * c;
            return r;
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
        sx.calculate(px0.x, px1.x, pdr0.x, pdr1.x);
        sy.calculate(px0.y, px1.y, pdr0.y, pdr1.y);
        sz.calculate(px0.z, px1.z, pdr0.z, pdr1.z);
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

    public Vector3 f2(float x)
    {
        Vector3 v;

        v.x = sx.f2(x);
        v.y = sy.f2(x);
        v.z = sz.f2(x);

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
        // Ten equal-step chords, so a curved path is slightly underestimated.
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
