/*
 * Tests screen switching, the escape key, the main menu's settings and windows, the chapter and
 * level buttons, Player's unlock rules and the spinning logo. Most tests send typed lines that
 * name an object and an action, then check the current screen, windows found by name and values in
 * PlayerPrefs.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ScreenTests : GameTest
{
	const string Main = "Screen_MainMenu(Clone)";

	static void SwitchTo(ScreenSystem.ScreenId screen, GameObject keep = null)
	{
		ScreenSystem.m_Instance.SwitchToScreen(screen, keep);
		Engine.Run(2f);
	}

	[Fact]
	public void StartOpensMainMenuWithMusicAndSwitchesScreens()
	{
		Start();
		Assert.Equal(Main, CurrentScreen.name);
		Assert.True(ScreenSystem.m_Instance.m_BackgroundMusic.isPlaying);

		Type(Main + " PlayButton");
		Assert.Equal("Screen_Chapters(Clone)", CurrentScreen.name);
		SwitchTo(ScreenSystem.ScreenId.Main);
		GameObject main = CurrentScreen;
		SwitchTo(ScreenSystem.ScreenId.ChapterScreen, main);
		Assert.False(main.activeSelf);
		// Returning to Main brings back the kept, inactive object and removes the chapter screen
		// instead of building a new main menu.
		ScreenSystem.m_Instance.ReturnOrSwitchToScreen(ScreenSystem.ScreenId.Main);
		Engine.Run(2f);
		Assert.Same(main, CurrentScreen);
		Assert.True(main.activeSelf);
		Assert.Null(GameObject.Find("Screen_Chapters(Clone)"));

		Type(Main + " MoreGamesButton");
		Assert.Equal("Screen_MoreGames(Clone)", CurrentScreen.name);
	}

	[Fact]
	public void LandscapeScreenPicksLandscapePrefab()
	{
		Screen.width = 1280;
		Screen.height = 720;
		Start();
		Assert.Equal("Screen_MainMenu_Landscape(Clone)", CurrentScreen.name);
		Type("Screen_MainMenu_Landscape(Clone) MoreGamesButton");
		Assert.Equal("Screen_MoreGames_Landscape(Clone)", CurrentScreen.name);
	}

	[Fact]
	public void EscapeGoesBackAndQuitWindowQuitsOrCloses()
	{
		Start();
		SwitchTo(ScreenSystem.ScreenId.LevelScreen);
		Type("key Escape");
		Assert.Equal("Screen_Chapters(Clone)", CurrentScreen.name);
		Type("key Escape");
		Assert.Equal(Main, CurrentScreen.name);

		// Escape on the main menu opens the quit window. Cancel closes it without asking the
		// engine to quit, and OK asks it to.
		Type("key Escape");
		Type("QuitWindow(Clone) CancelButton");
		Assert.Null(GameObject.Find("QuitWindow(Clone)"));
		Assert.False(Engine.QuitRequested);
		Type("key Escape");
		Type("QuitWindow(Clone) OKButton");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SettingsTogglesChangePlayerIconAndPrefs()
	{
		Start();
		MainMenuScreen menu = CurrentScreen.GetComponent<MainMenuScreen>();
		Assert.Equal("ButtonIcons_Sound", menu.m_SoundButton.m_Sprite.spriteName);
		// The GetInt defaults of 1 make the checks fail if the toggles never write their keys.
		Type(Main + " SoundButton");
		Type(Main + " MusicButton");
		Assert.False(Player.IsSoundEnabled());
		Assert.Equal("ButtonIcons_Mute", menu.m_SoundButton.m_Sprite.spriteName);
		Assert.Equal(0, PlayerPrefs.GetInt("sound_enabled", 1));
		Assert.False(Player.IsMusicEnabled());
		Assert.Equal("ButtonIcons_BGMOff", menu.m_MusicButton.m_Sprite.spriteName);
		Assert.Equal(0, PlayerPrefs.GetInt("music_enabled", 1));
		Assert.False(ScreenSystem.m_Instance.m_BackgroundMusic.isPlaying);

		// The language button moves to the next language and stores its index, so going from
		// english to german writes 1.
		Type(Main + " LanguageButton");
		Assert.Equal("german", Player.GetLanguage());
		Assert.Equal("German", Localization.language);
		Assert.Equal("german", menu.m_LanguageButton.m_LanguageFlag.mainTexture.name);
		Assert.Equal(1, PlayerPrefs.GetInt("gamelanguage"));

		// Reloading the profile reads sound back as on from prefs while music keeps its stored
		// off, and index 11 gives klingon.
		PlayerPrefs.SetInt("sound_enabled", 1);
		PlayerPrefs.SetInt("gamelanguage", 11);
		Player.LoadPlayerProfile();
		Assert.True(Player.IsSoundEnabled());
		Assert.False(Player.IsMusicEnabled());
		Assert.Equal("klingon", Player.GetLanguage());
		// From index 11 the button goes back to english and stores 0. The -1 default shows the key
		// was written.
		Type(Main + " LanguageButton");
		Assert.Equal("english", Player.GetLanguage());
		Assert.Equal(0, PlayerPrefs.GetInt("gamelanguage", -1));
	}

	[Fact]
	public void AnalyticsWindowOkTurnsOffAndCancelOn()
	{
		Start();
		MainMenuScreen menu = CurrentScreen.GetComponent<MainMenuScreen>();
		Type(Main + " AnalyticsButton");
		// OK in this window turns analytics off and Cancel turns them back on, and each updates
		// the button icon.
		Type("AnalyticsWindow(Clone) OkButton");
		Assert.Null(GameObject.Find("AnalyticsWindow(Clone)"));
		Assert.False(Player.IsAnalyticsEnabled());
		Assert.Equal("ButtonIcons_UserProfile_Off", menu.m_AnalyticsButton.m_Sprite.spriteName);
		Assert.Equal(0, PlayerPrefs.GetInt("analytics_enabled", 1));

		Type(Main + " AnalyticsButton");
		Type("AnalyticsWindow(Clone) CancelButton");
		Assert.True(Player.IsAnalyticsEnabled());
		Assert.Equal("ButtonIcons_UserProfile", menu.m_AnalyticsButton.m_Sprite.spriteName);
	}

	[Fact]
	public void RateWindowOpensStoreOrRemindsLater()
	{
		Start();
		// The URL the rate button opens is read from the console output, so Console.Out is swapped
		// and then restored in finally even if a step throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Type(Main + " RateButton");
			Type("RateWindow(Clone) RateTheApp");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("OpenURL: market://details?id=", output.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("SuppressRateAppScreen"));
		Assert.Null(GameObject.Find("RateWindow(Clone)"));

		Type(Main + " RateButton");
		Type("RateWindow(Clone) RemindMeLater");
		Assert.Equal(0, PlayerPrefs.GetInt("SuppressRateAppScreen", -1));
		Assert.Null(GameObject.Find("RateWindow(Clone)"));
	}

	[Fact]
	public void PurchaseScreenShowsPriceFailureRestoreAndThanks()
	{
		Start();
		Type(Main + " FullGameButton");
		PurchaseScreen screen = CurrentScreen.GetComponent<PurchaseScreen>();
		Assert.Equal("$0.99", screen.m_PriceLabel.text);
		// The first buy fails because UnityPurchasing.StandInPaid is still off. Once it is set,
		// the second buy goes through to the thank-you window.
		Type("Screen_PurchaseFullGame(Clone) BuyButton");
		Assert.Equal("The purchase failed.", screen.m_StatusLabel.text);

		Type("Screen_PurchaseFullGame(Clone) RestoreButton");
		Type("RestorePurchaseWindow(Clone) OkButton");
		Assert.Null(GameObject.Find("RestorePurchaseWindow(Clone)"));

		UnityPurchasing.StandInPaid = true;
		Type("Screen_PurchaseFullGame(Clone) BuyButton");
		Assert.NotNull(Find<ThankYouWindow>("ThankYouWindow(Clone)").m_LogoTexture.mainTexture);
		Type("ThankYouWindow(Clone) OKButton");
		Assert.Null(GameObject.Find("ThankYouWindow(Clone)"));
		Assert.Equal(Main, CurrentScreen.name);
		Assert.True(Player.GetIsFullGame());
	}

	[Fact]
	public void ChallengeWelcomeWindowOkSavesSeen()
	{
		Start();
		NGUITools.AddChild(ScreenSystem.m_Instance.m_UIRoot, Resources.Load("UIElements/ChallengeWelcomeWindow") as GameObject);
		Type("ChallengeWelcomeWindow(Clone) OKButton");
		Assert.Null(GameObject.Find("ChallengeWelcomeWindow(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("challengemode_welcomewindow"));
	}

	[Fact]
	public void ChapterButtonShowsProgressAndOpensLevels()
	{
		Start();
		// Stars are kept per level under keys like Beginner_00. 3 + 3 of 60 gives " 6/60", with
		// the count padded to two characters, and a bar value of 0.1.
		PlayerPrefs.SetInt("Beginner_00", 3);
		PlayerPrefs.SetInt("Beginner_01", 3);
		SwitchTo(ScreenSystem.ScreenId.ChapterScreen);
		ChapterButton button = Find<ChapterButton>("Beginner");
		Assert.Equal("Beginner", button.m_ChapterNameLabel.text);
		Assert.Equal(" 6/60", button.m_StarCountLabel.text);
		Assert.Equal(0.1f, button.m_ProgressBar.value, 3);
		Assert.False(button.m_Trophy.activeSelf);

		// All twenty levels at 3 stars make 60/60 and show the trophy. Leaving for Main and coming
		// back rebuilds the chapter button so it reads the new prefs.
		for(int i = 0; i < 20; i++)
			PlayerPrefs.SetInt("Beginner_" + i.ToString("00"), 3);
		SwitchTo(ScreenSystem.ScreenId.Main);
		SwitchTo(ScreenSystem.ScreenId.ChapterScreen);
		button = Find<ChapterButton>("Beginner");
		Assert.Equal("60/60", button.m_StarCountLabel.text);
		Assert.True(button.m_Trophy.activeSelf);

		Type("Beginner ChapterButtonClicked");
		Assert.Equal("Screen_Levels(Clone)", CurrentScreen.name);
		Assert.Equal("Beginner", Player.GetChapterID());
	}

	[Fact]
	public void LevelButtonsShowLocksStarsAndOpenPuzzle()
	{
		Start();
		// Level 1 with 2 stars shows two stars, and level 2 is newly unlocked and plays its unlock
		// tween. After that, m_LevelJustUnlocked reads -1 and level 3 is still locked.
		Player.SetLevelStars("Beginner", 0, 2);
		SwitchTo(ScreenSystem.ScreenId.LevelScreen);
		LevelButton first = Find<LevelButton>("Level1"), second = Find<LevelButton>("Level2"), third = Find<LevelButton>("Level3");
		Assert.False(first.m_Locked.activeSelf);
		Assert.True(first.m_Stars[1].activeSelf);
		Assert.False(first.m_Stars[2].activeSelf);
		Assert.True(second.m_TweenUnlockFX.isPlaying);
		Assert.Equal(-1, Player.m_LevelJustUnlocked);
		Assert.True(third.m_Locked.activeSelf);
		Assert.False(third.m_StarsBG[0].activeSelf);

		// HandleLine runs no frames, so the locked feedback can be checked at once: the tween is
		// on, the sound has played once and the level screen stays.
		GameScene.HandleLine("Level3 LevelButtonClicked");
		Assert.True(third.m_LockedTween.enabled);
		Assert.Equal(1, third.m_LockedSFX.timesPlayed);
		Engine.Run(2f);
		Assert.Equal("Screen_Levels(Clone)", CurrentScreen.name);

		Type("Level2 LevelButtonClicked");
		Assert.Equal("Screen_Puzzle(Clone)", CurrentScreen.name);
		Assert.Equal(1, Player.GetLevelNr());
	}

	[Fact]
	public void PlayerLevelRules()
	{
		// Runs without Start. A level with 0 stars leaves the next one locked, and stars on a
		// level unlock the one after it. Setting the last level, index 19, writes no Beginner_20
		// key, and the chapter count is 3 + 2 + 3 = 8.
		Player.SetLevelStars("Beginner", 0, 0);
		Assert.False(Player.IsLevelUnlocked("Beginner", 1));
		Player.SetLevelStars("Beginner", 0, 3);
		Player.SetLevelStars("Beginner", 1, 2);
		Assert.True(Player.IsLevelUnlocked("Beginner", 2));
		Assert.False(Player.IsLevelUnlocked("Beginner", 3));
		Player.SetLevelStars("Beginner", 19, 3);
		Assert.False(PlayerPrefs.HasKey("Beginner_20"));
		Assert.Equal(8, Player.GetChapterStarCount("Beginner"));
		Player.UnlockAllLevels();
		Assert.True(Player.IsLevelUnlocked("Beginner", 15));
	}

	[Fact]
	public void LogoSpinsCrashesAndShowsMaxRank()
	{
		// The XP is written before Start so the logo shows the max-rank particles from its first
		// frame.
		PlayerPrefs.SetInt("ChallengeModeXP", 20000);
		Start();
		Logo logo = Find<Logo>("Logo");
		Assert.True(logo.m_MaxRankParticles.gameObject.activeSelf);
		Assert.Equal(SystemInfo.deviceModel, Find<UILabel>("SystemInfo").text);

		// A release is ignored. A press starts the left spin, its effect and one tap sound, and a
		// single tap does not crash the logo.
		GameScene.HandleLine("TapperLeft OnPress False");
		Assert.False(logo.m_RotateLeft.enabled);
		GameScene.HandleLine("TapperLeft OnPress True");
		Assert.True(logo.m_RotateLeft.enabled);
		Assert.True(logo.m_LeftFX.isPlaying);
		Assert.Equal(1, logo.m_TapSound.timesPlayed);
		Engine.Step();
		Assert.False(logo.m_CrashDown.enabled);

		// Nineteen more alternating taps, twenty in all, make the logo crash on the next step with
		// its explosion effect and sound.
		for(int i = 1; i < 20; i++)
			GameScene.HandleLine(i % 2 == 0 ? "TapperLeft OnPress True" : "TapperRight OnPress True");
		Engine.Step();
		Assert.True(logo.m_CrashDown.enabled);
		Assert.True(logo.m_ExplodeFX.isPlaying);
		Assert.Equal(1, logo.m_ExplodeSound.timesPlayed);
	}
}
