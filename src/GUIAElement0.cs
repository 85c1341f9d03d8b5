/*
 * Draws one label each OnGUI call at the set rectangle; the alignment and colour are written
 * straight into the skin's shared label style and left there, so other users of that skin see them
 * too.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GUIAElement0 : MonoBehaviour
{
    public GUISkin skin;
    public Color color;
    public TextAnchor alignment;
    public float x;
    public float y;
    public string text;
    public float width = 200;
    public float height = 200;

    // Use this for initialization
    void Start()
    {

    }

    void OnGUI()
    {


        GUIStyle style = skin.label;
        style.alignment = alignment;
        style.normal.textColor = color;

        GUIContent c = new GUIContent();
        c.text = text;
        Rect r = new Rect(x, y, width, height);

        GUI.Label(r, c, style);

    }
}
