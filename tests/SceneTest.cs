/*
 * Sets up each test by resetting shared game state and building a fresh scene, backed by one local
 * web server started once for the whole class. The server answers the ad call with the shared
 * reply and the promo image, and HttpClient's default proxy points at it. Tests then step the
 * player loop through the helper methods until a condition holds.
 */
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on the example's scene, with its own save folder, its log and a local ad server.
public class SceneTest
{
	protected const string ValidReply = "ok###market://game###ads.example/adz/promo.png###admob###1###2.5###3###1";
	/// <summary>
	/// Shared by every test; setting it to null makes the ad call answer 404.
	/// </summary>
	public static string adReply = ValidReply;
	protected LevelManager level;
	protected StringWriter log = new StringWriter();

	static SceneTest()
	{
		var builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		var server = builder.Build();
		server.MapGet("/adz/_call.php", () => adReply == null ? Results.NotFound() : Results.Text(adReply));
		server.MapGet("/adz/promo.png", () => "png");
		// Port 0 lets the system choose a free port, which Urls reports after start.
		server.Urls.Add("http://127.0.0.1:0");
		server.StartAsync().Wait();
		HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
	}

	public SceneTest()
	{
		// A new temporary folder per test keeps saved data from leaking between tests.
		ES2.folder = Directory.CreateTempSubdirectory().FullName;
		GameManagerx.created = false;
		GameManagerx.controlType = "touch";
		GameManagerx.BonusA = GameManagerx.BonusB = GameManagerx.BonusC = false;
		Console.SetOut(log);
		level = Program.BuildScene();
	}

	protected static void RunUntil(Func<bool> done)
	{
		// At most 2000 frames of 0.1 seconds each, sleeping 1 ms so server replies can arrive; the
		// assertion fails if the condition never holds.
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Thread.Sleep(1);
			PlayerLoop.Run(1, 0.1f);
		}
		Assert.True(done());
	}

	// Until the race results are up: the results panel and its Next button show.
	protected static void RunRace()
	{
		PlayerLoop.Run(1, 0.1f);
		RunUntil(() => GameObject.Find("RaceResults") != null && GameObject.Find("BtNext") != null);
	}

	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}
}
