/*
 * Shows and frees the cursor on start, then checks GUIAElement.pressedButton every frame. Four
 * button names send the top browser window to a game page, and two others reload the Intro scene.
 */
using UnityEngine;

public class MoreGamesController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Screen.showCursor = true;
        Screen.lockCursor = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // pressedButton is not reset here, so a matching name fires again each frame until another
        // script changes it.
        if (GUIAElement.pressedButton == "g_airF")
        {
            Application.ExternalEval("window.top.location.href = 'http://www.gameportal.example/index.cfm?category=game&page=1157'");

        }
        if (GUIAElement.pressedButton == "g_bc")
        {
            Application.ExternalEval("window.top.location.href = 'http://www.gameportal.example/index.cfm?category=game&page=1096'");

        }
        if (GUIAElement.pressedButton == "g_rl")
        {
            Application.ExternalEval("window.top.location.href = 'http://www.gameportal.example/index.cfm?category=game&page=972'");

        }
        if (GUIAElement.pressedButton == "g_traf3")
        {
            Application.ExternalEval("window.top.location.href = 'http://www.gameportal.example/index.cfm?category=game&page=895'");

        }
        if (GUIAElement.pressedButton == "g_sl" || GUIAElement.pressedButton == "PlayAgain")
        {
            Application.LoadLevel("Intro");

        }


    }
}
