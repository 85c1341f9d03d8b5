/*
 * A GUIAElement drawn as an editable text field. Like the base class, it registers with
 * GUIAlementSK in OnGUI and is drawn later through the overridden doDraw. Styling, sizing and
 * placement follow the base doDraw, but the contents are kept in NetworkMemory.input under this
 * object's name, so the value outlives each redraw and other code can read it by name.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GUIAElementInput : GUIAElement
{


	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI () {
        GUIAlementSK.lText.Add(this);
	
	}
    public override void doDraw()
    {
        if (skin == null)
        {
            GUI.Label(new Rect(0, 0, 200, 200), "Define a skin");
            return;
        }

        GUIStyle style;
        if (isButton)
        {
            style = skin.button;
        }
        else
        {
            style = skin.label;
        }

        Texture2D tBackground = style.normal.background;
        if (background != null)
        {
            style.normal.background = background;

        }
        Color oldColor = style.normal.textColor;
        Font oldFont = style.font;
        TextAnchor oldAlignment = style.alignment;

        if (overrideColor)
        {
            style.normal.textColor = color;
        }
        if (overrideFont)
        {
            style.font = font;
        }

        if (overrideAlignment)
        {
            style.alignment = alignment;
        }
        c.text = text;


        Vector2 size = style.CalcSize(c);
        int textLeng = text.Length;
        if (textLeng == 0)
        {
            textLeng = 1;
        }
        r.width = size.x / textLeng * (textLeng + 1);
        r.height = size.y;

        if (useYX)
        {
            r.x = position.x;
            r.y = position.y;
        }
        else
        {
            r.x = position.x;
            r.y = position.z;
        }


        if (overrideDim)
        {
            r.width = width / 800 * BaseController.screenWidth;
            r.height = height / 450 * BaseController.screenHeight;
        }
        else
        {
            if (isButton)
            {
                r.width += 10;
            }
        }



        {

            // The text is reloaded on every draw; with no entry for this name the field starts
            // empty, replacing any text set on the element.
            if (NetworkMemory.input.ContainsKey(transform.name))
            {
                text = NetworkMemory.input[transform.name];
            }
            else
            {
                text = string.Empty;
            }

            text = GUI.TextField(r, text,style);
            // Edits are stored only in play mode; in the editor, where this runs through
            // ExecuteInEditMode, the reload on the next draw discards them.
            if (Application.isPlaying == true)
            {
                NetworkMemory.input[transform.name] = text;
            }

        }



        style.normal.textColor = oldColor;
        style.font = oldFont;
        style.alignment = oldAlignment;




        if (background != null)
        {
            style.normal.background = tBackground;

        }
    }


}
