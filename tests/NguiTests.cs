/*
 * Checks how the NGUI viewport camera follows its corner transforms, then checks how the player's
 * language setting reaches Localization, the chapter names and the thank-you window's logo.
 */
using UnityEngine;
using Xunit;

/// <summary>The NGUI parts the game uses, and Localization.</summary>
public class NguiTests : GameTest
{
	[Fact]
	public void ViewportCameraFollowsItsCorners()
	{
		new GameObject("MainCamera").AddComponent<Camera>();	//orthographic size 1 at the origin
		GameObject go = new GameObject("Viewport");
		Camera camera = go.AddComponent<Camera>();
		UIViewport viewport = go.AddComponent<UIViewport>();
		viewport.topLeft = new GameObject("TopLeft").transform;
		viewport.bottomRight = new GameObject("BottomRight").transform;
		// The 720x1280 screen set in GameTest and orthographic size 1 give the main camera x from
		// -0.5625 to 0.5625 and y from -1 to 1. These corners cover the middle half both ways,
		// which gives rect (0.25, 0.25, 0.5, 0.5), and fullSize 2 times the 0.5 height gives size
		// 1.
		viewport.topLeft.position = new Vector3(-0.28125f, 0.5f, 0);
		viewport.bottomRight.position = new Vector3(0.28125f, -0.5f, 0);
		viewport.fullSize = 2f;
		Engine.Step();
		Assert.True(new Rect(0.25f, 0.25f, 0.5f, 0.5f) == camera.rect);
		Assert.Equal(1f, camera.orthographicSize);

		// At the right and bottom edges the view spans x 0.25 to 1 and y 0 to 0.75, so the rect is
		// 0.75 square and the size is 2 times 0.75 = 1.5.
		viewport.bottomRight.position = new Vector3(0.5625f, -1f, 0);
		Engine.Step();
		Assert.True(new Rect(0.25f, 0f, 0.75f, 0.75f) == camera.rect);
		Assert.Equal(1.5f, camera.orthographicSize);
	}

	[Fact]
	public void PlayerLanguageDrivesLocalizationAndChapterNames()
	{
		Start();
		Player.SetLanguage("german");
		Assert.Equal("german", Player.GetLanguage());
		Assert.Equal("German", Localization.language);
		Assert.Equal("Apprentice", Localization.Get("Title_1"));	//no German column: English
		Assert.Equal("Medium 2 ", Player.GetChapterDisplayName("Medium"));
		Assert.Equal("Beginner", Player.GetChapterDisplayName("Beginner"));
		Assert.Equal("Chapter_Expert", Player.GetChapterDisplayName("Expert"));
	}

	[Fact]
	public void ThankYouWindowFallsBackToTheEnglishLogo()
	{
		Start();
		Player.SetLanguage("german");
		Player.OnFullGamePurchased();
		// One step lets the window opened by the purchase appear before its logo is read.
		Engine.Step();
		Assert.Same(Resources.Load("UITextures/Logos/Logo_English"), Find<ThankYouWindow>("ThankYouWindow(Clone)").m_LogoTexture.mainTexture);
	}
}
