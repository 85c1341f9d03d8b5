/*
 * Runs the single message box: it sets the text, optionally reveals it with a timed scramble
 * effect and sound, and hides it again. show fills the "Message" element and starts
 * StartStopTime.startTime(false, this). Closing goes through checkTimeOk, which waits until
 * Time.timeScale is back at StartStopTime.originalTimeScale. In a standalone game the OK button or
 * Escape starts the close. In networked games closeAfterTime closes the box after a fixed wait.
 * The static instance is set in Start, so showStatic and NetworkController.showMsgBox rely on
 * Start having already run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MsgBox : MonoBehaviour
{
	public static MsgBox instance;
	
	public string text;
	public bool showing = false;
	
	GUIAElement txt;
	AudioSource msgBoxSound;

	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		txt = (GUIAElement)transform.Find("Message").GetComponent(typeof(GUIAElement));
		msgBoxSound = (AudioSource)GetComponent(typeof(AudioSource));
	}
	
	// Update is called once per frame
	void Update() 
	{
		if (!showing)
		{
			return;	
		}
		// While the box is up, the cursor is made visible and unlocked on every frame so that the
		// OK button can be clicked.
		Screen.showCursor = true;
		Screen.lockCursor = false;
		
		if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone)
		{
			// Escape is turned into the OK button only while some button press is pending, so
			// Escape alone does nothing when pressedButton is empty.
			if (GUIAElement.pressedButton != string.Empty)
			{
				if (Input.GetKeyUp (KeyCode.Escape))
				{
					GUIAElement.pressedButton = "okMessageBoxButton";
				}
				if (GUIAElement.pressedButton == "okMessageBoxButton")
				{
					StartStopTime.startTime(true,this);
					StartCoroutine(checkTimeOk());
				}
			}
		}
		else
		{
			
		}
	}

	IEnumerator checkTimeOk()
	{
		// Waits one frame at a time until the time scale is back at its original value before
		// hiding the box.
		while(Time.timeScale != StartStopTime.originalTimeScale)
		{
			yield return 0;
		}

		showing = false;
		// Hides the whole hierarchy and then reactivates only the root, so the children disappear
		// while this component keeps getting Update calls.
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
	}
	
	public static void showStatic(string t, bool doWritingEffect, float timeToWait, bool toAll)
	{
		// Same routing as in InPlayMovungUpInfo: a local call for standalone games or when toAll
		// is false, otherwise an RPC to all peers through NetworkController.
		if(NetworkBase.instance.connectionType == NetworkBase.ConnectionType.StandAlone || !toAll)
		{
			instance.show(t, doWritingEffect, timeToWait);
		}
		else
		{
			NetworkController.instance.networkView.RPC("showMsgBox", RPCMode.All, t, doWritingEffect, timeToWait);
		}
	}
	
	public void show(string t, bool doWritingEffect, float timeToWait)
	{
		txt.text = t;
		if(doWritingEffect)
		{
			StartCoroutine(writingEffect(t, timeToWait));
			// StartCoroutine runs the effect up to its first yield before this line. The text is
			// blanked here, and the next effect frame fills it in again.
			txt.text = string.Empty;
		}
		else
		{
			showing = true;
			gameObject.SetActiveRecursively(true);
		}
		
		StartStopTime.startTime(false,this);

		if(NetworkBase.instance.connectionType != NetworkBase.ConnectionType.StandAlone)
		{
			// Only networked games close the box by themselves. A standalone game waits for OK or
			// Escape in Update.
			StartCoroutine(closeAfterTime());
		}
	}
	
	public IEnumerator closeAfterTime()
	{
		float totalTime = 6;
        // Yields each value from StartStopTime.WaitForSecondsGetEnum(6) until that enumeration
        // ends, then starts the close sequence.
        foreach (int j in StartStopTime.WaitForSecondsGetEnum(totalTime))
        {
            yield return j;
        }
		
		StartStopTime.startTime(true,this);
		StartCoroutine(checkTimeOk());
	}
	
	public IEnumerator writingEffect(string text, float timeToWait)
	{
		// showing is set before the optional wait so that other code sees the box as open while
		// the effect is still delayed.
		showing = true;
	
		if(timeToWait > 0)
		{
	        yield return StartStopTime.WaitForSeconds(timeToWait);
		}
		
		gameObject.SetActiveRecursively(true);
		
		float t = StartStopTime.realTime();
		float duration = 1.5f;
		
		float endTime = t + duration;
		
		bool doSound = false;
		
		// Lowers and mutes the other sounds while the looping writing sound plays. This only
		// happens when sound is on, and doSound records that for the closing click.
		if(BaseController.c.soundActive)
		{
			doSound = true;
			BaseController.c.setAllSoundsVolumeMult(0.7f);
			BaseController.c.setAllSoundsStatusTemporary(false);
			msgBoxSound.clip = BaseController.c.writingSound;
			msgBoxSound.loop = true;
			msgBoxSound.volume = 8f;
			msgBoxSound.Play();			
		}

		while(true)
		{
			t = StartStopTime.realTime();
			
			// p is the share of the 1.5 second run already elapsed. Example: text of length 10,
			// 0.6 s in, gives (0.9/1.5)=0.6, then 1-0.6=0.4, so 4 real letters and 6 random ones.
			float p = (endTime - t)/duration;
			if(p<0)
			{
				p = 0;	
			}
			p = 1f - p;

			int l = text.Length;
			
			int correctLetters = (int)(l * p);
			string s = text.Substring(0,correctLetters);
			
			// Adds one random lowercase letter for each position not yet revealed, so the string
			// always has the full text length.
			int i = correctLetters+1;
			while(i<l+1)
			{
				char c = (char)(ushort)(Random.value*21+65);
				s+=c.ToString().ToLower();
				i++;
			}
			
			txt.text = s;
			
			// The check comes after the text is set, so the last frame draws an almost complete
			// string before the exact text is set below.
			if(endTime < t)
			{
				break;	
			}
			
			yield return 0;
		}
		
		txt.text = text;
		msgBoxSound.Stop();
		
        // Holds the finished text for one real-time second before the closing sound plays.
        endTime = StartStopTime.realTime() + 1f;
        while (StartStopTime.realTime() < endTime)
		{
			yield return 0;
		}
		
		if(doSound)
		{
	        msgBoxSound.clip = BaseController.c.newButtonSound;
	        msgBoxSound.loop = false;
	        msgBoxSound.volume = 8f;
	        msgBoxSound.Play();
	        msgBoxSound.volume = 8f;
		}
	}
}
