/*
 * Runs Facebook login, sharing and score posting, the payment system, interstitial ads and
 * analytics hits through the game's managers. Outcomes are steered with the FB, UnityPurchasing
 * and GoogleMobileAd hooks that GameTest resets.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Facebook, store, ads, leaderboard and analytics through the game's classes.</summary>
public class SocialTests : GameTest
{
	[Fact]
	public void LoginFillsPlayerAndFriends()
	{
		Start();
		// Each failing outcome applies to one login only, leaving the data not ready and
		// FacebookAuthorized at 0. The plain login after the loop succeeds.
		foreach(StandInLoginOutcome outcome in new[] { StandInLoginOutcome.Error, StandInLoginOutcome.Cancelled })
		{
			FB.StandInSetNextLogin(outcome);
			Facebook_Mgr.Login();
			Assert.False(Facebook_Mgr.IsDataReady());
			Assert.Equal(0, PlayerPrefs.GetInt("FacebookAuthorized", -1));
		}
		Facebook_Mgr.Login();
		Assert.True(Facebook_Mgr.IsDataReady());
		Assert.Equal(("Local Tester", "10001"), (Facebook_Mgr.GetLocalPlayerName(), Facebook_Mgr.GetLocalPlayerUserID()));
		Assert.NotNull(Facebook_Mgr.GetLocalPlayerUserPicture());
		Assert.Equal(2, Facebook_Mgr.GetFriendCount());
		Assert.Equal(("Ada Friend", "10003"), (Facebook_Mgr.GetFriendName(0), Facebook_Mgr.GetFriendUserID(1)));
		Assert.NotNull(Facebook_Mgr.GetFriendUserPicture(1));
	}

	[Fact]
	public void ShareWaitsForPublishRights()
	{
		Start();
		Facebook_Mgr.Login();
		foreach(StandInLoginOutcome outcome in new[] { StandInLoginOutcome.Error, StandInLoginOutcome.Cancelled })
		{
			FB.StandInSetNextLogin(outcome);
			// While login fails, the share waits for publish rights and nothing is posted, even
			// after six seconds of frames.
			Facebook_Mgr.ShareOnFacebook("old", "old", "old", "http://example.com/old", string.Empty);
			Engine.Run(6f);
			Assert.Empty(FB.StandInGetPosts("10001"));
		}

		Facebook_Mgr.ShareOnFacebook("Caption", "Description", "Name", "http://example.com/", string.Empty);
		StandInPost post = Assert.Single(FB.StandInGetPosts("10001"));
		// The empty picture string arrives in the post as null.
		Assert.Equal(("Caption", "Description", "Name", "http://example.com/", null), (post.LinkCaption, post.LinkDescription, post.LinkName, post.Link, post.Picture));
	}

	[Fact]
	public void PurchaseFailsUnpaidAndGoesThroughPaid()
	{
		Start();
		Assert.True(PaymentSystem.IsConnected());
		Assert.Equal("$0.99", PaymentSystem.GetFullGamePriceString());
		string calls = string.Empty;
		// Both callbacks append to one string, so "failed paid " shows their order and that each
		// ran once.
		PaymentSystem.PurchaseProduct(PaymentSystem.FULL_GAME, () => calls += "paid ", () => calls += "failed ");
		Assert.False(Player.GetIsFullGame());

		UnityPurchasing.StandInPaid = true;
		PaymentSystem.PurchaseProduct(PaymentSystem.FULL_GAME, () => calls += "paid ", () => calls += "failed ");
		Assert.Equal("failed paid ", calls);
		Assert.True(Player.GetIsFullGame());
		Engine.Step();
		Assert.NotNull(GameObject.Find("ThankYouWindow(Clone)"));
	}

	[Fact]
	public void InterstitialCallsBack()
	{
		Start();
		AdSystem ads = AdSystem.m_instance;
		int calls = 0;
		ads.LoadInterstitial();
		// With an ad loaded, the callback runs at once and one ad is shown.
		ads.ShowInterstitial(1f, () => calls++);
		Assert.Equal((1, 1), (calls, GoogleMobileAd.StandInShownCount));

		// no ad loaded: called back after maxWaitTime
		ads.ShowInterstitial(1f, () => calls++);
		// With no ad loaded, the callback waits for the 1 second maxWaitTime. It has not run at
		// 0.8 seconds and has run by 1.2, with no ad shown.
		Engine.Run(0.8f);
		Assert.Equal(1, calls);
		Engine.Run(0.4f);
		Assert.Equal((2, 1), (calls, GoogleMobileAd.StandInShownCount));

		Player.SetFullGame(true);
		// A full game skips the ad and calls back at once. After ResetFullGame no frames run, so
		// the next callback has not fired yet.
		ads.ShowInterstitial(1f, () => calls++);
		Assert.Equal(3, calls);
		PaymentSystem.ResetFullGame();
		ads.ShowInterstitial(1f, () => calls++);
		Assert.Equal(3, calls);
	}

	[Fact]
	public void ChallengeXPGoesToLeaderboard()
	{
		Start();
		// XP gained before login is not posted. After login the leaderboard gets the full 60.
		Player.AddChallengeModeXP(30);
		Assert.Equal(0, FB.StandInGetScore("10001"));
		Facebook_Mgr.Login();
		Player.AddChallengeModeXP(30);
		Assert.Equal((60, 60), (FB.StandInGetScore("10001"), Player.GetPlayerChallengeModeXP()));

		// a higher score posted from another device is taken, without showing it as gain
		FB.API("/me/scores", HttpMethod.POST, null, new System.Collections.Generic.Dictionary<string, string> { { "score", "500" } });
		// The next gain takes the 500 instead of adding 30 to it.
		Player.AddChallengeModeXP(30);
		Assert.Equal((500, 500), (Player.GetPlayerChallengeModeXP(), Player.GetPlayerChallengeModePreviousXP()));
	}

	[Fact]
	public void AnalyticsHitsStopWhenDisabled()
	{
		Start();
		RateWindow rate = new GameObject("RateWindow").AddComponent<RateWindow>();
		rate.m_WhooshSFX = rate.gameObject.AddComponent<UIPlaySound>();
		Engine.Step();
		// The only hit is the window's show, sent during the step before analytics were turned
		// off. RateTheApp adds none.
		Player.EnableAnalytics(false);
		rate.RateTheApp();
		Assert.Equal(new[] { "RateWindow/Show" }, Analytics.gua.StandInSentHits);
	}
}
