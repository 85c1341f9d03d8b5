using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Runs a race: applies settings, sets night lighting, counts laps from the piece under the car and
/// ends the race.
/// </summary>
public class RaceController : MonoBehaviour {
	//element
	public Transform 				car;

	//static configuration
	public static	int timing=1;//0 easy 1 normal 2 velocity
	public static	int difficulty;
	public static	int maxNumberOfLaps=1;
	public static	int currentLevel;
	
	//info data
	public GUIAElement	dataToShow;
	public int 	currentStreetPosition;
	public int 	numberOfLaps;
	public 	bool terminated;
	public float currentTime;
	public static float	maxTime;	//max time allowed
	public static bool won;			//segnala che la partita appena conclusa è stata vinta	
	
	//luci
	public 	Transform	light1,light2;  //punti delle luci che stanno sulla strada
	public 	Transform	lightToInstantiate;  //luce da istanziare
	public 	Vector3		relativeLightPosition;  //posizione relativa della luce istanziata
	public static	bool		raceOnNight;//se true fa la gara al buio

	private float startTime=-1;
	
	public Dictionary<int,int>	passedElements=new Dictionary<int,int>();
	
	IEnumerator Start () {
		//reset
		NetworkController.instance.startCountDown ();
		//riattivo i suoni
		BaseController.c.setAllSoundsStatus(BaseController.c.soundActive);
		
		//prendo i giri da utilizzare
		if (GUIOptions.storedValues.ContainsKey ("numOfLapsOption")) {
			int.TryParse (GUIOptions.storedValues ["numOfLapsOption"], out maxNumberOfLaps);
		}
		
		//in base al tempo che si sta utilizzando setto la velocità del gioco
		maxTime*=maxNumberOfLaps;
		// Lower timing values slow the whole game, giving more real time; other values leave
		// timeScale as it is.
		if (timing == 0) {
			Time.timeScale=0.90f;
		}		
		if (timing == 1) {
			Time.timeScale=0.95f;
		}		
		if (timing == 2) {
			Time.timeScale=1;
		}

		car.SendMessage ("setDifficulty",difficulty);
		//se non siamo già pronti a partire, blocco l'utente
		if (!CountDown.instance.finished) {
			// Keeps the car locked until the countdown ends.
			car.SendMessage ("setGameFinisced");
		}
		
		//gestisco la causa notturna
		if (raceOnNight) {
			//prendo le luci di giorno presenti sullo stradario
			GameObject streetContainerAll = GameObject.Find ("StreetCreationAll");
			Light [] ls=streetContainerAll.GetComponentsInChildren<Light>();
			foreach (Light l in ls) {
				//le spengo
				l.gameObject.SetActiveRecursively (false);
			}
			
			//rendo tutto più scuro
			float lv=0.02f;
			RenderSettings.ambientLight=new Color(lv,lv,lv);//tutta notte
			RenderSettings.skybox=null;
			Camera.mainCamera.backgroundColor=RenderSettings.ambientLight;
			Camera.mainCamera.far=200;
	
			//instanzio "nuove" luci
			Quaternion qDown= Quaternion.LookRotation(Vector3.down);
			// Iterating a Transform visits its direct children, so each child of light1 and light2
			// gets one light.
			foreach (Transform th1 in light1) {
				//instanzio
				Transform nl= (Transform)Instantiate(lightToInstantiate,Vector3.zero, qDown);
				nl.parent=th1;
				nl.localPosition=relativeLightPosition;
			}
			
			foreach (Transform th2 in light2) {
				//instanzio
				Transform nl= (Transform)Instantiate(lightToInstantiate,Vector3.zero, qDown);
				nl.parent=th2;
				nl.localPosition=relativeLightPosition;
			}
		}

		//spengo le luci delle auto
		else {
			car.Find ("LightCarLight").light.enabled=false;
		}
		//metto i suoni a posto con un hack
		yield return 0;
		// Toggling sound off and on over two frames reapplies the setting to sounds created during
		// this Start.
		bool tmp=BaseController.c.soundActive;
		BaseController.c.setAllSoundsStatus (!tmp);
		yield return 0;
		BaseController.c.setAllSoundsStatus (tmp);

		//aspetto che sia finito il count down
		while (!CountDown.instance.finished) {
			yield return 0;
		}
		//sono pronto per iniziare la gara
		car.SendMessage ("setGameStarted");
	}
	
	void Update () {
		//segno il momento nel quale iniziamo la gara
		if (startTime<0 && BaseController.c.status == GameStatusEnum.gamePlaying) {
			startTime=Time.time;
		}
		
		//prendo le coordinate
		Vector3 pos=car.position;
		// Track pieces are named "@" plus their index; the first such hit under the car gives the
		// current piece. With no hit the previous index stays.
		RaycastHit [] hits=Physics.RaycastAll (pos,Vector3.down);
		foreach (RaycastHit hit in hits) {
			if (!hit.transform.name.StartsWith ("@")) {
				continue;
			}
			string v=hit.transform.name.Replace("@",String.Empty);
			int.TryParse (v, out currentStreetPosition);
			break;
		}
		//segno l'elemento passato
		passedElements [currentStreetPosition] = 1;
		//se ho passato tutti gli elementi ed ero sul primo ho finito un giro
		if (passedElements.Count == StreetElementCompCont.c.elements.Length && currentStreetPosition == 0) {
			numberOfLaps++;
			passedElements.Clear ();
			InPlayMovungUpInfo.showMovingUpInfoLocal (numberOfLaps + " lap");
		}
		
		
		//gestico come se la corsa si fosse conclusa
		if (!terminated) {
			// Set once; the coroutine starts only on the frame the final lap completes.
			terminated= (numberOfLaps == maxNumberOfLaps);
			if (terminated) {
				StartCoroutine(gameTermination());
			}

			if (startTime>=0) {
				// Rounded to hundredths for display, e.g. 12.3456 shows as 12.35.
				currentTime = (float)Math.Round(Time.time - startTime,2);
			} else {
				currentTime=0;
			}
			dataToShow.text="Time: "+currentTime+"\n"+"Best: "+maxTime;
		}
	}
	
	//funzione di terminazione della partita
	IEnumerator gameTermination() {
		//dico alla macchina di fermarsi
		yield return 0;
		car.SendMessage ("setGameFinisced");
		//aspetto che si sia fermata
		BaseController.c.status=GameStatusEnum.gameShowingEnd;
		// Waits until the car has nearly stopped, speed at most 1.
		while (true) {
			if (car.rigidbody.velocity.magnitude>1) {
				yield return 0;
			} else {
				break;
			}
		}
		
		//aspetto un po' di tempo
		yield return new WaitForSeconds(1);		
		//carico il risultato della terminazione
		if (currentTime<maxTime) {
			MsgBox.showStatic("Congratulation ! You win.",true,10,false);
			won=true;
		} else {
			MsgBox.showStatic("Sorry you lose",true,10,false);
			won=false;
		}
		//mi metto in modalità termination per bloccare lo spegnimento del cartello
		BaseController.c.status=GameStatusEnum.gameShowingEnd;
		//loop fino a che ero visibile
		while (MsgBox.instance.showing) {
			yield return 0;
		}
		//aspetto un po' di tempo
		yield return new WaitForSeconds(1);
		//Carico il primo o altri casualmente
		float rnd=UnityEngine.Random.value;
		// About 30% of finishes go to the moreGames scene, the rest to Intro.
		if (rnd>0.7f) {
			NetworkController.instance.loadLevel ("moreGames");					
		} else {
			NetworkController.instance.loadLevel ("Intro");							
		}
	}

}
