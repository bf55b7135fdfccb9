/*
 * Drives the race level frame by frame: its setup, the countdown, the results and bonuses,
 * best-score submission, stunt banners, pause, flipped-car recovery and leaving. Each test sets
 * GameManagerx statics or level points before its first PlayerLoop.Run, because the scripts wake
 * only then.
 */
using UnityEngine;
using Xunit;

public class LevelManagerTests : SceneTest
{
	[Fact]
	public void AwakeSetsUpTheLevel()
	{
		GameManagerx.controlType = "keys";
		PlayerLoop.Run(1, 0.1f);
		GameObject car = GameObject.Find("Car");
		Assert.NotNull(car.rigidbody);
		// The car stands exactly on one of the PlayerSpawn points made by Place.
		Assert.Contains(GameObject.FindGameObjectsWithTag("PlayerSpawn"), p => p.transform.position.Equals(car.transform.position));
		GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
		Assert.NotEmpty(coins);
		Assert.All(coins, c => Assert.Contains(GameObject.FindGameObjectsWithTag("CoinSpawn"), p => p.transform.position.Equals(c.transform.position)));
		Assert.All(level.replacePoints, p => Assert.False(p.renderer.enabled));
		Assert.False(GameObject.FindGameObjectsWithTag("AirZone")[0].renderer.enabled);
		// Find skips inactive objects, so null means each of these is hidden or gone, without
		// telling which.
		foreach (string hidden in new[] { "PauseScreen", "Stunt1", "Stunt2", "Stunt3", "CoinSpawns", "LeftBT", "RightBt" })
			Assert.Null(GameObject.Find(hidden));
	}

	[Fact]
	public void RaceStartsAndTheClockCountsDown()
	{
		GameManagerx.nbGamePlayed = 2;
		GameManagerx.BonusA = true;
		level.driftPoints = 1230;
		level.stuntPoints = 50;
		level.ArkCollected = 3;
		PlayerLoop.Run(1, 0.1f);
		// The count of 2 is saved as 3 in the race's first frame.
		Assert.Equal(3, ES2.Load<int>("NbGamePlayedbeta"));
		Assert.Contains("GameServicesLib: PreloadBanner", log.ToString());
		RunUntil(() => level.TimerLabel.text == "49");
		// Ten frames of 0.1 s make one second, taking the label from 49 to 48.
		PlayerLoop.Run(10, 0.1f);
		Assert.Equal("48", level.TimerLabel.text);
		Assert.Equal("293", Text("MoneyTXT"));
	}

	[Fact]
	public void TimesUpShowsTheResultsWithBonuses()
	{
		GameManagerx.BonusB = true;
		GameManagerx.BonusC = true;
		GameManagerx.BestScore = new int[3];
		level.driftPoints = 1230;
		level.stuntPoints = 50;
		level.ArkCollected = 3;
		int cash = GameManagerx.PlayersCASH;
		RunRace();
		Assert.Equal("0", level.TimerLabel.text);
		Assert.True(GameObject.Find("EndMusic").GetComponent<AudioSource>().isPlaying);
		// Drift shows as a tenth of 1230; the score is 123 x 2 + 50 x 2 + 120 = 466.
		Assert.Equal("123 x 2", Text("DriftTXT"));
		Assert.Equal("50 x 2", Text("StuntTXT"));
		Assert.Equal("120", Text("BonusTXT"));
		Assert.Equal("466", Text("ScoreTXT"));
		Assert.Equal("466", Text("ScoreScreenShot"));
		Assert.Equal(cash + 466, GameManagerx.PlayersCASH);
		Assert.Equal("" + GameManagerx.PlayersCASH, Text("PlayerCash"));
		Assert.Equal(GameManagerx.PlayersCASH, ES2.Load<int>("Cashbeta"));
		foreach (string message in new[] { "submitScore LB_Race1/466", "SetScoreToPost 466", "LoadImageOnWall" })
			Assert.Contains("GameServicesLib: " + message, log.ToString());
		// Both bonuses are used up by this race.
		Assert.False(GameManagerx.BonusB || GameManagerx.BonusC);
		PlayerLoop.Run(20, 0.1f);
		// Twenty more frames leave the timer at 0 rather than below it.
		Assert.Equal("0", level.TimerLabel.text);
	}

