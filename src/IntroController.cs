/*
 * Level menu controller. Start reads difficulty, timing and the highest unlocked level from
 * PlayerPrefs, and raises that level by one when the last race was won on it. Each frame, Update
 * enables level options from that value. When start is pressed, it turns the chosen option into
 * race settings and loads the race scene.
 */
using UnityEngine;

public class IntroController : MonoBehaviour {
	public int maxEnabledLevel;
	public static int currentLevel;
	public int[] maxTimes;
	
	void Start () {
		RaceController.difficulty=PlayerPrefs.GetInt ("difficulty",0);
		RaceController.timing=PlayerPrefs.GetInt ("timing",0);
		maxEnabledLevel=PlayerPrefs.GetInt ("maxEnabledLevel",0);
		
		if (RaceController.won && maxEnabledLevel==RaceController.currentLevel) {
			maxEnabledLevel=RaceController.currentLevel+1;
			PlayerPrefs.SetInt("maxEnabledLevel",maxEnabledLevel);
		}
		
		GUIOptions.setOption ("levelsOption",currentLevel.ToString ());
	}
	
	void Update () {
		GUIOptions go=GUIOptions.Find ("levelsOption");
		go.values [5].enabled=maxEnabledLevel>=3;
		go.values [4].enabled=maxEnabledLevel>=2;
		go.values [3].enabled=maxEnabledLevel>=2;
		go.values [2].enabled=maxEnabledLevel>=1;
		go.values [1].enabled=maxEnabledLevel>=1;
		go.values [0].enabled=true;
		int.TryParse (go.selectedValue, out currentLevel);
		
		if (GUIAElement.pressedButton=="moreGames") {
			NetworkController.instance.loadLevel ("moreGames");
		}
		
		if (GUIAElement.pressedButton=="start") {
			GUIOptions go2=GUIOptions.Find ("levelsOption");
			// Six options, two per level: even values race by day and odd ones by night, so "3"
			// gives level 1 at night.
			if(go2.selectedValue=="1" || go2.selectedValue=="0"){RaceController.currentLevel=0;}
			if(go2.selectedValue=="3" || go2.selectedValue=="2"){RaceController.currentLevel=1;}
			if(go2.selectedValue=="5" || go2.selectedValue=="4"){RaceController.currentLevel=2;}
			if(go2.selectedValue=="0" || go2.selectedValue=="2" || go2.selectedValue=="4"){ RaceController.raceOnNight=false;}
			else {RaceController.raceOnNight=true;}
			
			go2=GUIOptions.Find ("timingOptions");
			int.TryParse (go2.selectedValue, out RaceController.timing);
			
			go2=GUIOptions.Find ("difficultyOptions");
			int.TryParse (go2.selectedValue, out RaceController.difficulty);
			
			// maxTimes must have an entry for each level index from 0 to 2.
			RaceController.maxTime=maxTimes[RaceController.currentLevel];
			
			// The race scene index is the level plus one.
			NetworkController.instance.loadLevel (RaceController.currentLevel+1);
		}
	}
}
