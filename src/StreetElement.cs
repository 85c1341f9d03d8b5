using UnityEngine;

public class StreetElement : ScriptableObject
{
    public int id;
    //save
    public Spline s;
    public Spline sPre;
    public Spline sLeft;
    public Spline sRight;

    //compute
    public Spline sInternal;
    public Spline sExternal;

    public float streetWidth;

    //riferimento all'inizio del prepoint 
    public Vector3 prePointReference;
    public Vector3 prePointReferenceDir; //la direzione è normalizzata, perchè non serve a nulla la len, ma serve solo sapere la dir
    public Vector3 prePointPrecalculatedEnd;
    public Vector3 prePointPrecalculatedEndDir;
    public float maximumRadius; //raggio massimo, gia calcolato.


    public float maxVelocityForPrePoint;

    public float angleYStart;
    public float angleYEnd;

    public StreetElement next;
    public StreetElement previous;

    public StreetElement getNext()
    {
        return next;
    }

    //VectorP1-VectorP2 va in ugual direzione di VectorP1-AltroVettoreNormaleAAmbo

    //restituisce true se i due punti p1,p2 sono in relazione con il punto respect nello stesso lato
    public bool sameSideRespect(Vector3 p1, Vector3 p2, Vector3 respect)
    {
        Vector3 r1 = p1 - respect;
        Vector3 r2 = p2 - respect;

        // A zero dot, which includes either point being equal to respect, counts as not on the
        // same side.
        float dot = Vector3.Dot(r1, r2);
        return dot > 0; //dot positivo rappresenta angolo tra -90 e 90, quindi stesso lato.
    }

    //calcola quanto deve essere il raggio per far si che la circonferenza per borderCircleCenter,pointOnBorder, also contain
    //outside point (piu' vicino al circle center) e anche e' tangente alla trajectory
    public float calculateRequiredRadius(Vector3 borderCircleCenter, Vector3 pointOnBorder, Vector3 outsidePoint, Vector3 trajectoryCenter)
    {
        Vector3 a = pointOnBorder - borderCircleCenter; //normale della direzione. Vale come dire b - (c / b.magnitude * b.magnitude)
        Vector3 b = outsidePoint - trajectoryCenter;

        // Gives the length of b along a, that is |b| times the cosine between them; a zero a gives
        // 0.
        return Vector3.Project(b, a).magnitude;
    }


    public void setInternalAndExternal()
    {
        // With equal radii the right edge becomes internal.
        if (sLeft.radiusC < sRight.radiusC)
        {
            sInternal = sLeft;
            sExternal = sRight;
        }
        else
        {
            sInternal = sRight;
            sExternal = sLeft;
        }
    }

    public void calculateData()
    {
        s.calculate();
        s.copyTo(sLeft);
        s.copyTo(sRight);

        // Each edge moves half the width sideways. For arcs this changes radiusC by width/2; for
        // lines it shifts initialPoint.
        sLeft.resize(Vector3.left * streetWidth / 2f);
        sRight.resize(Vector3.right * streetWidth / 2f);

        sLeft.calculate();
        sRight.calculate();

        // Both angles read the left edge just calculated from s.
        angleYStart = EulerUtils.getAngleForward(sLeft.f(0));
        angleYEnd = EulerUtils.getAngleForward(sLeft.f(1));

        if (s.isLinear)
        {
            // A straight segment has no inner side, so left is taken as internal.
            sInternal = sLeft;
            sExternal = sRight;
        }
        else
        {
            if (sPre != null) sPre.calculate();
            //calcola il piu' interno
            setInternalAndExternal();
        }

        if (sPre == null)
        {
            if (s.isLinear == false && Application.isPlaying)
            {
                Debug.LogError("sPre not calculated while it is not linear. ID:" + id);
            }
        }
        else
        {
            prePointReference = sPre.f(0);
            prePointReferenceDir = sPre.f1(0).normalized;

            prePointPrecalculatedEnd = sPre.f(1);
            prePointPrecalculatedEndDir = sPre.f1(1);

            //non vale la pena di calcolarlo pregiudizialmente. semplicemente la radius == min(maximumRadius,radiusC)
            maximumRadius = sPre.radiusC;
        }

        // Recomputed from the edges' start points: width 8 moves each edge by 4, which gives 8
        // again.
        streetWidth = (sInternal.initialPoint - sExternal.initialPoint).magnitude;
    }
}
