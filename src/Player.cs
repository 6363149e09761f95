/*
 * Keeps the player's settings and progress as static state on one scene object, and reads and
 * writes them through PlayerPrefs. Start disables the gyro, forces level strings on and then calls
 * LoadPlayerProfile, which restores language, audio, analytics, chapter and challenge-mode XP.
 * Most setters change the static fields or PlayerPrefs right away, but only SavePlayerProfile
 * calls PlayerPrefs.Save. Level progress is kept per chapter under keys such as "Beginner_03",
 * where a missing key means the level is locked. Challenge XP changes also go to the leaderboard
 * when the player is logged in.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set when Unity constructs the component, so the static accessors only work once a Player
    /// exists in the scene; many of them fall back to defaults while it is null.
    /// </summary>
    private static Player Instance;

    private static bool m_MusicEnabled = true;
    private static bool m_SoundEnabled = true;
    private static bool m_AnalyticsEnabled = true;
    private static string m_ChapterID = "Beginner";
    private string m_Language;

    public static string m_LevelString = string.Empty; //level string that is being played right now

    private static bool m_HasSeenWelcomeWindow = false;

    /// <summary>
    /// -1 means no level was just unlocked; SetLevelStars sets it together with
    /// m_ChapterForUnlockedLevel.
    /// </summary>
    public static int m_LevelJustUnlocked = -1; //level index that was just unlocked after beating another one
    public static string m_ChapterForUnlockedLevel = string.Empty;

    private int m_ChallengeModeXP = 0;
    /// <summary>
    /// -1 means there is no earlier XP value to compare against; ResetPrevChallengeXP restores it.
    /// </summary>
    private int m_ChallengeModePreviousXP = -1;
    private int m_ChallengeModeGamesPlayed = 0;

    private Player()
    {
        Instance = this;
    }

    public static Player GetInstance()
    {
        return Instance;
    }

    // Use this for initialization
    public void Start()
    {
        Input.gyro.enabled = false;
        // Runs on every start, so the default of 0 in GetUseLevelStrings only applies before the
        // first Start.
        PlayerPrefs.SetInt("UseLevelStrings", 1);

        LoadPlayerProfile();
    }

    static int m_LevelNr = 0;
    static ScreenSystem.ScreenId g_QueuedScreen;

    static public int GetPlayerChallengeModeXP()
    {
        if (Instance != null)
        {
            return Instance.m_ChallengeModeXP;
        }

        return 0;
    }

    static public int GetPlayerChallengeModePreviousXP()
    {
        if (Instance != null)
        {
            return Instance.m_ChallengeModePreviousXP;
        }

        return (-1);
    }

    static public string GetPlayerChallengeModeTitle()
    {
        if (Instance != null)
        {
            int playerXP = GetPlayerChallengeModeXP();
            int playerRank = ChallengeScreen.GetRankForXP(playerXP);
            // A rank of 0 or less yields " - - -" with a leading space, while a missing instance
            // yields "- - -".
            string titlestring = playerRank > 0 ? Localization.Get("Title_" + ChallengeScreen.GetTitleIdxLevelForRank(playerRank))
                                                    : " - - -";

            return titlestring;
        }

        return "- - -";
    }

    public static void EnableAnalytics(bool bEnable)
    {
        m_AnalyticsEnabled = bEnable;

        // The analytics object takes the inverse flag, so enabling analytics clears
        // analyticsDisabled.
        Analytics.gua.analyticsDisabled = !bEnable;
    }

    public static void EnableMusic(bool bEnable)
    {
        m_MusicEnabled = bEnable;
        SoundSystem.EnableMusic(bEnable);
    }

    public static bool IsMusicEnabled()
    {
        return m_MusicEnabled;
    }

    public static void EnableSound(bool bEnable)
    {
        if (bEnable == true)
        {
            NGUITools.soundVolume = 1;
        }
        else
        {
            NGUITools.soundVolume = 0;
        }

        m_SoundEnabled = bEnable;
    }
    /// <summary>
    /// All three getters below test the Unity object rather than the static flag, so they report
    /// false while no live Player exists, even if the flag is true.
    /// </summary>
    public static bool IsAnalyticsEnabled()
    {
        if (Instance)
        {
            return m_AnalyticsEnabled;
        }

        return false;
    }

    public static bool IsSoundEnabled()
    {
        if (Instance)
        {
             return m_SoundEnabled;
        }

        return false;
    }

    public static bool HasSeenChallengeWindow()
    {
        if (Instance)
        {
            return m_HasSeenWelcomeWindow;
        }

        return false;
    }

    public static void SetChallengeWelcomeWindow(bool seen)
    {
        if (Instance)
        {
            m_HasSeenWelcomeWindow = seen;
        }
    }

    /// <summary>
    /// Writes the language as a numeric code, using the same 0..11 order that LoadPlayerProfile
    /// reads back; a language outside that list writes no code and keeps the previously stored one.
    /// </summary>
    public static void SavePlayerProfile()
    {
        if (Instance.m_Language == "english")
        {
            PlayerPrefs.SetInt("gamelanguage", 0);
        }
        if (Instance.m_Language == "german")
        {
            PlayerPrefs.SetInt("gamelanguage", 1);
        }
        if (Instance.m_Language == "portoguese")
        {
            PlayerPrefs.SetInt("gamelanguage", 2);
        }
        if (Instance.m_Language == "spanish")
        {
            PlayerPrefs.SetInt("gamelanguage", 3);
        }
        if (Instance.m_Language == "french")
        {
            PlayerPrefs.SetInt("gamelanguage", 4);
        }
        if (Instance.m_Language == "japanese")
        {
            PlayerPrefs.SetInt("gamelanguage", 5);
        }
        if (Instance.m_Language == "chinese")
        {
            PlayerPrefs.SetInt("gamelanguage", 6);
        }
        if (Instance.m_Language == "korean")
        {
            PlayerPrefs.SetInt("gamelanguage", 7);
        }
        if (Instance.m_Language == "russian")
        {
            PlayerPrefs.SetInt("gamelanguage", 8);
        }
        if (Instance.m_Language == "vietnamese")
        {
            PlayerPrefs.SetInt("gamelanguage", 9);
        }
        if (Instance.m_Language == "italian")
        {
            PlayerPrefs.SetInt("gamelanguage", 10);
        }
        if (Instance.m_Language == "klingon")
        {
            PlayerPrefs.SetInt("gamelanguage", 11);
        }

        PlayerPrefs.SetInt("music_enabled", m_MusicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("sound_enabled", m_SoundEnabled ? 1 : 0);
        PlayerPrefs.SetInt("analytics_enabled", m_AnalyticsEnabled ? 1 : 0);

        PlayerPrefs.SetString("current_chapter", m_ChapterID);
        PlayerPrefs.SetInt("challengemode_welcomewindow", m_HasSeenWelcomeWindow ? 1 : 0);
        // The XP and games-played counts live on the instance, so they are only written while a
        // Player exists; the static settings above are written either way.
        if (Instance)
        {
            PlayerPrefs.SetInt("ChallengeModeXP", Instance.m_ChallengeModeXP);
            PlayerPrefs.SetInt("ChallengeModeGamesPlayed", Instance.m_ChallengeModeGamesPlayed);
        }

        // Flushes every PlayerPrefs write made since the last save, including the ones made
        // directly by other methods.
        PlayerPrefs.Save();
    }

    public void Debug_SetChallengeModeXP(int challengeModeXP)
    {
        m_ChallengeModeXP = challengeModeXP;
        // Previous XP is set to the same value, so no XP gain is reported for the change.
        m_ChallengeModePreviousXP = challengeModeXP;
        PlayerPrefs.SetInt("ChallengeModeXP", challengeModeXP);
    }

    public void CheckLocalScoreAgainstLeaderboard()
    {
        if (Facebook_Mgr.IsLoggedIn())
        {
            int leaderboardScore = Leaderboard_Mgr.GetScore(Facebook_Mgr.GetLocalPlayerUserID());

            // Only raises local XP: if the leaderboard holds 150 and local XP is 120, both current
            // and previous become 150, so no gain is reported.
            if (leaderboardScore > m_ChallengeModeXP)
            {
                m_ChallengeModeXP = leaderboardScore;
                m_ChallengeModePreviousXP = leaderboardScore;
                PlayerPrefs.SetInt("ChallengeModeXP", leaderboardScore);
            }
        }
    }

    public static void LoadPlayerProfile()
    {
        // -1 means no language was ever saved, so the device language is used. A stored code
        // outside -1..11 leaves m_Language unchanged.
        int lang = PlayerPrefs.GetInt("gamelanguage", -1);
        if (lang == -1)
        {
            Instance.m_Language = GetLanguageFromDevice();
        }
        if (lang == 0)
        {
            Instance.m_Language = "english";
        }
        if (lang == 1)
        {
            Instance.m_Language = "german";
        }
        if (lang == 2)
        {
            Instance.m_Language = "portoguese";
        }
        if (lang == 3)
        {
            Instance.m_Language = "spanish";
        }
        if (lang == 4)
        {
            Instance.m_Language = "french";
        }
        if (lang == 5)
        {
            Instance.m_Language = "japanese";
        }
        if (lang == 6)
        {
            Instance.m_Language = "chinese";
        }
        if (lang == 7)
        {
            Instance.m_Language = "korean";
        }
        if (lang == 8)
        {
            Instance.m_Language = "russian";
        }
        if (lang == 9)
        {
            Instance.m_Language = "vietnamese";
        }
        if (lang == 10)
        {
            Instance.m_Language = "italian";
        }
        if (lang == 11)
        {
            Instance.m_Language = "klingon";
        }

        // Runs after m_Language is chosen, so it needs a non-null, non-empty language string.
        SetLanguage(Instance.m_Language);

        EnableMusic(PlayerPrefs.GetInt("music_enabled", 1) > 0);
        EnableSound(PlayerPrefs.GetInt("sound_enabled", 1) > 0);
        EnableAnalytics(PlayerPrefs.GetInt("analytics_enabled", 1) > 0);

        m_ChapterID = PlayerPrefs.GetString("current_chapter", "Beginner");

        SetChallengeWelcomeWindow(PlayerPrefs.GetInt("challengemode_welcomewindow", 0) > 0);

        if (Instance)
        {
            Instance.m_ChallengeModeXP = PlayerPrefs.GetInt("ChallengeModeXP", 0);
            Instance.m_ChallengeModeGamesPlayed = PlayerPrefs.GetInt("ChallengeModeGamesPlayed", 0);
        }
    }

    public static void SetLanguage(string language)
    {
        Instance.m_Language = language;

        string locLanguage = "";
        // Capitalises only the first letter to get the Localization language name, e.g. "english"
        // becomes "E" + "nglish" = "English". An empty string makes the index access throw.
        string s1 = Instance.m_Language[0].ToString();
        string s2 = Instance.m_Language.Substring(1).ToLower();
        locLanguage = s1.ToUpper() + s2;
        Localization.language = locLanguage;
    }

    public static string GetLanguage()
    {
        return Instance.m_Language;
    }

    public static string GetLanguageFromDevice()
    {
        string language = string.Empty;
        // Any system language not listed here falls back to "english" below; "klingon" can only
        // come from a saved code.
        if (Application.systemLanguage == SystemLanguage.English) //english
            language = "english";
        if (Application.systemLanguage == SystemLanguage.German) //german
            language = "german";
        if (Application.systemLanguage == SystemLanguage.Portuguese) //portoguese
            language = "portoguese";
        if (Application.systemLanguage == SystemLanguage.Spanish) //spanish
            language = "spanish";
        if (Application.systemLanguage == SystemLanguage.French) //french
            language = "french";
        if (Application.systemLanguage == SystemLanguage.Japanese) //japanese
            language = "japanese";
        if (Application.systemLanguage == SystemLanguage.Chinese) //chinese
            language = "chinese";
        if (Application.systemLanguage == SystemLanguage.Korean) //korean
            language = "korean";
        if (Application.systemLanguage == SystemLanguage.Russian) //russian
            language = "russian";
        if (Application.systemLanguage == SystemLanguage.Vietnamese) //vietnamese
            language = "vietnamese";
        if (Application.systemLanguage == SystemLanguage.Italian) //italian
            language = "italian";

        if (language == string.Empty) //use english as default
            language = "english";

        return language;
    }

    public static string GetCurrentChapter()
    {
        return m_ChapterID;
    }

    public static void UseLevelStrings(bool useStrings)
    {
        PlayerPrefs.SetInt("UseLevelStrings", useStrings ? 1 : 0);
    }

    public static bool GetUseLevelStrings()
    {
        return PlayerPrefs.GetInt("UseLevelStrings", 0) == 1;
    }

    public static void OnFullGamePurchased()
    {
        // Returns early so that repeated purchase callbacks show no second thank-you window.
        if (GetIsFullGame() == true) //already have it? do nothing
        {
            return;
        }

        SetFullGame(true);

        //display thank you window
        GameObject go = NGUITools.AddChild(ScreenSystem.m_Instance.m_UIRoot.gameObject, Resources.Load("UIElements/ThankYouWindow") as GameObject);
        ThankYouWindow tyw = go.GetComponent<ThankYouWindow>();
        tyw.OnCloseCallback += OnThankYouWindowClosed;
    }

    public static void SetQueuedScreen(ScreenSystem.ScreenId screenToStartAfterPurchase)
    {
        // Must be called before the purchase completes, since OnThankYouWindowClosed reads this
        // value when the window closes.
        g_QueuedScreen = screenToStartAfterPurchase;
    }

    static ThankYouWindow.OnCloseCallbackFunction cn;
    public static void OnThankYouWindowClosed() //go to the queued screen after the popup has been closed
    {
        ScreenSystem.m_Instance.SwitchToScreen(g_QueuedScreen, null);
    }

    public static void SetFullGame(bool fullGame)
    {
        PlayerPrefs.SetInt("FullGame", fullGame ? 1 : 0);
    }

    public static bool GetIsFullGame()
    {
        return PlayerPrefs.GetInt("FullGame", 0) == 1;
    }

    /// <summary>
    /// Returns true for every chapter, so IsLevelUnlocked never stops at the chapter check.
    /// </summary>
    public static bool IsChapterUnlocked(string chapterID)
    {
        return true;
    }

    public static bool IsLevelUnlocked(string chapterID, int level)
    {
        // The global flag set by UnlockAllLevels overrides all per-level progress.
        if (PlayerPrefs.GetInt("AllLevelsUnlocked", 0) == 1)
        {
            return true;
        }

        if (IsChapterUnlocked(chapterID) == false)
        {
            return false;
        }

        // The first level of each chapter is always unlocked, even though no key is stored for it.
        if (level == 0)
        {
            return true;
        }

        // The key is the chapter plus a two-digit level, e.g. "Easy 2_07". Any stored value,
        // including 0 stars, counts as unlocked; only a missing key, read as -1, counts as locked.
        int stars = PlayerPrefs.GetInt(chapterID + "_" + level.ToString("00"), -1);

        if (stars != -1)
        {
            return true;
        }
        return false;
    }

    public static int GetLevelStars(string chapterID, int level)
    {
        // Locked levels read as 0, the same as unlocked levels with no stars, so this cannot tell
        // the two apart.
        return PlayerPrefs.GetInt(chapterID + "_" + level.ToString("00"), 0);
    }

    public static void SetLevelStars(string chapterID, int level, int stars)
    {
        PlayerPrefs.SetInt(chapterID + "_" + level.ToString("00"), stars);
        // Earning at least one star unlocks the next level by storing 0 stars for it. E.g.
        // SetLevelStars("Beginner", 4, 2) stores Beginner_04 = 2; if Beginner_05 is missing it
        // stores 0 and sets m_LevelJustUnlocked = 5. The nested call passes 0 stars, so unlocking
        // never chains further. Levels at 19 or above never unlock a next one.
        if (stars > 0 && level < 19 && IsLevelUnlocked(chapterID, level + 1) == false)
        {
            SetLevelStars(chapterID, level + 1, 0);
            m_LevelJustUnlocked = level + 1;
            m_ChapterForUnlockedLevel = chapterID;
        }
    }

    public static void UnlockAllLevels()
    {
        PlayerPrefs.SetInt("AllLevelsUnlocked", 1);
    }

    public static void SetChapterID(string chapterID)
    {
        m_ChapterID = chapterID;
        // Persists the whole profile, not just the chapter.
        SavePlayerProfile();
    }

    public static string GetChapterID()
    {
        return m_ChapterID;
    }

    //this is the nice display name of the chapter
    public static string GetChapterDisplayName(string chapterID)
    {
        //there is not localization string for those
        if (chapterID == "Easy")
        {
            // These chapter IDs share a base localization key and get a number appended, e.g.
            // "Medium 0" becomes the Chapter_Medium text + " 1 ", with a trailing space.
            return Localization.Get("Chapter_Easy") + " 1 ";
        }
        if (chapterID == "Easy 2")
        {
            return Localization.Get("Chapter_Easy") + " 2 ";
        }
        if (chapterID == "Medium 0")
        {
            return Localization.Get("Chapter_Medium") + " 1 ";
        }
        if (chapterID == "Medium")
        {
            return Localization.Get("Chapter_Medium") + " 2 ";
        }
        if (chapterID == "Medium 2")
        {
            return Localization.Get("Chapter_Medium") + " 3 ";
        }
        if (chapterID == "Hard 0")
        {
            return Localization.Get("Chapter_Hard") + " 1 ";
        }
        if (chapterID == "Hard")
        {
            return Localization.Get("Chapter_Hard") + " 2 ";
        }

        // Any other ID is looked up directly, e.g. "Beginner" uses "Chapter_Beginner".
        return Localization.Get("Chapter_" + chapterID);
    }

    public static void SetLevelNr(int levelNr)
    {
        m_LevelNr = levelNr;
    }

    public static int GetLevelNr()
    {
        return m_LevelNr;
    }

    public static int GetChapterStarCount(string chapterID)
    {
        int chapterstars = 0;
        for (int i = 0; i < LevelScreen.LEVEL_COUNT; i++)
        {
            // Locked levels add 0 because GetLevelStars defaults to 0.
            chapterstars += GetLevelStars(chapterID, i);
        }

        return chapterstars;
    }

    static public void AddChallengeModeXP(int XP)
    {
        // With no Player instance the XP is dropped and nothing is persisted.
        if (Instance != null)
        {
            Instance.AddChallengeModeXP_Internal(XP);
        }
    }

    void AddChallengeModeXP_Internal(int XP)
    {
        // Saves the old total first so that the screens can show the gain, e.g. 100 + 20 leaves
        // previous 100 and current 120.
        m_ChallengeModePreviousXP = m_ChallengeModeXP;
        m_ChallengeModeXP += XP;
        m_ChallengeModeGamesPlayed++;
        PlayerPrefs.SetInt("ChallengeModeXP", m_ChallengeModeXP);
        PlayerPrefs.SetInt("ChallengeModeGamesPlayed", m_ChallengeModeGamesPlayed);

        // set in leaderboard
        if (Facebook_Mgr.IsLoggedIn())
        {
            Leaderboard_Mgr.SetScore(Facebook_Mgr.GetLocalPlayerUserID(), m_ChallengeModeXP);
        }

        // Runs after the score is pushed, so if the leaderboard returns a higher score, local XP
        // and previous XP both move up to it.
        CheckLocalScoreAgainstLeaderboard();
    }

    static public void ResetPrevChallengeXP()
    {
        if (Instance != null)
        {
            Instance.m_ChallengeModePreviousXP = (-1);
        }
    }
}
