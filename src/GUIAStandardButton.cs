/*
 * Adds behaviour to the GUIAElement on the same object, matching the object's name against
 * GUIAElement.pressedButton. In disableParent mode, a press or Escape deactivates the parent and
 * all its children. In boolOption mode, the text shows On or Off from a preference named after the
 * object, and a press flips that stored value.
 */
using UnityEngine;

public class GUIAStandardButton : MonoBehaviour {
    GUIAElement el;
	// Use this for initialization
	void Start () {
       el = (GUIAElement)GetComponent(typeof(GUIAElement));
    }
	public enum GUIAStandardButton_behaviour
	{
		disableParent,
		boolOption
	}
	
	public GUIAStandardButton_behaviour behaviour = GUIAStandardButton_behaviour.disableParent;
	// Update is called once per frame
	void Update () {
	    if(behaviour == GUIAStandardButton_behaviour.disableParent)
	    {
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				GUIAElement.pressedButton = transform.name;
			}
           if(GUIAElement.pressedButton == transform.name)
            transform.parent.gameObject.SetActiveRecursively(false);
        }
		
		if(behaviour == GUIAStandardButton_behaviour.boolOption)
		{
			string v = PlayerPrefs.GetString(transform.name);
			if(v=="1")
			{
				el.text = "On";
			}
			else
			{
				el.text = "Off";
			}
			
			if(GUIAElement.pressedButton == transform.name)
			{
				if(v=="1")
				{
					v = "0";
				}
				else
				{
					v = "1";
				}
				
				PlayerPrefs.SetString(transform.name,v);
			}
		}
	
	}
}
