/*
 * Fades this object's material between grey 0.4 and full brightness while the mouse is over it,
 * and on click stores the object's name in GUIAElement.pressedButton for other scripts to poll.
 */
using UnityEngine;

public class GUIAElement2 : MonoBehaviour
{
    public bool isIn = false;

    public static float incr = 0.03f;
    void Start()
    {
        this.transform.renderer.material.color = new Color(0.4f, 0.4f, 0.4f);
    }

    void Update()
    {
        Color c = this.transform.renderer.material.color;
        if (isIn)
        {
            // Each frame adds 0.03 to every channel, so going from 0.4 to 1 takes about 20 frames.
            if (c.b < 1)
            {
                c.r += incr;
                c.g += incr;
                c.b += incr;
            }

        }
        else
        {
            if (c.b > 0.4f)
            {
                c.r -= incr;
                c.g -= incr;
                c.b -= incr;
            }
        }
        this.transform.renderer.material.color = c;
    }


    void OnMouseEnter()
    {
        this.isIn = true;
    }

    void OnMouseExit()
    {
        this.isIn = false;
    }


    void OnMouseDown()
    {
        GUIAElement.pressedButton = transform.name;
    }
}
