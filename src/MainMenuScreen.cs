using UnityEngine;

/// <summary>
/// The main menu: the options buttons, the logo and the buttons to the other screens. Back opens
/// the quit window (GameScreen).
/// </summary>
public class MainMenuScreen : GameScreen
{
	//Player's language names, in the order the language button steps through them
	static readonly string[] LANGUAGES = { "english", "german", "portoguese", "spanish", "french", "japanese", "chinese", "korean", "russian", "vietnamese", "italian", "klingon" };

	public OptionsButton m_SoundButton;
	public OptionsButton m_MusicButton;
	public OptionsButton m_AnalyticsButton;
	public OptionsButton m_LanguageButton;

	public override void Open()
	{
		m_SoundButton.Init("sound");
		m_MusicButton.Init("music");
		m_AnalyticsButton.Init("analytics");
		m_LanguageButton.Init("language");
	}

	public void SoundButton()
	{
		Player.EnableSound(!Player.IsSoundEnabled());
		Player.SavePlayerProfile();
		m_SoundButton.Init("sound");
	}

	public void MusicButton()
	{
		Player.EnableMusic(!Player.IsMusicEnabled());
		Player.SavePlayerProfile();
		m_MusicButton.Init("music");
	}

	public void AnalyticsButton()
	{
		OpenWindow("AnalyticsWindow").GetComponent<AnalyticsWindow>().OnCloseCallback = OnAnalyticsWindowClosed;
	}

	void OnAnalyticsWindowClosed()
	{
		//the window's OK or Cancel has set the choice
		Player.SavePlayerProfile();
		m_AnalyticsButton.Init("analytics");
	}

	public void LanguageButton()
	{
		int index = System.Array.IndexOf(LANGUAGES, Player.GetLanguage());
		Player.SetLanguage(LANGUAGES[(index + 1) % LANGUAGES.Length]);
		Player.SavePlayerProfile();
		m_LanguageButton.Init("language");
	}

	public void PlayButton()
	{
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.ChapterScreen, null);
	}

	public void ChallengeButton()
	{
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.ChallengeScreen, null);
	}

	public void FullGameButton()
	{
		Player.SetQueuedScreen(ScreenSystem.ScreenId.Main);
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PurchaseScreen, null);
	}

	public void MoreGamesButton()
	{
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.MoreGamesScreen, null);
	}

	public void RateButton()
	{
		OpenWindow("RateWindow");
	}
}
