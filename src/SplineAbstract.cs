using UnityEngine;

/// <summary>
/// SplineUtils compares splines only through getSplinePositionCorrespondingToPosition.
/// </summary>
public interface SplineAbstract
{
    void drawDebug(Color c);
    
    Vector3 f(float t);

    //ok questa funzione delle tangenti 
    Vector3 f1(float t);

    //calcola il quaternione
    Quaternion getMainQuaternion(float t, Vector3 up);

    float calculateLen();

    Vector3 getSplinePositionCorrespondingToPosition(Vector3 p);
}
