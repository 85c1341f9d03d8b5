/*
 * Plays a countdown as a series of images drawn in OnGUI, one per second, each growing to full
 * size, and then switches the game to gamePlaying. countDownEffect waits one second, arms the
 * timer and starts the first tick sound. From then on, OnGUI advances the index, chooses the tick
 * or last-tick clip, and on the pass after the last image deactivates this object and sets
 * BaseController.c.status.
 */
using UnityEngine;
using System.Collections;

public class CountDown : MonoBehaviour
{
    public Texture2D[] images;

    public int i = 0;
    public bool finished = false;
    public static CountDown instance = null;
    public AudioClip countDouwnClip;
    public AudioClip countDouwnLastClip;
    public AudioSource audioSource;
    public bool waitForRPC = false;
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// This is the deadline for the current image; -1 means the timer is not armed, and OnGUI draws
    /// nothing while it is.
    /// </summary>
    float t = -1;

    public  IEnumerator  countDownEffect()
    {
        waitForRPC = false;

        if (finished)
        {
            gameObject.active = false;
            BaseController.c.status = GameStatusEnum.gamePlaying;
            yield break;
        }
        
        t = -1;
        yield return new WaitForSeconds(1f);   
        t = Time.time + 1;

        BaseController.c.status = GameStatusEnum.gameStarting;
        if (audioSource.enabled)
        {
            audioSource.clip = countDouwnClip;
            audioSource.Play();
        }
        
    }

    void OnGUI()
    {

        if (BaseController.c.status < GameStatusEnum.countDown)
        {
            return;
        }
        if (waitForRPC)
        {
            return;
        }
        
        if (t < 0)
        {
            return;
        }

        if (finished)
        {
            print("playing");
            gameObject.active = false;
            BaseController.c.status = GameStatusEnum.gamePlaying;
            return;
        }

        BaseController.c.status = GameStatusEnum.gameStarting;


    
        // This becomes true once the index runs past the last image, and the next OnGUI call then
        // ends the countdown in the branch above.
        finished = i >= images.Length;
        if (finished)
        {
            return;
        }


        int totalWidth = images[i].width;
        int totalHeigth = images[i].height;
        // The seconds left before the deadline run from 1 down to 0 and are cubed. With 0.5 s left
        // the factor is 0.125, so the image is drawn at 87.5% of its size, times eight.
        float pctDone = t - Time.time;
        if (pctDone < 0)
        {
            pctDone = 0;
        }
        pctDone = pctDone * pctDone * pctDone;

        totalWidth = (int)(totalWidth * (1 - pctDone));
        totalHeigth = (int)(totalHeigth * (1 - pctDone));

        totalWidth = totalWidth * 8;
        totalHeigth = totalHeigth * 8;
        int left = (Screen.width - totalWidth) / 2;
        int top = (Screen.height - totalHeigth) / 2;
        Rect rr = new Rect(left, top, totalWidth, totalHeigth);


        GUI.DrawTexture(rr, images[i]);

        if (Time.time > t)
        {
            i++;
            t = Time.time + 1;


            if (audioSource != null)
            {


                // After the last image the clip is cleared; before the final image the normal tick
                // is used, and for the final image the last-tick clip.
                if (i == images.Length)
                {
                    audioSource.clip = null;
                }
                else if (i < images.Length - 1)
                {
                    if (BaseController.c.soundActive)
                    {
                    audioSource.clip = countDouwnClip;
                    }
                }
                else
                {
                    if (BaseController.c.soundActive)
                    {
                    audioSource.clip = countDouwnLastClip;
                    }
                }
                if (BaseController.c.soundActive)
                {
                    audioSource.Play();
                }
            }
        }


    }
}
