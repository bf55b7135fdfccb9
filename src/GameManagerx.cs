/*
 * Holds the game's shared progress and catalog in static fields: parallel car and track arrays,
 * the selected car and race, the player's cash, bonus flags and a played-game counter. One
 * GameManager object survives scene loads through Awake. Its Start picks up the cash sound, sets
 * the mobile flag and restores saved progress. Purchases and cash gains change the statics and
 * then call saveProgress, which writes locks, cash and the game counter under keys suffixed with
 * SaveSlot; LoadData reads them back.
 */
using UnityEngine;

public class GameManagerx : MonoBehaviour 
{
	public const string PublicKey = "YOUR_LICENSE_PUBLIC_KEY";

	public static string levelToLoad;

	public static string[] Scenes = new string[]{"SelectCarScene","SelectTRackScene","SelectPowerScene"};
	public static int CurrentScene =0;

	public static string[] CarNames = new string[] {"Red Devil","Blue Horse","Orange Devil","Yellow Sportster","Green Panthera","Turbo Police Devil"};
	public static string[] CarPrefabName = new string[] {"CAR1","CAR2","CAR3","CAR4","CAR5","CAR6"};
	public static int lastPurchasedCar = 0;
	/// <summary>
	/// Indexes line up across CarNames, CarPrefabName, CarLock, CarCost and CarCostHuman, and the
	/// track arrays follow the same pattern. "1" marks an entry as locked, and buyCar writes "0"
	/// once it is bought.
	/// </summary>
	public static string[] CarLock= new string[] {"1","1","1","1","1","1"};
	public static int[] CarCost = new int[]{8000,18000,35000,45000,65000,100000};
	public static string[] CarCostHuman = new string[]{"8 000 T$","18 000 T$","35 000 T$","45 000 T$","65 000 T$","100 000 T$"};
		
	public static string[] TrackNames = new string[]{"Tom's house","Rafael's house", "Mia's House"};
	public static string[] TrackPrefabName = new string[]{"Race1","Race2","Race3"};
	public static int lastPurchasedTrack = 0;
	public static string[] TrackLock= new string[]{"1","1","1","1"};
	public static int[] TrackCost = new int[]{6000,25000,38000};
	public static string[] TrackCostHuman = new string[]{"6 000 T$","25 000 T$","38 000 T$"};

	private GameObject gsl;

	public static string controlType = "touch";
	public static bool mobile = true;
	public static string SelectedCar = "CAR2";
	public static string SelectedRace = "Race1";
	public static int PlayersCASH = 9998888;
	public static AudioSource cashSound;
	public static int[] BestScore = new int[3];
	public static int NombreDePartie = 0;
	public static bool BonusA = false;
	public static bool BonusB = false;
	public static bool BonusC = false;

	public static string[] PurchasableItems = new string[]{"packa","packb","packc","packd"};
	public static int[] RewardItems = new int[]{10000,25000,75000,200000};

	/// <summary>
	/// Appended to every storage key, so the default slot stores cash under "Cashbeta". Changing it
	/// points saves and loads at a separate set of keys.
	/// </summary>
	public static string SaveSlot = "beta";
	public static int nbGamePlayed =0;//Save and loaded in Ganager, Used in last level for frequenced to show interstitial

	private static GameManagerx _instance = null;
	/// <summary>
	/// Looks up the scene object named GameManager on first use and caches its component; later
	/// calls return the cached reference.
	/// </summary>
	public static GameManagerx Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.Find("GameManager").GetComponent<GameManagerx>();
			}
			return _instance;
		}
	}
	public event OnStateChangeHandler OnStateChange;

	public GameState gameState { get; private set; }
	
	public void SetGameState(GameState gameState) 	{
		
		this.gameState = gameState;
		if (OnStateChange != null) 	{
			OnStateChange();
		}
	}
	public static int frequencePub = 3;
	public static bool created = false;

	/// <summary>
	/// After the first manager runs Awake, created stays true across scenes. Any GameManager a
	/// later scene brings in is then destroyed, and the surviving one keeps its state.
	/// </summary>
	void Awake() {
		if (GameObject.Find("GameManager") != null && created)
		 {
					Destroy(this);
					Destroy(gameObject);
		  } else{
			  DontDestroyOnLoad(this.gameObject);
			  created=true;
		  }
	}


	//check If Android
	void Start ()
	{
		AudioSource[] audios = GetComponents<AudioSource>();
		foreach (AudioSource audio in audios)
		{
			if(audio.clip.name == "CashRegisterChaChing")
			{
				GameManagerx.cashSound=audio;
			}
		}
		if (Application.platform == RuntimePlatform.Android) //mobile
		{
			mobile = true;
		}
		else
		{
			mobile = false;
		}

		LoadData(); //Load Player States

	}

	/// <summary>
	/// Deducts the price and unlocks the car before saving; for example, buyCar(1) takes 18000 from
	/// PlayersCASH and sets CarLock[1] to "0".
	/// </summary>
	public static void buyCar(int carIndex)
	{

		PlayersCASH -= CarCost[carIndex];
		CarLock[carIndex] ="0";	
		saveProgress();
	}
	public static void buyLevel (int trackIndex)
	{

		PlayersCASH -= TrackCost[trackIndex];
		TrackLock[trackIndex] ="0"; 
		saveProgress();
	}

	/// <summary>
	/// Writes car locks, cash, track locks and the game counter. BestScore is written only by
	/// LoadData, when its key is absent.
	/// </summary>
	public static void saveProgress()
	{
		ES2.Save(CarLock,"Locks"+SaveSlot);
		ES2.Save(PlayersCASH,"Cash"+SaveSlot);
		ES2.Save(TrackLock,"Track"+SaveSlot);
		ES2.Save(nbGamePlayed,"NbGamePlayed"+SaveSlot);


	}
	public static void addMoney(int money)
	{
		PlayersCASH += money;
		saveProgress();
	}
	
	public void GoToCar()
	{
		levelToLoad = "selectCar";
		Application.LoadLevel("Loading");
	}
	
	
	public void LoadData()
	{
		// Everything is read only when the car lock key exists, so on a first run the static
		// defaults stay in place. Missing BestScore or game-counter keys are created from the
		// current values.
		if(ES2.Exists("Locks"+SaveSlot))
		{
			CarLock = ES2.LoadArray<string>("Locks"+SaveSlot);
			TrackLock = ES2.LoadArray<string>("Track"+SaveSlot);
			PlayersCASH = ES2.Load<int>("Cash"+SaveSlot);
			if (ES2.Exists("BestScore"+SaveSlot)){
					BestScore = ES2.LoadArray<int>("BestScore"+SaveSlot);
			}
			else
			{
					ES2.Save(BestScore,"BestScore"+SaveSlot);
			}

			if (ES2.Exists("NbGamePlayed"+SaveSlot)){
				nbGamePlayed = ES2.Load<int>("NbGamePlayed"+SaveSlot);
			}
			else
			{
				ES2.Save(0,"NbGamePlayed"+SaveSlot);
			}
		}
	}
}
