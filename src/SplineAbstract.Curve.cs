using UnityEngine;

/// <summary>
/// Curves map t in 0..1 to points; f1 gives the direction at t, which offsets and orientation build
/// on.
/// </summary>
public partial interface SplineAbstract
{
    /// <param name="t">between 0 and 1</param>
    Vector3 f(float t);


    /// <param name="t">between 0 and 1</param>
    Vector3 f1(float t);


    /// <param name="t">between 0 and 1</param>
    /// <param name="offsetX">parallel to f1(t)</param>
    /// <param name="offsetY">parallel to up direction</param>
    /// <returns>f(t)+offsetX*f1(t)+offsetY*up</returns>
    Vector3 fWithOffset(float t, float offsetX, float offsetY);

    /// <summary>
    /// Orientation at t, with upDir as the up reference.
    /// </summary>
    Quaternion getMainQuaternion(float t, Vector3 upDir);

    Quaternion getMainQuaternion(float t);

    /// <returns>Between 0 and 1</returns>
    float getTFromPoint(Vector3 p);

    Vector3 getSplineDirectionCorrespondingToPosition(Vector3 p);

    Vector3 getSplinePositionCorrespondingToPosition(Vector3 p);

    /// <summary>
    /// Same as the single-result overload but also returns the t of the nearest spline point,
    /// avoiding a second search.
    /// </summary>
    void getSplinePositionCorrespondingToPosition(out Vector3 pOut, out float t, Vector3 p);

    void resize(Vector3 r);

    void move(Vector3 m);
}
