/*
 * Runs the Escape pause menu: all child buttons are shown or hidden together, showing sets
 * BaseController.c.inPause, and StartStopTime ramps time down or back up. Each Update reads
 * GUIAElement.pressedButton to exit to the Intro scene, continue, toggle sound or open the option
 * menu. While the option menu is open, the pause menu counts as showing but is hidden, and it
 * returns once the option menu object has been deactivated.
 */
using UnityEngine;

public class EscScreen : MonoBehaviour
{

    public Transform optionMenu;
    Transform optionButton;
    Transform exitButton;
    GUIAElement soundButton;
    public static EscScreen instance;
    public bool showing = false;
    public bool showingOption = false;
    // Use this for initialization
    void Start()
    {
        optionButton = transform.Find("OptionButton");
        exitButton = transform.Find("ExitButton");
        soundButton = transform.Find("SoundOffButton").GetComponent<GUIAElement>();
        instance = this;
        // With no option menu, the exit button moves into the option button's place, which show
        // leaves hidden.
        if (optionMenu == null)
        {
            ((GUIAElement)exitButton.GetComponent(typeof(GUIAElement))).position = ((GUIAElement)optionButton.GetComponent(typeof(GUIAElement))).position;
        }

       
        show(false);
    }

    /// <summary>
    /// Each call also runs checkOption, which re-applies the stored sound setting to the sources,
    /// including ones just activated.
    /// </summary>
    void show(bool toShow)
    {
        showing = toShow;
        foreach (Transform o in transform)
        {
            o.gameObject.SetActiveRecursively(toShow);
        }

        if (toShow && optionButton != null)
        {
            optionButton.gameObject.SetActiveRecursively(optionMenu!=null);
        }
        if (toShow)
        {
            BaseController.c.inPause = true;
        }
        else
        {
            BaseController.c.inPause = false;
        }
        BaseController.c.checkOption();
    }

    // Update is called once per frame
    void Update()
    {
        if (instance.showing || instance.showingOption )
        {
            Screen.showCursor = true;
            Screen.lockCursor = false;
        }

        if (BaseController.c.soundActive)
        {
            soundButton.text = "Sound Off"; 
        }
        else
        {
            soundButton.text = "Sound On";
        }

        if (!showingOption)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (showing)
                {
                    // Escape while the menu is open is turned into a continue press, which the
                    // branch below handles in the same Update.
                    GUIAElement.pressedButton = ("ContinueButton"); // simulates continue press
                }
                else
                {
                    show(true);
                    StartStopTime.startTime(false, this);
                }
            }

            if (GUIAElement.pressedButton == "ExitButton")
            {
                // Time.timeScale is global, so the scale captured before the pause is put back
                // before the scene loads.
                Time.timeScale = StartStopTime.originalTimeScale;

                Application.LoadLevel("Intro");

            }
            else if (GUIAElement.pressedButton == "ContinueButton")
            {
                StartStopTime.startTime(true, this);
                show(false);
            }
            else if (GUIAElement.pressedButton == "SoundOffButton")
            {
                BaseController.c.setAllSoundsStatus(!BaseController.c.soundActive);

                StartStopTime.startTime(true, this);
                show(false);
            }
            else if (GUIAElement.pressedButton == "OptionButton")
            {
                show(false);
                showing = true;
                showingOption = true;
                
                optionMenu.gameObject.SetActiveRecursively(true);
            }
        }
        // The option menu closes by deactivating its own object; that is noticed here and the
        // pause menu is shown again.
        if (showingOption && showing && ! optionMenu.gameObject.active)
        {
            show(true);
            showingOption = false;
        }
    }
}
