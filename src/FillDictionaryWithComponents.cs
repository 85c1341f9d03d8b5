using UnityEngine;
using System.Collections.Generic;

public class FillDictionaryWithComponents<A, B>
where A : Component
where B : Behaviour
{
    // prende tutti i componenti A in t e con tutto lui li riempe il dizionario.
    public static void doOp(Dictionary<A, B> d, Transform t, B objToFill)
    {
        Component[] cs = t.GetComponentsInChildren(typeof(A));
        foreach (var o in cs)
        {
            A c = (A)o;
            d[c] = objToFill;
        }
    }
}
