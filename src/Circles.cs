/*
 * Draws circles and arcs as Debug.DrawLine segments, reading one-degree cosine and sine tables
 * that init fills on the first draw call. Each method steps through the tables, turns index i into
 * a point at radius r around c, and joins it to the previous point. drawCenterAndRadius lays the
 * circle flat in the world XZ plane; the ZY overloads lay it in the local YZ plane of q.
 */
using UnityEngine;

public class Circles
{
    public static float[] cs = new float[360]; //cos = adiacente
    public static float[] sn = new float[360]; //sin = opposto
    public static bool initComp = false;

    public static void init()
    {
        for (int i = 0; i < 360; i++)
        {
            cs[i] = Mathf.Cos(i * Mathf.Deg2Rad);
            sn[i] = Mathf.Sin(i * Mathf.Deg2Rad);
        }
        initComp = true;
    }

    //solo sul C ZX, di cerchi del tipo 4,2
    public static void drawCenterAndRadius(Vector3 c, float r, Color col)
    {
        if (initComp == false)
        {
            init();
        }

        Vector3 p = new Vector3();
        for (int i = 0; i < 360; i++)
        {
            Vector3 pnew = c + new Vector3(cs[i] * r, 0, sn[i] * r);
            // Index 0 has no previous point yet, so segments start at index 1 and run up to degree
            // 359.
            if (i != 0)
            {
                Debug.DrawLine(p, pnew, col);
            }
            p = pnew;
        }
    }

    public static void drawCenterAndRadiusZY(Quaternion q, Vector3 c, float r, float start, float stop, Color col)
    {
        if (initComp == false)
        {
            init();
        }

        Vector3 p = new Vector3();

        int ista = (int)stop;

        for (int i = 0; i < 360; i++)
        {
            // Start is added before the modulo, and the walk stops just before reaching stop. For
            // example, start 350 and stop 10 visit 350 to 359 and then 0 to 9, which gives 19
            // segments.
            int ide = (int)(start + i) % 360;
            if (ide == ista)
            {
                break;
            }

            Vector3 pnew3 = new Vector3(cs[ide] * r, sn[ide] * r, 0);
            // Cosine goes to local Y and sine to local Z before q rotates the point.
            Vector3 pnew = c + q * new Vector3(0, pnew3.x, pnew3.y);
            if (i != 0)
            {
                Debug.DrawLine(p, pnew, col);
            }
            p = pnew;
        }


    }

    public static void drawCenterAndRadiusZY(Quaternion q, Vector3 c, float r, Color col)
    {
        if (initComp == false)
        {
            init();
        }

        Vector3 p = new Vector3();
        for (int i = 0; i < 360; i++)
        {
            Vector3 pnew3 = new Vector3(cs[i] * r, sn[i] * r, 0);
            Vector3 pnew = c + q * new Vector3(0, pnew3.x, pnew3.y);
            if (i != 0)
            {
                Debug.DrawLine(p, pnew, col);
            }
            p = pnew;
        }
    }

    //solo sul C ZX, di cerchi del tipo 1,1
    public static void drawPointTangentAngleAndRadius(Vector3 c, float a, float r, Color col)
    {
        // A line is drawn from c to the center that EulerUtils returns, and then the full XZ
        // circle is drawn around that center.
        Vector3 centerOfCircle = EulerUtils.getCenterOfXYCircle(c, a, r);

        Debug.DrawLine(c, centerOfCircle, col);
        drawCenterAndRadius(centerOfCircle, r, col);
    }

}