	[Fact]
	public void ScoreNotAboveTheBestIsNotSubmitted()
	{
		GameManagerx.BestScore = new[] { 5000, 0, 0 };
		level.driftPoints = 1230;
		RunRace();
		// 1230 drift points show as 123, which is below BestScore[0] = 5000.
		Assert.Equal("123", Text("ScoreTXT"));
		Assert.DoesNotContain("submitScore", log.ToString());
	}

	[Fact]
	public void StuntBannerComesAndGoesWithOneScreenshot()
	{
		PlayerLoop.Run(1, 0.1f);
		level.showStunt(1);
		PlayerLoop.Run(5, 0.1f);
		// Find finds Stunt1, so the banner, hidden at setup, is active again partway through its
		// motion.
		Assert.Equal(new Vector3(0, -96, 0), GameObject.Find("Stunt1").transform.localPosition);
		PlayerLoop.Run(25, 0.1f);
		// Three seconds in, the banner is hidden again.
		Assert.Null(GameObject.Find("Stunt1"));
		level.showStunt(2);
		PlayerLoop.Run(30, 0.1f);
		// Two banners in one race produce a single screenshot.
		Assert.Single(log.ToString().Split('\n'), line => line.Contains("CaptureScreenShot"));
	}

	[Fact]
	public void PauseStopsTheGameAndResumesIt()
	{
		RunUntil(() => level.TimerLabel.text == "29");
		// SendMessage reaches the level's method even if it is non-public, because PlayerLoop.Call
		// binds non-public methods too.
		level.gameObject.SendMessage("Pause");
		// With timeScale 0 the stub clock does not advance, so 30 frames leave the label at 29.
		PlayerLoop.Run(30, 0.1f);
		Assert.Equal(0, Time.timeScale);
		Assert.NotNull(GameObject.Find("PauseScreen"));
		Assert.Equal("29", level.TimerLabel.text);
		level.gameObject.SendMessage("Pause");
		// Resumed, 12 frames of 0.1 s pass one second, taking the label from 29 to 28.
		PlayerLoop.Run(12, 0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("PauseScreen"));
		Assert.Equal("28", level.TimerLabel.text);
	}

	[Fact]
	public void FlipcarPutsTheCarOnTheNearestReplacePoint()
	{
		PlayerLoop.Run(1, 0.1f);
		GameObject car = GameObject.Find("Car");
		// (95, 3, 45) is nearest ReplaceCar2 at (100, 0, 40), with squared distance 25 + 9 + 25 =
		// 59, against 2025 + 9 + 625 = 2659 for ReplaceCar1.
		car.transform.position = new Vector3(95, 3, 45);
		car.rigidbody.velocity = new Vector3(5, 0, 0);
		// false is passed as the message's one argument; Call drops any arguments the method does
		// not take.
		level.gameObject.SendMessage("flipcar", false);
		Transform point = GameObject.Find("ReplaceCar2").transform;
		Assert.Equal(point.position, car.transform.position);
		Assert.Equal(point.rotation, car.transform.rotation);
		Assert.Equal(Vector3.zero, car.rigidbody.velocity);
	}

	/// <summary>
	/// Each row gives the message, the level to load after Loading, whether a banner is shown, and
	/// CurrentScene afterwards; only RestartLevel keeps 2.
	/// </summary>
	[Theory]
	[InlineData("GoGarage", "selectCar", true, 0)]
	[InlineData("GoHome", "Home", false, 0)]
	[InlineData("RestartLevel", "Race1", true, 2)]
	public void LeavingResumesAndLoadsThroughTheLoadingScene(string method, string next, bool banner, int scene)
	{
		GameManagerx.nbGamePlayed = 2;
		GameManagerx.CurrentScene = 2;
		PlayerLoop.Run(1, 0.1f);
		// Pausing first shows that leaving puts timeScale back to 1.
		level.gameObject.SendMessage("Pause");
		level.gameObject.SendMessage(method);
		PlayerLoop.Run(1, 0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(next, GameManagerx.levelToLoad);
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.Equal(banner, log.ToString().Contains("ShowBanner"));
		Assert.Equal(scene, GameManagerx.CurrentScene);
	}
}
