/*
 * Checks how challenge XP maps to ranks and titles, and drives the challenge and new rank screens
 * through their buttons: the welcome window, the friends list after a Facebook login, starting a
 * challenge and sharing a new title.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Ranks, the challenge screen and the new rank screen.</summary>
public class ChallengeScreenTests : GameTest
{
	static void Open(ScreenSystem.ScreenId screen)
	{
		ScreenSystem.m_Instance.SwitchToScreen(screen);
		Engine.Run(2f);
	}

	[Fact]
	public void RanksAndTitlesAtTheirEdges()
	{
		// Edges: 0–99 XP is rank 0, 100 starts rank 1, 300 rank 2, 21000 rank 20, and more XP
		// stays at 20; ranks 1 and 2 share title level 1 and rank 20 gives title level 10.
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 19, 20, 20 }, new[] { 0, 99, 100, 299, 300, 20999, 21000, 99999 }.Select(ChallengeScreen.GetRankForXP));
		Assert.Equal(new[] { 0, 1, 1, 2, 10 }, new[] { 0, 1, 2, 3, 20 }.Select(ChallengeScreen.GetTitleIdxLevelForRank));
		Start();
		Assert.Equal(" - - -", Player.GetPlayerChallengeModeTitle());
		Player.GetInstance().Debug_SetChallengeModeXP(100);
		Assert.Equal("Apprentice", Player.GetPlayerChallengeModeTitle());
		Player.GetInstance().Debug_SetChallengeModeXP(21000);
		Assert.Equal("Lock Legend", Player.GetPlayerChallengeModeTitle());
	}

	[Fact]
	public void WelcomeWindowOnlyOnFirstVisit()
	{
		Start();
		Open(ScreenSystem.ScreenId.ChallengeScreen);
		Assert.Equal(("0", " - - -"), (Find<UILabel>("Screen_Challenge(Clone)/XP").text, Find<UILabel>("Screen_Challenge(Clone)/Title").text));
		Assert.NotNull(GameObject.Find("ChallengeWelcomeWindow(Clone)"));
		Type("ChallengeWelcomeWindow(Clone) OKButton");
		Assert.Null(GameObject.Find("ChallengeWelcomeWindow(Clone)"));

		Type("Screen_Challenge(Clone) BackButton");
		// Reopening after OK shows the screen but no welcome window, so it appears only on the
		// first visit.
		Open(ScreenSystem.ScreenId.ChallengeScreen);
		Assert.NotNull(GameObject.Find("Screen_Challenge(Clone)"));
		Assert.Null(GameObject.Find("ChallengeWelcomeWindow(Clone)"));
	}

	[Fact]
	public void FriendsWithScoresAfterLoginThenPlay()
	{
		Start();
		Player.SetChallengeWelcomeWindow(true);
		Open(ScreenSystem.ScreenId.ChallengeScreen);
		UILabel friends = Find<UILabel>("Screen_Challenge(Clone)/Friends");
		Assert.Equal(string.Empty, friends.text);
		Type("Screen_Challenge(Clone) FacebookLoginButton");
		Assert.Equal("Ada Friend 1200\nBen Friend 850\n", friends.text);

		Type("Screen_Challenge(Clone) PlayButton");
		// Play starts a challenge: level number -1 and the puzzle screen.
		Assert.Equal(-1, Player.GetLevelNr());
		Assert.Equal("Screen_Puzzle(Clone)", CurrentScreen.name);
	}

	[Fact]
	public void NewRankShowsAndSharesTitle()
	{
		Start();
		Player.SetChallengeWelcomeWindow(true);
		Facebook_Mgr.Login();
		Player.AddChallengeModeXP(100);
		Open(ScreenSystem.ScreenId.NewRankScreen);
		Assert.Equal("Apprentice", Find<UILabel>("Screen_NewRank(Clone)/Title").text);
		Assert.Equal(-1, Player.GetPlayerChallengeModePreviousXP());

		Type("Screen_NewRank(Clone) ShareButton");
		// Sharing records exactly one post under "10001", and its description names the new title.
		Assert.Contains("Apprentice", Assert.Single(FB.StandInGetPosts("10001")).LinkDescription);
		Type("Screen_NewRank(Clone) ContinueButton");
		Assert.Equal("Screen_Challenge(Clone)", CurrentScreen.name);
	}
}
