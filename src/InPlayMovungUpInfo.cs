/*
 * Shows a text label that rises up the screen and destroys its own GameObject once the label has
 * fully left the top edge. Start fixes the starting point in GUI coordinates, either from a given
 * screen position or from the object's world position, and centres the label on it. OnGUI then
 * moves the label up by upSpeed pixels per second since Start. The static helpers spawn the prefab
 * locally, or send it to every peer through the NetworkController RPC of the same name.
 */
using UnityEngine;

public class InPlayMovungUpInfo : MonoBehaviour
{
	public float upSpeed;
	public string text;
	public GUISkin s;
	
	public bool startFromScreenPosition = false;
	public Vector2 screenPosition;
	
	float startTime;
	Vector3 origPosition;
	GUIContent c;
	Vector2 sz;
	
	// Use this for initialization
	void Start () 
	{
		// When set, screenPosition is taken to be in GUI coordinates already, so it is not flipped
		// like the world-projected point.
		if(startFromScreenPosition)
		{
			origPosition = screenPosition;
		}
		else
		{
			origPosition = Camera.main.WorldToScreenPoint(transform.position);
			// Screen y counts from the bottom, GUI y from the top.
			origPosition.y = Screen.height - origPosition.y;
		}
		
		c = new GUIContent();
		c.text = text;
		// The size is measured on the raw text before underscores become spaces, so width and
		// height come from the original string.
		sz = s.label.CalcSize(c);
		c.text = c.text.Replace("_", " ");
		
		startTime = Time.time;
		
		// Shifts the anchor by half the label size so the label is centred on the point; for
		// example, a 100x20 label at (500,300) is drawn from (450,290).
		origPosition.x -= sz.x/2;
        origPosition.y -= sz.y / 2;
		
		if(!BaseController.c.soundActive)
		{
			audio.mute = true;
		}
	}
	
	void OnGUI() 
	{
		Vector3 p = origPosition;

		// The vertical offset grows with elapsed time; with upSpeed 50, the label is 100 pixels
		// higher after 2 seconds.
		p.y-=upSpeed*(Time.time - startTime);

		GUI.Label(new Rect(){x=p.x,y=p.y,width=sz.x,height=sz.y},c,s.label);
		
		// The label is destroyed only once its bottom edge is above the screen, that is, when the
		// top y is less than minus its height.
		if(p.y<-sz.y)
		{
			Destroy(gameObject);
		}
	}
	
	
	public static void showMovingUpInfoLocal(string msg)
	{
        Transform msgPrefab = (Transform)Instantiate(NetworkBase.instance.movingUpInfoPrefabr, Vector3.zero, Quaternion.identity);
        InPlayMovungUpInfo mui = msgPrefab.GetComponent<InPlayMovungUpInfo>();
        mui.text = msg;
        mui.startFromScreenPosition = true;
        // Centred horizontally and at three quarters of the height measured from the top; on a
        // 1920x1080 screen the point is (960, 810).
        mui.screenPosition = new Vector2(Screen.width/2, Screen.height*0.75f);
	}
	
	public static void showMovingUpInfo(string msg, bool toAll)
	{
        // Standalone games and local-only requests spawn the label directly; otherwise every peer,
        // including this one, runs the NetworkController RPC, which calls showMovingUpInfoLocal.
        if (NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone || !toAll)
		{
			showMovingUpInfoLocal(msg);
		}
		else
		{
			NetworkController.instance.networkView.RPC("showMovingUpInfo", RPCMode.All, msg);
		}

	}
}
