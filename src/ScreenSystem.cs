/*
 * Owns the UI screens and switches between them. Each screen is a prefab loaded from "UIScreens/",
 * with "_Landscape" added when the display is wider than tall. The loaded prefab is kept so it can
 * be unloaded later. SwitchToScreen closes or hides the current screen and starts OpenNewScreen.
 * That coroutine waits until m_CurrentScreen is null, unloads the closed screen's prefab, then
 * creates and opens the new one. One hidden previous screen can be kept and later restored by
 * ReturnOrSwitchToScreen.
 */
using UnityEngine;
using System.Collections;

public class ScreenSystem : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Start, so it is null before this object's Start has run.
	/// </summary>
	public static ScreenSystem 	m_Instance = null;
	
	public GameObject 			m_UIRoot;

	/// <summary>
	/// These fields keep the loaded prefabs, portrait here and landscape below, so UnloadScreen can
	/// release them.
	/// </summary>
	private GameObject 			m_MainScreen;
	private GameObject 			m_ChapterScreen;
	private GameObject 			m_LevelScreen;
	private GameObject 			m_PuzzleScreen;
	private GameObject 			m_ChallengeScreen;
	private GameObject 			m_PurchaseScreen;
	private GameObject 			m_NewRankScreen;
	private GameObject 			m_MoreGamesScreen;
	

	private GameObject 			m_MainScreen_Landscape;
	private GameObject 			m_ChapterScreen_Landscape;
	private GameObject 			m_LevelScreen_Landscape;
	private GameObject 			m_PuzzleScreen_Landscape;
	private GameObject 			m_ChallengeScreen_Landscape;
	private GameObject 			m_PurchaseScreen_Landscape;
	private GameObject 			m_NewRankScreen_Landscape;

	public enum ScreenId
	{
		Main			= 0,
		ChapterScreen 	= 1,
		LevelScreen 	= 2,
		PuzzleScreen	= 3,
		ChallengeScreen	= 4,
		PurchaseScreen	= 5,
		NewRankScreen	= 6,
		MoreGamesScreen  = 7,
		/// <summary>
		/// None means no unload is pending.
		/// </summary>
		None			= 8,
	}
	
		
	private GameObject 			m_CurrentScreen;
	private GameObject			m_PreviousScreen;

	/// <summary>
	/// Id of the screen closed by CloseCurrentScreen, released by the next UnloadScreen; None means
	/// nothing is pending.
	/// </summary>
	private ScreenId			m_ScreenToUnload 	= ScreenId.None;
	
	public AudioSource m_BackgroundMusic;
	
	//=================================================================
	
	void Start()
	{
		m_Instance = this;
		m_CurrentScreen 		= null;

		SwitchToScreen(ScreenId.Main);	
		
		SoundSystem.PlayMusic(m_BackgroundMusic);
	}
	

	public GameObject GetCurrentScreen()
	{
		return m_CurrentScreen;
	}

	public void ReturnOrSwitchToScreen(ScreenId screen)
	{	
		// A previous screen exists only when SwitchToScreen was given prevScreen. In that case it
		// is shown and resumed, and the screen argument is ignored.
		if(m_PreviousScreen != null)
		{
			CloseCurrentScreen();
			
			m_PreviousScreen.SetActive(true);
			m_CurrentScreen = m_PreviousScreen;
			m_PreviousScreen = null;
			
			m_CurrentScreen.GetComponent<GameScreen>().Resume();
		}
		else
		{
			SwitchToScreen(screen);
		}
	}
	
	public bool IsTVScreen()
	{
		// For example, 1920x1080 gives 1.78, which counts as landscape; a square display gives
		// 1.0, which does not.
		float ratio = (float)Screen.width / Screen.height;
		if (ratio > 1.0f)
			return true;
		else
			return false;
	}
	
	public void SwitchToScreen(ScreenId screen, GameObject prevScreen = null) 
	{
		//something fishy is going on if we switch to the same screen
		if(m_CurrentScreen != null && screen == m_CurrentScreen.GetComponent<GameScreen>().m_ScreenId)	
		{
			Debug.LogWarning("Trying to switch from screen '" + m_CurrentScreen.GetComponent<GameScreen>().m_ScreenId + "' to screen '" + screen + "'! Probably by mistake.");
		}
		
		//delete all preloaded screens 
		if(m_PreviousScreen != null)
		{
			// Only one previous screen is kept, so an older one is destroyed before another is
			// stored.
			NGUITools.DestroyImmediate(m_PreviousScreen);
		}
		
		if(prevScreen != null)
		{
			m_PreviousScreen = prevScreen;
			m_PreviousScreen.SetActive(false);
			
			// The hidden screen is not closed. Clearing the field lets OpenNewScreen go ahead
			// without waiting.
			m_CurrentScreen  = null;
		}
		else
		{
			//is only called when quiting and leveling up.
			CloseCurrentScreen();
		}
		
		StartCoroutine("OpenNewScreen", screen);
	}
	
	public void CloseCurrentScreen()
	{
		if(m_CurrentScreen != null)
		{
			// m_IsClosing is set before Close so the screen knows it is shutting down.
			m_CurrentScreen.GetComponent<GameScreen>().m_IsClosing = true;
			m_CurrentScreen.GetComponent<GameScreen>().Close();
			// The id is read by UnloadScreen when the next OpenNewScreen runs.
			m_ScreenToUnload = m_CurrentScreen.GetComponent<GameScreen>().m_ScreenId;
		}
	}
	
	public void UnloadScreen()
	{
		if(m_ScreenToUnload != ScreenId.None)
		{
			//as unused assets will not be cleared, previous screens are unloaded explicitly
			if(m_ScreenToUnload == ScreenId.Main)
			{
				// The variant is chosen by the current aspect ratio at unload time.
				if(IsTVScreen())
					Resources.UnloadAsset(m_MainScreen_Landscape);
				else
					Resources.UnloadAsset(m_MainScreen);
			}
			
			if(m_ScreenToUnload == ScreenId.ChapterScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_ChapterScreen_Landscape);
				else
					Resources.UnloadAsset(m_ChapterScreen);
			}
		
			if(m_ScreenToUnload == ScreenId.LevelScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_LevelScreen_Landscape);
				else
					Resources.UnloadAsset(m_LevelScreen);
			}
			
			if(m_ScreenToUnload == ScreenId.PuzzleScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_PuzzleScreen_Landscape);
				else
					Resources.UnloadAsset(m_PuzzleScreen);
			}
			
			if(m_ScreenToUnload == ScreenId.ChallengeScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_ChallengeScreen_Landscape);
				else
					Resources.UnloadAsset(m_ChallengeScreen);
			}
		
			if(m_ScreenToUnload == ScreenId.PurchaseScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_PurchaseScreen_Landscape);
				else
					Resources.UnloadAsset(m_PurchaseScreen);
			}
			
			if(m_ScreenToUnload == ScreenId.NewRankScreen)
			{
				if(IsTVScreen())
					Resources.UnloadAsset(m_NewRankScreen_Landscape);
				else
					Resources.UnloadAsset(m_NewRankScreen);
			}
			
			if(m_ScreenToUnload == ScreenId.MoreGamesScreen)
			{
				// The more-games screen has one field for both orientations.
				Resources.UnloadAsset(m_MoreGamesScreen);
			}
			
			// Resetting to None makes each pending unload happen only once.
			m_ScreenToUnload = ScreenId.None;
		}
		
		// Runs on every call, whether or not an unload was pending.
		Resources.UnloadUnusedAssets();
	}
	
	public IEnumerator OpenNewScreen(ScreenId screen)
	{
		//wait until screen is destroyed
		while(m_CurrentScreen != null)
		{
			yield return null;
		}
		
		//hard unload
		UnloadScreen();
		
		//create screen
		string ScreenToLoad = string.Empty;
		
		if(screen == ScreenId.Main) 
			ScreenToLoad = "Screen_MainMenu";
		
		if(screen == ScreenId.ChapterScreen) 
			ScreenToLoad = "Screen_Chapters";
				
		if(screen == ScreenId.LevelScreen) 
			ScreenToLoad = "Screen_Levels";
		
		if(screen == ScreenId.PuzzleScreen) 
			ScreenToLoad = "Screen_Puzzle";

		if(screen == ScreenId.ChallengeScreen) 
			ScreenToLoad = "Screen_Challenge";
		
		if(screen == ScreenId.PurchaseScreen) 
			ScreenToLoad = "Screen_PurchaseFullGame";
		
		if(screen == ScreenId.NewRankScreen) 
			ScreenToLoad = "Screen_NewRank";
		
		if(screen == ScreenId.MoreGamesScreen) 
			ScreenToLoad = "Screen_MoreGames";
		
		
		// For example, ChapterScreen on a wide display loads
		// "UIScreens/Screen_Chapters_Landscape".
		if(IsTVScreen())
			ScreenToLoad += "_Landscape";
		
		GameObject ScreenPrefab = null;
		
		ScreenPrefab = Resources.Load("UIScreens/" + ScreenToLoad) as GameObject;
		
		// On a failed load m_CurrentScreen stays null, so nothing is opened below.
		if(ScreenPrefab == null)
		{
			Debug.LogError("Could not load UIScreen " + ScreenToLoad + "! Check if prefab is existing and correct name is used.");
		}
		else
		{
			// Kept so that UnloadScreen can unload it once the screen is closed; both variants
			// of the more-games screen share one field.
			bool tv = IsTVScreen();
			if(screen == ScreenId.Main) { if(tv) m_MainScreen_Landscape = ScreenPrefab; else m_MainScreen = ScreenPrefab; }
			if(screen == ScreenId.ChapterScreen) { if(tv) m_ChapterScreen_Landscape = ScreenPrefab; else m_ChapterScreen = ScreenPrefab; }
			if(screen == ScreenId.LevelScreen) { if(tv) m_LevelScreen_Landscape = ScreenPrefab; else m_LevelScreen = ScreenPrefab; }
			if(screen == ScreenId.PuzzleScreen) { if(tv) m_PuzzleScreen_Landscape = ScreenPrefab; else m_PuzzleScreen = ScreenPrefab; }
			if(screen == ScreenId.ChallengeScreen) { if(tv) m_ChallengeScreen_Landscape = ScreenPrefab; else m_ChallengeScreen = ScreenPrefab; }
			if(screen == ScreenId.PurchaseScreen) { if(tv) m_PurchaseScreen_Landscape = ScreenPrefab; else m_PurchaseScreen = ScreenPrefab; }
			if(screen == ScreenId.NewRankScreen) { if(tv) m_NewRankScreen_Landscape = ScreenPrefab; else m_NewRankScreen = ScreenPrefab; }
			if(screen == ScreenId.MoreGamesScreen) m_MoreGamesScreen = ScreenPrefab;

			//create screen
			m_CurrentScreen = NGUITools.AddChild(m_UIRoot, ScreenPrefab);
		}
		
		//open new screen
		if(m_CurrentScreen != null)
		{
			GameScreen gameScreen = m_CurrentScreen.GetComponent<GameScreen>();
			
			if(gameScreen == null)
			{
				Debug.LogError("Error opening screen. Screen prefab " + ScreenToLoad + " does not seem to have GameScreen script attached!");
			}
			else
			{
				// The id is set before Open, and SwitchToScreen later compares against it to
				// detect switching to the same screen.
				gameScreen.m_ScreenId = screen;
				gameScreen.Open();
			}
		}
	}
	
	void Update()
	{
		// On Android and BlackBerry, the Escape key, which is the system back key, is passed to
		// the current screen as "back".
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer)
	    {
	    	if (Input.GetKeyDown (KeyCode.Escape) && m_CurrentScreen != null) 
	   		{
				m_CurrentScreen.GetComponent<GameScreen>().HandleSystemKey("back");
			}
	    }
	}

	//==============================================================
	
	public void BackgroundClicked()
	{
		// Uses UnityEngine.Object's bool conversion, which is false for null or destroyed objects.
		if(m_CurrentScreen)
		{
			m_CurrentScreen.GetComponent<GameScreen>().BackgroundClicked();	
		}
	}
}
