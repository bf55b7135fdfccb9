/*
 * Checks GameManagerx: only one instance survives, Start restores saved progress, shop purchases
 * charge and save, GoToCar loads through the loading scene, and SetGameState calls its handlers.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : SceneTest
{
	[Fact]
	public void SecondGameManagerIsDestroyed()
	{
		// The first frame Awakes the scene's manager, so it already holds the instance when the
		// second one wakes.
		PlayerLoop.Run(1, 0.1f);
		GameObject second = new GameObject("GameManager");
		second.AddComponent<GameManagerx>();
		PlayerLoop.Run(1, 0.1f);
		// Destroying only the GameObject would leave the component in its list, so this passes
		// only if the component itself was destroyed.
		Assert.Null(second.GetComponent<GameManagerx>());
		Assert.NotNull(GameObject.Find("GameManager").GetComponent<GameManagerx>());
		Assert.Same(GameObject.Find("GameManager").GetComponent<GameManagerx>(), GameManagerx.Instance);
	}

	[Fact]
	public void StartLoadsWhatAnEarlierRunSaved()
	{
		GameManagerx.PlayersCASH = 1234;
		GameManagerx.CarLock = new[] { "0", "0", "1", "1", "1", "1" };
		GameManagerx.nbGamePlayed = 7;
		GameManagerx.saveProgress();
		ES2.Save(new[] { 5, 6, 7 }, "BestScorebeta");
		// The saved values are overwritten in memory, so the asserts can pass only if Start reads
		// them back.
		GameManagerx.PlayersCASH = 0;
		GameManagerx.CarLock = new[] { "1", "1", "1", "1", "1", "1" };
		GameManagerx.nbGamePlayed = 0;
		GameManagerx.mobile = true;
		PlayerLoop.Run(1, 0.1f);
		Assert.Equal("CashRegisterChaChing", GameManagerx.cashSound.clip.name);
		Assert.False(GameManagerx.mobile);
		Assert.Equal(1234, GameManagerx.PlayersCASH);
		Assert.Equal("0", GameManagerx.CarLock[1]);
		Assert.Equal(new[] { 5, 6, 7 }, GameManagerx.BestScore);
		// A saved count of 7 comes back as 8.
		Assert.Equal(8, GameManagerx.nbGamePlayed);
	}

	[Fact]
	public void ShopTakesThePriceUnlocksAndSaves()
	{
		PlayerLoop.Run(1, 0.1f);
		GameManagerx.PlayersCASH = 100000;
		GameManagerx.buyCar(2);
		GameManagerx.buyLevel(1);
		GameManagerx.addMoney(500);
		// 100000 - 35000 for car 2 - 25000 for level 1 + 500 = 40500.
		Assert.Equal(100000 - 35000 - 25000 + 500, GameManagerx.PlayersCASH);
		Assert.Equal(GameManagerx.PlayersCASH, ES2.Load<int>("Cashbeta"));
		Assert.Equal("0", ES2.LoadArray<string>("Locksbeta")[2]);
		Assert.Equal("0", ES2.LoadArray<string>("Trackbeta")[1]);
	}

	[Fact]
	public void GoToCarLoadsTheLoadingScene()
	{
		PlayerLoop.Run(1, 0.1f);
		GameObject.Find("GameManager").GetComponent<GameManagerx>().GoToCar();
		PlayerLoop.Run(1, 0.1f);
		Assert.Equal("selectCar", GameManagerx.levelToLoad);
		// Loading is the scene loaded at the end of the frame, and levelToLoad keeps the
		// destination; the GameManager survives the load.
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("GameManager"));
	}

	[Fact]
	public void SetGameStateCallsTheHandlers()
	{
		GameManagerx manager = GameObject.Find("GameManager").GetComponent<GameManagerx>();
		int calls = 0;
		manager.OnStateChange += () => calls++;
		// GameState has no named members, so a cast number stands for a state.
		manager.SetGameState((GameState)2);
		Assert.Equal((GameState)2, manager.gameState);
		Assert.Equal(1, calls);
	}
}
