/*
 * Builds the menu screens, six popup windows and the chapter and level buttons in code rather than
 * from prefab assets, and registers a factory for each under a name with Prefabs.RegisterScreen or
 * Resources.RegisterPrefab. Register only hands the factories over and builds nothing itself. Each
 * factory creates a root object carrying the screen or window script, adds named children and
 * tweens through Prefabs.Child and Prefabs.Tween, and stores them in that script's public fields.
 * All windows share NewWindow, which gives each the same dark layer, sliding panel and whoosh
 * sound.
 */
using UnityEngine;

/// <summary>
/// The menu screens, the six windows and the chapter and level buttons.
/// </summary>
public static class ScreenPrefabs
{
	public static void Register()
	{
		Prefabs.RegisterScreen("Screen_MainMenu", MainMenu);
		Prefabs.RegisterScreen("Screen_Chapters", Chapters);
		// Levels is the only screen created with ScreenId.ChapterScreen; the other four use
		// ScreenId.Main.
		Prefabs.RegisterScreen("Screen_Levels", Levels);
		Prefabs.RegisterScreen("Screen_PurchaseFullGame", Purchase);
		// More Games needs no fields wired, so its inline factory only creates the bare
		// GameScreen.
		Prefabs.RegisterScreen("Screen_MoreGames", delegate() { return Prefabs.NewScreen<GameScreen>("Screen_MoreGames", ScreenSystem.ScreenId.Main).gameObject; });

		RegisterWindow<QuitWindow>();
		RegisterWindow<RateWindow>();
		RegisterWindow<AnalyticsWindow>();
		RegisterWindow<RestorePurchaseWindow>();
		RegisterWindow<ChallengeWelcomeWindow>();
		// ThankYouWindow is built like the other windows, plus a Logo texture placed under the
		// object that carries the slide tween NewWindow stored in m_TweenOutWindow.
		Resources.RegisterPrefab("UIElements/ThankYouWindow", delegate()
		{
			ThankYouWindow w = NewWindow<ThankYouWindow>();
			w.m_LogoTexture = Prefabs.Child<UITexture>(w.m_TweenOutWindow.gameObject, "Logo");
			return w.gameObject;
		});

		Resources.RegisterPrefab("UIElements/ChapterButton", NewChapterButton);
		Resources.RegisterPrefab("UIElements/LevelButton", NewLevelButton);
	}

	static void RegisterWindow<T>() where T : MonoBehaviour
	{
		// The key is "UIElements/" plus the class name, so RateWindow is registered as
		// "UIElements/RateWindow", the same name NewWindow gives its root object.
		Resources.RegisterPrefab("UIElements/" + typeof(T).Name, delegate() { return NewWindow<T>().gameObject; });
	}

	/// <summary>
	/// A window with its dark layer, whose fade-out ends in TweenOutDarkLayerDone, its sliding
	/// window and its whoosh, set in the fields that every window script has.
	/// </summary>
	static T NewWindow<T>() where T : MonoBehaviour
	{
		T window = new GameObject(typeof(T).Name).AddComponent<T>();

		GameObject dark = Prefabs.Child(window.gameObject, "DarkLayer");
		dark.AddComponent<UISprite>();
		TweenAlpha darkLayer = Prefabs.Tween<TweenAlpha>(dark, 0.3f);
		darkLayer.to = 0f;
		// The callback is looked up by method name, so every window type needs a
		// TweenOutDarkLayerDone method for the fade-out to end properly.
		darkLayer.onFinished.Add(new EventDelegate(window, "TweenOutDarkLayerDone"));

		TweenPosition slide = Prefabs.Tween<TweenPosition>(Prefabs.Child(window.gameObject, "Window"), 0.3f);
		// The panel slides to y = 1500 over the same 0.3 s as the dark layer's fade, so both
		// finish together.
		slide.to = new Vector3(0, 1500, 0);

		// T is only known to be a MonoBehaviour, so the three fields are set by reflection.
		// GetField(string) finds public fields only: a window type without a public field of one
		// of these names makes GetField return null and SetValue throw.
		typeof(T).GetField("m_TweenOutDarkLayer").SetValue(window, darkLayer);
		typeof(T).GetField("m_TweenOutWindow").SetValue(window, slide);
		typeof(T).GetField("m_WhooshSFX").SetValue(window, window.gameObject.AddComponent<UIPlaySound>());
		return window;
	}

