/*
 * Contract for spline types: debug drawing and length calculation.
 */
using UnityEngine;

public partial interface SplineAbstract
{
    void drawDebug(Color c);

    float calculateLen();
}
