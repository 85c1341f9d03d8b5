/*
 * Draws the GUIAElement and GUIAImage objects registered in the current OnGUI round: full-screen
 * images first, then the other images, then text and buttons, so backgrounds end up underneath.
 * LateUpdate empties both lists and publishes one button press for the next frame, with a network
 * press taking precedence over a local one.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class GUIAlementSK : MonoBehaviour {

	public static GUIAlementSK instance;
	// Use this for initialization
	void Start () {
        if (instance != null && instance != this)
        {
            print("destroying since already present instance" + instance.transform.name);
            return;
        }
        instance = this;

	}
	


    public static List<GUIAElement> lText = new List<GUIAElement>();
    public static List<GUIAImage> lImg = new List<GUIAImage>();
    void OnGUI()
    {
        foreach (GUIAImage gae in lImg)
        {
            if (!gae.allScreen)
            {
                continue;
            }
            gae.doDraw();

        }
        foreach (GUIAImage gae in lImg)
        {
            if (gae.allScreen)
            {
                continue;
            }
            gae.doDraw();

        }
        foreach (GUIAElement gae in lText)
        {
            gae.doDraw();
        }

    }

    void LateUpdate()
    {
        lImg.Clear();
        lText.Clear();

        if (GUIAElement.network_pressedButton != string.Empty)
        {
            GUIAElement.pressedButton = GUIAElement.network_pressedButton;
            GUIAElement.network_pressedButton = string.Empty;
        }
        else
        {
            // A local press is published for one frame only, since temp_pressedButton is cleared
            // once it is copied.
            GUIAElement.pressedButton = GUIAElement.temp_pressedButton;
            GUIAElement.temp_pressedButton = string.Empty;
           
        }
    }
	
	
	
}
