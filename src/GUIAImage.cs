/*
 * An image drawn as a label, with its texture swapped into the style background only for the call.
 * Like GUIAElement, it just registers with GUIAlementSK in OnGUI and is drawn later through
 * doDraw.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GUIAImage : MonoBehaviour {

	public Texture2D background;
    public GUISkin skin;
    [HideInInspector]
	public Rect r = new Rect();
	GUIContent c = new GUIContent();
    public bool allScreen ;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
	
		
		GUIAlementSK.lImg.Add(this);
	}



   public void doDraw()

    {
        if (skin == null)
        {
            GUI.Label(new Rect(0, 0, 200, 200), "Define a skin");
            return;
        }

        GUIStyle style;

        style = skin.label;
        

        Texture2D tBackground = style.normal.background;
        if (background != null)
        {
            style.normal.background = background;

        }

        // Full-screen images cover the current screen; all others are drawn at r exactly as it
        // stands.
        if (allScreen)
        {
            r.x = 0;
            r.y = 0;
            r.width = Screen.width;
            r.height = Screen.height;
            GUI.Label(r, c, style);
        }
        else
        {
            GUI.Label(r, c, style);
        }

        if (background != null)
        {
            style.normal.background = tBackground;

        }
    }
}
