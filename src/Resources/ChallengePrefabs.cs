/*
 * Registers builders for the challenge screen and the new-rank screen (and their landscape twins)
 * under UIScreens paths. Each builder makes a screen root with Prefabs.NewScreen, sets its back
 * screen, and adds positioned UILabel children for the fields the screen's Open fills.
 */
using UnityEngine;

/// <summary>
/// The challenge screen and the new rank screen.
/// </summary>
public static class ChallengePrefabs
{
	public static void Register()
	{
		Prefabs.RegisterScreen("Screen_Challenge", BuildChallengeScreen);
		Prefabs.RegisterScreen("Screen_NewRank", BuildNewRankScreen);
	}

	static GameObject BuildChallengeScreen()
	{
		ChallengeScreen screen = Prefabs.NewScreen<ChallengeScreen>("Screen_Challenge", ScreenSystem.ScreenId.Main);
		screen.m_XPLabel = Prefabs.Child<UILabel>(screen.gameObject, "XP", 0, 400);
		screen.m_TitleLabel = Prefabs.Child<UILabel>(screen.gameObject, "Title", 0, 300);
		screen.m_FriendsLabel = Prefabs.Child<UILabel>(screen.gameObject, "Friends", 0, -100);
		return screen.gameObject;
	}

	static GameObject BuildNewRankScreen()
	{
		// NewRankScreen's ContinueButton calls BackButton, so this back screen is also where
		// Continue leads.
		NewRankScreen screen = Prefabs.NewScreen<NewRankScreen>("Screen_NewRank", ScreenSystem.ScreenId.ChallengeScreen);
		screen.m_TitleLabel = Prefabs.Child<UILabel>(screen.gameObject, "Title", 0, 200);
		return screen.gameObject;
	}
}
