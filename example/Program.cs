/*
 * The host's part that Unity plays for these scripts: builds the objects that the game's scenes
 * hold, with their inspector values, then runs frames until the race results are up and prints
 * what the screen shows. Usage: example [DRIFT STUNT ARCHES], the points the car scores.
 */
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Every TextMesh that BuildScene makes, in the order made, so texts[0] is the Timer label;
	/// Main prints the active ones at the end.
	/// </summary>
	static List<TextMesh> texts = new List<TextMesh>();

	public static void Main(string[] args)
	{
		// BuildScene only creates objects, and no script Awakes until the first PlayerLoop.Run, so
		// the points set next are in place before the level runs.
		LevelManager level = BuildScene();
		// A missing argument counts as zero, and a non-numeric one makes Parse throw; for example,
		// "example 1230 50 3" gives 1230 drift points, 50 stunt points and 3 arches.
		level.driftPoints = args.Length > 0 ? int.Parse(args[0]) : 0;
		level.stuntPoints = args.Length > 1 ? float.Parse(args[1]) : 0;
		level.ArkCollected = args.Length > 2 ? int.Parse(args[2]) : 0;
		// Both are looked up now, while still active, because GameObject.Find skips inactive
		// objects and could miss them later.
		GameObject results = GameObject.Find("RaceResults"), next = GameObject.Find("BtNext");
		do
		{
			// Each frame takes at least 5 ms of real time, so a pending WWW request has real time
			// to finish while game time moves 0.05 s per frame.
			Thread.Sleep(5);
			PlayerLoop.Run(1, 0.05f);
		} while (!results.activeSelf || !next.activeSelf);
		foreach (TextMesh text in texts)
		{
			// Hidden labels are left out, and each shown one prints as "name: text" in the order
			// the labels were made.
			if (text.gameObject.activeSelf)
				Console.WriteLine(text.gameObject.name + ": " + text.text);
		}
	}

	// The first scene's objects, the car and coin prefabs, then the race scene GameManagerx.SelectedRace.
	public static LevelManager BuildScene()
	{
		// Reset empties the scene, queues and clock, and texts is cleared too, so that BuildScene
		// can run more than once in a process.
		PlayerLoop.Reset();
		texts.Clear();
		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<GameManagerx>();
		// The two sources differ only by clip, and GameManagerTests expects the cash sound to be
		// the CashRegisterChaChing one, which is added first.
		manager.AddComponent<AudioSource>().clip = new AudioClip { name = "CashRegisterChaChing" };
		manager.AddComponent<AudioSource>().clip = new AudioClip { name = "ButtonClick" };
		AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
		ads.GameId = 3;
		ads.DefaultAdNetwork = "unity";
		ads.DefaultMarketUrl = "market://details?id=racing";
		foreach (string car in GameManagerx.CarPrefabName)
		{
			GameObject prefab = new GameObject(car);
			prefab.AddComponent<Rigidbody>();
			// Resources.Add takes the prefab out of the scene list, so Find and the player loop
			// never see it; the Rigidbody goes with every clone.
			Resources.Add(car, prefab);
		}
		// Instantiate copies the tag, so the coin clones can be found with
		// FindGameObjectsWithTag("Coin").
		GameObject coin = new GameObject("Coin") { tag = "Coin" };
		Resources.Add("Coin", coin);

		// Set directly rather than through LoadLevel, so nothing is unloaded and the race objects
		// join the first scene's objects in one list.
		Application.loadedLevelName = GameManagerx.SelectedRace;
		new GameObject("Music").AddComponent<AudioSource>();
		new GameObject("EndMusic").AddComponent<AudioSource>();
		new GameObject("GameServicesLib").AddComponent<GameServicesLib>();
		// These are bare markers with no components, found and toggled by name; Main waits for
		// RaceResults and BtNext to be active.
		foreach (string name in new[] { "RaceResults", "wellDone", "CompteARebour", "InGameGUI", "BtNext", "LeftBT", "RightBt" })
			new GameObject(name);
		// The order matters: texts[0] must be Timer, since it becomes TimerLabel below.
		foreach (string name in new[] { "Timer", "MoneyTXT", "DriftTXT", "StuntTXT", "BonusTXT", "ScoreTXT", "PlayerCash", "ScoreScreenShot" })
			texts.Add(new GameObject(name).AddComponent<TextMesh>());
		Place("PlayerSpawn", 2);
		Place("ReplaceCar", 3);
		Place("AirZone", 1);
		Place("CoinSpawn", 6);

		GameObject levelObject = new GameObject("LevelManager");
		levelObject.AddComponent<GameServicesLib>();
		LevelManager level = levelObject.AddComponent<LevelManager>();
		level.TimerLabel = texts[0];
		level.controleGUI = new GameObject("Controls");
		level.PauseSCR = new GameObject("PauseScreen");
		level.CoinSpawnGObj = new GameObject("CoinSpawns");
		level.CoinPrefab = coin;
		level.leaderboardIds = new List<string> { "LB_Race1", "LB_Race2", "LB_Race3" };
		// The Stunt fields are non-public, so reflection sets them; if a name stops matching,
		// GetField gives null and the SetValue call throws.
		foreach (string stunt in new[] { "Stunt1", "Stunt2", "Stunt3" })
			typeof(LevelManager).GetField(stunt, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(level, new GameObject(stunt).transform);

		GameObject camera = new GameObject("Camera");
		level.TheCamera = camera.AddComponent<Camera>();
		// The shader names are what Graphics.Blit logs, and EffectTests looks for "Hidden/Sepia
		// Tone".
		camera.AddComponent<SepiaToneEffect>().shader = new Shader { name = "Hidden/Sepia Tone" };
		camera.AddComponent<TwirlEffect>().shader = new Shader { name = "Hidden/Twirt Effect Shader" };
		camera.AddComponent<VortexEffect>().shader = new Shader { name = "Hidden/Twist Effect" };
		return level;
	}

	/// <summary>
	/// Point i is named tag+i and placed at (50i, 0, 20i), turned 2i radians about Y; for example,
	/// ReplaceCar2 sits at (100, 0, 40).
	/// </summary>
	static void Place(string tag, int count)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject point = new GameObject(tag + i) { tag = tag };
			point.transform.position = new Vector3(i * 50, 0, i * 20);
			point.transform.rotation = new Quaternion(0, MathF.Sin(i), 0, MathF.Cos(i));
			// Only these two kinds get a Renderer, whose enabled flag LevelManagerTests checks; on
			// the other points the renderer property is null.
			if (tag == "ReplaceCar" || tag == "AirZone")
				point.AddComponent<Renderer>();
		}
	}
}
