/*
 * A text label or button that does not draw itself in OnGUI but registers with GUIAlementSK, whose
 * own OnGUI later calls doDraw. doDraw borrows the skin's shared button or label style, applies
 * the overrides, sizes and places the rectangle, draws, and then restores the changed style
 * fields. A click stores the object's name in temp_pressedButton and may broadcast it through
 * NetworkController. GUIAlementSK then publishes it as pressedButton, which other scripts compare
 * with their own button names.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class GUIAElement : MonoBehaviour {
    public GUISkin skin;
  
    public bool overrideColor;
    public Color color;
    public bool overrideFont;
    public Font font;
    public bool overrideDim;
    public float width;
    public float height;
    public string text;
    public bool isButton;
    public bool overrideAlignment;
    public TextAnchor alignment;
    public Texture2D background;
	public Vector3 position;
	public bool useYX = true;
	
	public float moveFactor = 1;

    protected GUIContent c = new GUIContent();
    protected Rect r = new Rect();

    public bool serverOnly = true;
    public bool broadcast = true;
	// Use this for initialization
    public bool buttonEnabled = true;
	void Start () {
	
	}


    /// <summary>
    /// pressedButton is what other scripts read; each LateUpdate, GUIAlementSK fills it from
    /// network_pressedButton when that is not empty, or otherwise from temp_pressedButton.
    /// </summary>
    public static string pressedButton = string.Empty;
    public static string temp_pressedButton = string.Empty;
    public static string network_pressedButton = string.Empty;
    void OnGUI()
    {
            GUIAlementSK.lText.Add(this);
    }
    public virtual void doDraw()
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

        // Every element that uses the skin shares its style objects, so each field changed here is
        // saved first and restored after drawing.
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
        // The width is the average character width times one more than the length: text 50 wide
        // with 5 characters gives 60. Empty text counts as one character so the division stays
        // valid.
        r.width = size.x / textLeng * (textLeng + 1);
        r.height = size.y;

		if(useYX)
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
           // With the default 800 by 500 size, a height of 45 becomes 50 and the width stays as
           // given.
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
        if (!buttonEnabled)
        {
            style.normal.textColor = new Color(0.2f, 0.2f, 0.2f);
        }
        if (!isButton)
        {
            GUI.Label(r, c, style);
        }
        else
        {

            if (GUI.Button(r, c, style) && buttonEnabled)
            {
                // Server-only buttons react only where NetworkBase.isServerOrStandAlone returns
                // true; elsewhere a message is shown instead.
                if (!serverOnly || (serverOnly && NetworkBase.isServerOrStandAlone()))
                {
                    temp_pressedButton = transform.name;
                    if (broadcast)
                    {
                        NetworkController.instance.setPressedButtonGeneral(temp_pressedButton);
                    }
                }
                else
                {
                    InPlayMovungUpInfo.showMovingUpInfo("Allowed only on server", true);
                }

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
