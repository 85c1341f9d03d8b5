using UnityEngine;

public class StreetElementComp : SplineComponent
{
    public StreetElement se; //la swap deve essere sulle singole

    public void Awake()
    {
        // Unity sets no order between the Awake calls of different objects.
        se.calculateData();
    }
}