	static GameObject MainMenu()
	{
		MainMenuScreen screen = Prefabs.NewScreen<MainMenuScreen>("Screen_MainMenu", ScreenSystem.ScreenId.Main);
		GameObject go = screen.gameObject;
		// All four options buttons get the same children from NewOptionsButton.
		screen.m_SoundButton = NewOptionsButton(go, "SoundButton");
		screen.m_MusicButton = NewOptionsButton(go, "MusicButton");
		screen.m_AnalyticsButton = NewOptionsButton(go, "AnalyticsButton");
		screen.m_LanguageButton = NewOptionsButton(go, "LanguageButton");

		Logo logo = Prefabs.Child<Logo>(go, "Logo");
		GameObject lg = logo.gameObject;
		logo.m_TapperLeft = Prefabs.Child(lg, "TapperLeft");
		logo.m_TapperRight = Prefabs.Child(lg, "TapperRight");
		// All three logo tweens sit on the logo object itself: a full turn either way in 0.5 s,
		// and a 1 s drop to y = -1500.
		logo.m_RotateLeft = Prefabs.Tween<TweenRotation>(lg, 0.5f);
		logo.m_RotateLeft.to = new Vector3(0, 0, 360);
		logo.m_RotateRight = Prefabs.Tween<TweenRotation>(lg, 0.5f);
		logo.m_RotateRight.to = new Vector3(0, 0, -360);
		logo.m_CrashDown = Prefabs.Tween<TweenPosition>(lg, 1f);
		logo.m_CrashDown.to = new Vector3(0, -1500, 0);
		logo.m_LeftFX = Prefabs.Child<ParticleSystem>(lg, "LeftFX");
		logo.m_RightFX = Prefabs.Child<ParticleSystem>(lg, "RightFX");
		logo.m_ExplodeFX = Prefabs.Child<ParticleSystem>(lg, "ExplodeFX");
		logo.m_EmbersFX = Prefabs.Child<ParticleSystem>(lg, "EmbersFX");
		logo.m_MaxRankParticles = Prefabs.Child<ParticleSystem>(lg, "MaxRankParticles");
		// MaxRankParticles starts inactive; the other four particle systems stay active.
		logo.m_MaxRankParticles.gameObject.SetActive(false);
		// The three sounds are separate UIPlaySound components on one object, told apart only by
		// the field that holds each.
		logo.m_TapSound = lg.AddComponent<UIPlaySound>();
		logo.m_CrashDownSound = lg.AddComponent<UIPlaySound>();
		logo.m_ExplodeSound = lg.AddComponent<UIPlaySound>();

		SystemInfoHelper info = Prefabs.Child<SystemInfoHelper>(go, "SystemInfo");
		info.m_DisplayHelper = info.gameObject.AddComponent<UILabel>();
		return go;
	}

	static OptionsButton NewOptionsButton(GameObject parent, string name)
	{
		OptionsButton button = Prefabs.Child<OptionsButton>(parent, name);
		// Every options button gets both an Icon sprite and a Flag texture, not only the language
		// button.
		button.m_Sprite = Prefabs.Child<UISprite>(button.gameObject, "Icon");
		button.m_LanguageFlag = Prefabs.Child<UITexture>(button.gameObject, "Flag");
		return button;
	}

	static GameObject Chapters()
	{
		ChapterScreen screen = Prefabs.NewScreen<ChapterScreen>("Screen_Chapters", ScreenSystem.ScreenId.Main);
		screen.m_ScrollView = Prefabs.Child<UIScrollView>(screen.gameObject, "ScrollView");
		// For chapters the Grid sits inside the ScrollView; Levels puts its Grid directly under
		// the screen.
		screen.m_Grid = Prefabs.Child(screen.m_ScrollView.gameObject, "Grid");
		return screen.gameObject;
	}

