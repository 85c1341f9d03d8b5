/*
 * Keeps one scene-wide instance in c and, on Awake, gathers the StreetElement of each
 * StreetElementComp under container into elements.
 */
using UnityEngine;

//garantisce solo che le street element vengano inizializzate quando richiesto.
public class StreetElementCompCont : MonoBehaviour
{
    public static StreetElementCompCont c;
    public Transform container; //che sono i child

    public StreetElement[] elements;


    private void Awake()
    {
        // A later instance destroys its own game object and leaves the first one in c.
        if (c != null)
        {
            print("StreetElementCompCont already present.");
            GameObject.Destroy(gameObject);
            return;
        }
        c = this;
        // This includes container itself and skips inactive objects.
        StreetElementComp[] sec = container.GetComponentsInChildren<StreetElementComp>();
        elements = new StreetElement[sec.Length];
        for (int i = 0; i < sec.Length; i++)
        {
            elements[i] = sec[i].se;
        }

    }
    void Update()
    {
    }
}
