/*
 * Runs one race level. Awake spawns the selected car at a random spawn point and scatters coins;
 * Start counts the game, resets per-race flags and launches the countdown coroutine. After the
 * countdown, Clock ticks the timer once a second and updateScore recomputes the total ten times a
 * second. When time runs out, GameOver leads into RaceResults, which reveals each score part,
 * applies bonus doublings, credits cash to GameManagerx and submits a leaderboard score. Pause
 * toggles Time.timeScale, and the navigation methods unpause before loading the Loading scene with
 * GameManagerx.levelToLoad set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;


[RequireComponent(typeof(AudioSource))]
public class LevelManager : MonoBehaviour
{
	//Ref to GUI text
	public TextMesh TimerLabel;
	public GameObject controleGUI;
	public Camera TheCamera;
	public GameObject[] StartPoint;
	public GameObject EndRaceGUIContainer;
	private AudioSource GameMusic,EndMusic;
	public GameObject BlackMASK;
	public AudioSource ImpactSound;
	public AudioSource SwooshSound;
	public int PackFounded;
	public int ArkCollected;

	//for points count
	public float score;
	public int driftPoints;
	public float stuntPoints;
	public int AirTimeBonus;
	public bool gameEnded;
	public bool gameStarted;
	public bool canNotSlowMotion;
	private Analytics Stats;
	private TextMesh ScoreGui;
	public GameObject CoinSpawnGObj;
	public GameObject CoinPrefab;
	
	public GameObject PauseSCR;
	public bool GamePaused;

    public GameObject Car;
	private Transform RaceResultPanel;
	private Transform wellDoneMessage;


	[SerializeField] private Transform Stunt1;	[SerializeField] private Transform Stunt2;	[SerializeField] private Transform Stunt3;

	public GameObject[] replacePoints;
	private GameObject GameManagerObj;
	public GameObject gs;
	public bool once;
	public int time = 30;

	public int countDownTime = 10;
	public string Vehicle ="Q7BRA";
	private string[] VehiclesArray =  new string[] {"Mini", "M3","M3Black","Cayenne"};
	private int finalscore;
	private GameObject BtNext;
	public GameObject scoreScreenShot;

	public int ArcheScorePoint=40;

	//=============================================GPG============================================================
	
	public List<string> leaderboardIds= new List<string>() {};
	//==============================================================================================================



	public bool gamePaused;
	void Awake()	{
		//Get replacement position from tag.
		StartPoint = GameObject.FindGameObjectsWithTag("PlayerSpawn");
		replacePoints = GameObject.FindGameObjectsWithTag("ReplaceCar");
		GameObject[] Zones = GameObject.FindGameObjectsWithTag("AirZone");

		// Replace points and air zones are marker objects: their renderers are turned off, so only
		// their transforms are used.
		foreach (GameObject h in replacePoints)		{
			h.renderer.enabled=false;//invisible by default
		}
		foreach (GameObject z in Zones)		{
			z.renderer.enabled=false;//invisible by default
		}
		PauseSCR.SetActive(false);
		
		//Instanciate Choosen Car
		Transform vehicleInstanciatePos = StartPoint[Random.Range(0,StartPoint.Length)].transform;

		// The car prefab is loaded from Resources by the name held in GameManagerx.SelectedCar, so
		// that name must match a prefab under a Resources folder.
		Car =(GameObject) Instantiate(Resources.Load(GameManagerx.SelectedCar), vehicleInstanciatePos.position, vehicleInstanciatePos.rotation);

		Car.name = "Car";//Give name to instanciated car

		GameObject[]spawnCoinPoints = GameObject.FindGameObjectsWithTag("CoinSpawn");
		Debug.Log("spawnCoinPoints : "+spawnCoinPoints.Length);
		int pointCount = spawnCoinPoints.Length;
		int k = 39;
		// k sets how many coins are placed. The returned indices pick spawn points out of
		// spawnCoinPoints, one coin per index.
		int[] indexArray = RandFuncs.SampleRemove(pointCount,k);
		for (int i =0; i < indexArray.Length;i++)
		{
			Instantiate(CoinPrefab, spawnCoinPoints[indexArray[i]].transform.position, spawnCoinPoints[indexArray[i]].transform.rotation);
		}
		Stunt1.gameObject .SetActive(false);
		Stunt2.gameObject .SetActive(false);
		Stunt3.gameObject .SetActive(false);

		//Activate GUI depending of the selected Controles
		if (GameManagerx.controlType == "touch")		{
		}
		
	else			{
			GameObject.Find("LeftBT").SetActive(false);GameObject.Find("RightBt").SetActive(false);
		}


		CoinSpawnGObj.SetActive(false);
		//Load Assets
		GameMusic = GameObject.Find("Music").GetComponent<AudioSource>();
		EndMusic = GameObject.Find("EndMusic").GetComponent<AudioSource>();
	}


	public void showStunt(int n)
	{
		Debug.Log("show stunt called in level manager");
		// The screenshot fires 0.3 s after the banner starts. CaptureScreen sends it to
		// GameServicesLib only for the first stunt of the level, because once is reset in Start.
		Invoke ("CaptureScreen",0.3f);
		// An n of 3 picks Stunt3, 2 picks Stunt2, and any other value falls back to Stunt1.
		StartCoroutine("ShowAndhideAferDelay",n == 3 ? Stunt3 : n == 2 ? Stunt2 : Stunt1);
	}

	public void CaptureScreen()
	{
		if (!once)
		{
			gs.SendMessage("CaptureScreenShot");once=true;
		}
		
	}
	
	/// <summary>
	/// Drops the banner to local y -96 in 0.2 s and holds it for 2 s. It then slides the banner
	/// back to y 200 and hides it 0.5 s later, after the return tween has finished.
	/// </summary>
	IEnumerator ShowAndhideAferDelay(Transform t)
	{
		t.gameObject.SetActive(true);
		Vector3 newPos = new Vector3(t.transform.position.x,200,t.transform.position.z);
		t.transform.position = newPos;
		TweenParms parms3 = new TweenParms().Prop("localPosition", new Vector3(0,-96,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(t.transform,0.2f,parms3);

		yield return new WaitForSeconds(2f);

		parms3 = new TweenParms().Prop("localPosition", new Vector3(0,200,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(t.transform,0.2f,parms3);
		yield return new WaitForSeconds(0.5f);
		t.gameObject.SetActive (false);
	}
	void Start()
	{
		// Counting and saving here means the banner checks below and in GoGarage or RestartLevel
		// see this game. With frequencePub at 3, games 3, 6 and 9 preload a banner.
		GameManagerx.nbGamePlayed++;
		GameManagerx.saveProgress();
		once= false;
		//LEVEL START
		
		gs = GameObject.Find("GameServicesLib");
		scoreScreenShot =  GameObject.Find("ScoreScreenShot");
		
		GameManagerObj =  GameObject.Find("GameManager");
		
		if (GameManagerx.nbGamePlayed % GameManagerx.frequencePub == 0)
		{
			gs.SendMessage("PreloadBanner");
		}
		//reset GameManager DATA for the new level.
		
		
		
		Debug.Log("GameStart");
		gameStarted = false;
		canNotSlowMotion = false;
		AirTimeBonus = 0;
		gamePaused = false;

		//RaceResultsPanel
		RaceResultPanel = GameObject.Find("RaceResults").transform;RaceResultPanel.gameObject.SetActive(false);
		wellDoneMessage = GameObject.Find("wellDone").transform;
		wellDoneMessage.gameObject.SetActive(false);
		ScoreGui = GameObject.Find("MoneyTXT").GetComponent<TextMesh>();
		
		// BonusA adds 20 s right after the countdown starts. Clock only begins after the
		// countdown, so a default race with the bonus runs 50 s instead of 30.
		StartCoroutine("decompte");
		if (GameManagerx.BonusA)
		{
			time +=20;
		}
	}

	/// <summary>
	/// Steps the countdown board through four positions 1.05 s apart, then sets gameStarted and
	/// starts Clock every 1 s and updateScore every 0.1 s. The board slides off and is hidden one
	/// step later.
	/// </summary>
	IEnumerator decompte()
	{
		GameObject CompteARebour = GameObject.Find("CompteARebour");
		float btDelay=1.05f;
		float twTime= 0.5f;
		
		CompteARebour.gameObject.SetActive(true);
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0,-687,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(CompteARebour.transform,twTime,parms);
		
		yield return new WaitForSeconds(btDelay);
		
		TweenParms parms2 = new TweenParms().Prop("localPosition", new Vector3(0,-450,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(CompteARebour.transform,twTime,parms2);
		
		yield return new WaitForSeconds(btDelay);
		
		TweenParms parms3 = new TweenParms().Prop("localPosition", new Vector3(0,-235,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(CompteARebour.transform,twTime,parms3);
		
		yield return new WaitForSeconds(btDelay);
		
		TweenParms parms4 = new TweenParms().Prop("localPosition", new Vector3(0,24,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(CompteARebour.transform,twTime,parms4);
		
		
		yield return new WaitForSeconds(btDelay);
		
		TweenParms parms5 = new TweenParms().Prop("localPosition", new Vector3(0,300,0)).Ease(EaseType.EaseInOutExpo);
		HOTween.To(CompteARebour.transform,twTime,parms5);
		
		gameStarted = true;
		
		InvokeRepeating("Clock",1,1);
		InvokeRepeating("updateScore",0.1f,0.1f);
		
		yield return new WaitForSeconds(btDelay); 
		CompteARebour.gameObject.SetActive(false);
	}

	private void Clock()
	{
		time--;
		TimerLabel.text = "" + time;
		// Time.timeScale is reset to 1 in case slow motion is running when time runs out. The game
		// music is muted and the end music started.
		if(time <= 0)
		{ 
			StopClock();
			StartCoroutine("GameOver","timesup");
			canNotSlowMotion =true;
			Time.timeScale =1f;
			GameMusic.volume=0f;
			EndMusic.volume=0.25f;
			EndMusic.Play();
		}
	}
	
	private void cleanInvokes()
	{
		
		CancelInvoke ("Clock");
		
		
	}
	/// <summary>
	/// Stops the clock, hides the driving controls and clears gameStarted for the timesup and crash
	/// reasons. After 1 s it hands over to RaceResults.
	/// </summary>
	private IEnumerator GameOver(string reason)//Called when we exit the level
	{
		cleanInvokes();
		controleGUI.gameObject.SetActive(false);
		if (reason == "timesup")
		{
			gameStarted=false;
		}
		
		
		else 
		{		
			if(reason == "crash")	
			{gameStarted=false;
			}
			
		}
		
		yield return new WaitForSeconds (1);
		StartCoroutine("RaceResults");
	}	
	
	
	void updateScore()
	{
		// Integer division keeps a tenth of the drift points. For example, driftPoints 1234,
		// stuntPoints 50.7 and 3 arks give 123 + 50 + 3*40 = 293. The label updates only while the
		// race runs and is not paused.
		finalscore = driftPoints/10;
		finalscore += (int) stuntPoints;

		finalscore += ArkCollected*ArcheScorePoint;
		if(gameStarted && !gamePaused)
		ScoreGui.text = "" +finalscore;
		
		
	}

	IEnumerator RaceResults()
	{
		// Stopping updateScore freezes finalscore, so the next tick does not overwrite the bonus
		// additions below.
		CancelInvoke ("updateScore");
		GameObject.Find ("InGameGUI").SetActive (false);
		wellDoneMessage.gameObject.SetActive(true);
		Vector3 newPos = new Vector3(wellDoneMessage.transform.position.x, -200,wellDoneMessage.transform.position.z);
		wellDoneMessage.transform.position = newPos;
		TweenParms parmsWD = new TweenParms().Prop("localPosition", new Vector3(0,0,15)).Ease(EaseType.EaseOutElastic);
		HOTween.To(wellDoneMessage.transform,1f,parmsWD);

		yield return new WaitForSeconds(2f);

		parmsWD = new TweenParms().Prop("localPosition", new Vector3(0,-200,15)).Ease(EaseType.EaseOutElastic);
		HOTween.To(wellDoneMessage.transform,1f,parmsWD);



		RaceResultPanel.gameObject.SetActive(true);
		newPos = new Vector3(RaceResultPanel.transform.position.x, -300,RaceResultPanel.transform.position.z);
		RaceResultPanel.transform.position = newPos;

		
		BtNext = GameObject.Find ("BtNext");
		BtNext.SetActive (false);

		
		TextMesh btxt =  GameObject.Find("BonusTXT").GetComponent<TextMesh>();btxt.gameObject.SetActive(false);
		TextMesh drxt =  GameObject.Find("DriftTXT").GetComponent<TextMesh>();drxt.gameObject.SetActive(false);
		TextMesh stxt =  GameObject.Find("StuntTXT").GetComponent<TextMesh>();stxt.gameObject.SetActive(false);
		TextMesh totaltxt =  GameObject.Find("ScoreTXT").GetComponent<TextMesh>();totaltxt.gameObject.SetActive(false);
		TextMesh totalCash =  GameObject.Find("PlayerCash").GetComponent<TextMesh>();totalCash.gameObject.SetActive(false);
		
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0,0,0)).Ease(EaseType.EaseOutElastic);
		HOTween.To(RaceResultPanel.transform,1f,parms);
		
		float tdelay = 0.75f;
		yield return new WaitForSeconds(tdelay);
		drxt.gameObject.SetActive(true);
		// driftPoints/10 is integer division before the float conversion, so it matches the drift
		// share already inside finalscore; adding it again under BonusB doubles that share.
		float drscore =  driftPoints/10;
		drxt.text =""+ drscore;
		yield return new WaitForSeconds(tdelay/2);
		if (GameManagerx.BonusB)
		{
			drxt.text =""+ drscore + " x 2";
			finalscore += (int) drscore;
		}


		yield return new WaitForSeconds(tdelay);
		stxt.gameObject.SetActive(true);
		stxt.text =""+stuntPoints;
		yield return new WaitForSeconds(tdelay/2);
		// BonusC doubles the stunt share the same way, adding the truncated stuntPoints a second
		// time.
		if (GameManagerx.BonusC)
		{
			stxt.text =""+stuntPoints + " x 2";
			finalscore+= (int)stuntPoints;
		}

		
		yield return new WaitForSeconds(tdelay);
		btxt.gameObject.SetActive(true);
		btxt.text =""+ArkCollected*ArcheScorePoint;
		// Cash is credited once with finalscore, after both bonuses are applied, and saved at
		// once.
		GameManagerx.PlayersCASH+= finalscore;
		GameManagerx.saveProgress();
		
		
		yield return new WaitForSeconds(tdelay);
		
		SubmitScore();
		
		
		totaltxt.gameObject.SetActive(true);
		totaltxt.text =""+finalscore;




		if (scoreScreenShot!=null){
		scoreScreenShot.GetComponent<TextMesh>().text=""+finalscore;
		}
		
		
		Debug.Log("sendmessage");
		// SetScoreToPost goes to components on this same GameObject, carrying the total as a
		// string.
		gameObject.SendMessage("SetScoreToPost", ""+finalscore);
		
		yield return new WaitForSeconds(tdelay);


		totalCash.gameObject.SetActive(true);
		totalCash.text = ""+GameManagerx.PlayersCASH;
		gs.SendMessage ("LoadImageOnWall");

		yield return new WaitForSeconds(tdelay);
		BtNext.SetActive(true);


		// Bonus flags are cleared at the end, so each bonus applies to a single race.
		GameManagerx.BonusA = false;
		GameManagerx.BonusB = false;
		GameManagerx.BonusC = false;



	}

	/// <summary>
	/// Only the entry whose TrackPrefabName matches SelectedRace can submit, and only when
	/// finalscore beats that track's stored best. The message carries "leaderboardId/score", so
	/// leaderboardIds needs an entry for each checked track.
	/// </summary>
	public void SubmitScore()
	{
		for (int j =0; j < GameManagerx.BestScore.Length;j++)
		{
			if (GameManagerx.SelectedRace == GameManagerx.TrackPrefabName[j]&& finalscore > GameManagerx.BestScore [j])
			{
				
				gs.SendMessage("submitScore", leaderboardIds[j]+"/"+finalscore);
			}
		}
	}
	void showContinueBT()
	{
		
		Debug.Log("ShowContinueBT");
	}
	private void StopClock()
	{
		CancelInvoke("Clock");
	}
	
	/// <summary>
	/// Toggles pause: timeScale 0 freezes physics and WaitForSeconds coroutines, and 1 resumes
	/// them; PauseSCR follows the flag.
	/// </summary>
	void Pause()
	{
		if(!gamePaused)
		{
			gamePaused = true;
			PauseSCR.SetActive(true);
			Time.timeScale = 0;
			Debug.Log("Game Paused");
		}
		
		else	{
			gamePaused = false;
			PauseSCR.SetActive(false);
			Time.timeScale = 1;
			Debug.Log("Game UNPaused");
		}
	}
	
	
	/// <summary>
	/// Returns the replace point with the smallest squared distance to the car. Squared distance
	/// keeps the same order without a square root, and the result is null when there are no replace
	/// points.
	/// </summary>
	Transform NearestReplace()
	{
		var nearestSqrDistance = Mathf.Infinity;		
		Transform closestReplace = null;
		
		foreach (GameObject replacePoint in replacePoints)
		{
			Vector3 replacePosition = replacePoint.transform.position;
			var sqrDistance = (replacePosition - Car.transform.position).sqrMagnitude;			
			
			if (sqrDistance < nearestSqrDistance)
			{
				closestReplace	= replacePoint.transform;				
				nearestSqrDistance = sqrDistance;			
				
			}				
		}
		
		return closestReplace;
	}
	
	/// <summary>
	/// Teleports the car to the nearest replace point, takes its rotation and zeroes the car's
	/// velocity. This needs at least one replace point in the scene.
	/// </summary>
	void flipcar(bool isPaused)
	{
		Transform tempTransform = NearestReplace();		
		
		Car.transform.position = tempTransform.position;
		Car.transform.rotation = tempTransform.rotation;
		Car.rigidbody.velocity	= Vector3.zero;
		
	}
	
	
	void GoGarage()
	{
		
		Debug.Log("GoGarage");
		// Unpausing first restores Time.timeScale to 1, which would otherwise stay at 0 after the
		// scene changes.
		if (gamePaused)
		{
			Pause();
		}
		GameManagerx.levelToLoad = "selectCar";
		Application.LoadLevel("Loading");
		// The banner is shown on the same every-frequencePub-games schedule that Start uses to
		// preload it.
		if (GameManagerx.nbGamePlayed % GameManagerx.frequencePub == 0)
		{
			gs.SendMessage ("ShowBanner");
		}
		
		GameManagerx.CurrentScene = 0;
		
	}
	
	void GoHome()
	{
		
		Debug.Log("GoHome");
		if (gamePaused)
		{
			Pause();
		}
		GameManagerx.CurrentScene = 0;
		GameManagerx.levelToLoad = "Home";
		Application.LoadLevel("Loading");
		
	}
	
	void RestartLevel()
	{
		Debug.Log("RestartLevel");
		if (gamePaused)
		{
			Pause();
		}
		
		// Reloads the current level by routing the Loading scene back to its own name.
		GameManagerx.levelToLoad = Application.loadedLevelName;
		Application.LoadLevel("Loading");
		if (GameManagerx.nbGamePlayed % GameManagerx.frequencePub == 0)
		{
			gs.SendMessage ("ShowBanner");
		}
		
	}
}
