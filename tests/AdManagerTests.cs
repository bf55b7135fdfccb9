/*
 * Checks that an AdManager publishes the ad server's valid reply in its static settings and loads
 * the promo picture, and that a malformed reply or no reply leaves defaults in force.
 */
using UnityEngine;
using Xunit;

public class AdManagerTests : SceneTest
{
	[Fact]
	public void ValidReplyPublishesTheConfigAndLoadsThePicture()
	{
		AdManager ads = GameObject.Find("AdManager").GetComponent<AdManager>();
		RunUntil(() => ads.LoadedTexture != null && ads.LoadedTexture.isDone);
		Assert.Equal("market://game", AdManager.AutoPromoMarketUrl);
		Assert.Equal("ads.example/adz/promo.png", AdManager.AutoPromoPicture);
		Assert.Equal("admob", AdManager.CurrentAdNetwork);
		Assert.Equal("1", AdManager.ModeAgressif);
		Assert.Equal(2.5f, AdManager.Delayvar);
		Assert.Equal(3, AdManager.Frequence);
		Assert.True(AdManager.HomeAd);
		Assert.Null(ads.LoadedTexture.error);
	}

	[Fact]
	public void BadReplyOrErrorFallsBackToTheDefaults()
	{
		// The scene's manager finishes first, so the valid reply has already set the statics that
		// each later pass must overwrite.
		AdManager first = GameObject.Find("AdManager").GetComponent<AdManager>();
		RunUntil(() => first.LoadedTexture != null && first.LoadedTexture.isDone);
		// Each reply must fall back to defaults: two malformed ones, and null for no reply.
		string[] replies = { "ok###market://game###pic", "ok###m###p###n###1###soon###3###0", null };
		try
		{
			for (int i = 0; i < replies.Length; i++)
			{
				adReply = replies[i];
				AdManager ads = new GameObject("Ads" + i).AddComponent<AdManager>();
				ads.DefaultAdNetwork = "network" + i;
				ads.DefaultMarketUrl = "market://default";
				// Each pass has its own default network name, so a value left by the previous pass
				// cannot end the wait early.
				RunUntil(() => AdManager.CurrentAdNetwork == "network" + i);
				Assert.Equal("market://default", AdManager.AutoPromoMarketUrl);
				Assert.Equal("0", AdManager.ModeAgressif);
				// The picture, delay, frequency and home flag keep the values from the valid
				// reply, while the market URL and mode return to defaults.
				Assert.Equal("ads.example/adz/promo.png", AdManager.AutoPromoPicture);
				Assert.Equal(2.5f, AdManager.Delayvar);
				Assert.Equal(3, AdManager.Frequence);
				Assert.True(AdManager.HomeAd);
				Assert.Null(ads.LoadedTexture);
			}
		}
		finally
		{
			// adReply is shared by the tests, so the valid reply is restored even when an
			// assertion fails.
			adReply = ValidReply;
		}
	}
}
