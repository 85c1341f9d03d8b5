/*
 * Holds one game-wide controller reached through the static field c, together with the game
 * status, the pause flag, the screen size and a sound on/off flag. Awake keeps the first instance
 * and destroys the game object of any later one. checkOption reads the SOUNDS preference and
 * passes it to setAllSoundsStatus, which stores the flag, writes the preference and enables or
 * disables the AudioSources that FindObjectsOfType returns. The other helpers walk those same
 * sources to set or scale volume, or to play or stop them.
 */
using UnityEngine;


public class BaseController : MonoBehaviour
{
    public static BaseController c;
    public GameStatusEnum status;
    /// <summary>
    /// This is the reference size that GUIAElement scales overridden dimensions to, from a layout
    /// designed at 800 by 450.
    /// </summary>
    public static int screenWidth = 800;
    public static int screenHeight = 500;
    public bool inPause;
    /// <summary>
    /// sounds and frequent music
    /// </summary>

    public AudioClip writingSound;
    public AudioClip newButtonSound;
    public bool soundActive = true;

    /// <summary>
    /// fonts
    /// </summary>

    public Transform movingUpInfoPrefabr ;
    public Font font;

    public void Awake()
    {
        if (c != null)
        {
            print("Object already present " + c.transform.name);


            Destroy(gameObject);
            return;
        }
        c = this;


    }








    public virtual void checkOption()
    {
        string S = PlayerPrefs.GetString("SOUNDS");
        // Only the exact value "0" turns sound off, and a missing key yields an empty string, so
        // sound defaults to on.
        if (S == "0")
        {
            soundActive = false;
        }
        else
        {
            soundActive = true;
        }
        setAllSoundsStatus(soundActive);
    }

    /// <summary>
    /// This changes only the enabled state of the sources found now; it leaves soundActive and the
    /// stored preference untouched.
    /// </summary>
    public void setAllSoundsStatusTemporary( bool isActive)
    {
        Object[] oAs = FindObjectsOfType(typeof(AudioSource));

        foreach (Object o in oAs)
        {
            AudioSource a = (AudioSource)o;
            {
                a.enabled = isActive;
            }
        }

    }

    public void setAllSoundsStatus(bool isActive)
    {


        soundActive = isActive;
        if (isActive)
        {
            PlayerPrefs.SetString("SOUNDS", "1");
        }
        else
        {
            PlayerPrefs.SetString("SOUNDS", "0");
        }
        setAllSoundsStatusTemporary(isActive);
    }

    public void setAllSoundsVolume(float volume)
    {
        Object[] oAs = FindObjectsOfType(typeof(AudioSource));

        foreach (Object o in oAs)
        {
            AudioSource a = (AudioSource)o;
            {
                a.volume = volume;
            }
        }
    }
    public void setAllSoundsVolumeMult(float volume)
    {
        Object[] oAs = FindObjectsOfType(typeof(AudioSource));

        foreach (Object o in oAs)
        {
            AudioSource a = (AudioSource)o;
            {
                // Volumes are multiplied, so calls compound: two calls with 0.5 leave each source
                // at a quarter of its volume.
                a.volume *= volume;
            }
        }
    }
    public void startSounds(bool start)
    {
        Object[] oAs = FindObjectsOfType(typeof(AudioSource));

        foreach (Object o in oAs)
        {
            AudioSource a = (AudioSource)o;
            {
                if (start)
                {
                    a.Play();
                }
                else
                {
                    a.Stop();
                }
            }
        }

    }
    void Start()
    {

    }

    void Update()
    {

    }
}