	static GameObject Levels()
	{
		LevelScreen screen = Prefabs.NewScreen<LevelScreen>("Screen_Levels", ScreenSystem.ScreenId.ChapterScreen);
		screen.m_Grid = Prefabs.Child(screen.gameObject, "Grid");
		return screen.gameObject;
	}

	static GameObject Purchase()
	{
		PurchaseScreen screen = Prefabs.NewScreen<PurchaseScreen>("Screen_PurchaseFullGame", ScreenSystem.ScreenId.Main);
		screen.m_PriceLabel = Prefabs.Child<UILabel>(screen.gameObject, "Price");
		screen.m_StatusLabel = Prefabs.Child<UILabel>(screen.gameObject, "Status");
		return screen.gameObject;
	}

	static GameObject NewChapterButton()
	{
		ChapterButton button = new GameObject("ChapterButton").AddComponent<ChapterButton>();
		GameObject go = button.gameObject;
		// UIDragScrollView lets a drag that starts on a chapter button scroll the enclosing NGUI
		// scroll view.
		go.AddComponent<UIDragScrollView>();
		button.m_ChapterNameLabel = Prefabs.Child<UILabel>(go, "Name");
		button.m_StarCountLabel = Prefabs.Child<UILabel>(go, "StarCount");
		button.m_ProgressBar = Prefabs.Child<UIProgressBar>(go, "ProgressBar");
		button.m_Trophy = Prefabs.Child<UISprite>(go, "Trophy").gameObject;
		return go;
	}

	static GameObject NewLevelButton()
	{
		LevelButton button = new GameObject("LevelButton").AddComponent<LevelButton>();
		GameObject go = button.gameObject;
		button.m_Button = Prefabs.Child<UIButton>(go, "Button");
		button.m_Button.gameObject.AddComponent<UISprite>();
		button.m_LockedTween = Prefabs.Tween<TweenPosition>(button.m_Button.gameObject, 0.3f);
		// Only the start point is set: the locked tween runs from x = -10 over 0.3 s.
		button.m_LockedTween.from = new Vector3(-10, 0, 0);

		button.m_Locked = Prefabs.Child<UISprite>(go, "Locked").gameObject;
		// On unlock, the Locked sprite grows to twice its size while fading to alpha 0, both over
		// 0.5 s.
		button.m_TweenUnlockScale = Prefabs.Tween<TweenScale>(button.m_Locked, 0.5f);
		button.m_TweenUnlockScale.to = new Vector3(2, 2, 1);
		button.m_TweenUnlockAlpha = Prefabs.Tween<TweenAlpha>(button.m_Locked, 0.5f);
		button.m_TweenUnlockAlpha.to = 0f;

		button.m_Stars = new GameObject[3];
		button.m_StarsBG = new GameObject[3];
		// The star arrays hold exactly three entries, filled from children named Star0 to Star2
		// and StarBG0 to StarBG2.
		for(int i = 0; i < 3; i++)
		{
			button.m_StarsBG[i] = Prefabs.Child<UISprite>(go, "StarBG" + i).gameObject;
			button.m_Stars[i] = Prefabs.Child<UISprite>(go, "Star" + i).gameObject;
		}

		button.m_TweenUnlockFX = Prefabs.Child<ParticleSystem>(go, "UnlockFX");
		// UnlockFX starts inactive, whereas NewLevelFX is left active.
		button.m_TweenUnlockFX.gameObject.SetActive(false);
		button.m_NewLevelFX = Prefabs.Child<ParticleSystem>(go, "NewLevelFX");

		button.m_LockedSFX = go.AddComponent<UIPlaySound>();
		button.m_TweenUnlockSFX = go.AddComponent<UIPlaySound>();
		//tap sounds stay off until the level is unlocked
		button.m_TapDown = go.AddComponent<UIPlaySound>();
		button.m_TapDown.enabled = false;
		button.m_TapUp = go.AddComponent<UIPlaySound>();
		button.m_TapUp.enabled = false;
		return go;
	}
}
