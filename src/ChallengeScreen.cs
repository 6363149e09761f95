using UnityEngine;

/// <summary>
/// The challenge mode screen. Rank r (1-20) needs 50·r·(r+1) XP; two ranks share a title level.
/// </summary>
public class ChallengeScreen : GameScreen
{
	public const int MAX_RANK = 20;

	public static int GetRankForXP(int xp)
	{
		int rank = 0;
		while(rank < MAX_RANK && xp >= 50 * (rank + 1) * (rank + 2))
			rank++;
		return rank;
	}

	public static int GetTitleIdxLevelForRank(int rank)
	{
		return (rank + 1) / 2;
	}

	public UILabel m_XPLabel;
	public UILabel m_TitleLabel;
	public UILabel m_FriendsLabel;	//one line per friend: name and leaderboard score

	private bool m_FriendsShown = false;

	public override void Open()
	{
		m_XPLabel.text = Player.GetPlayerChallengeModeXP().ToString();
		m_TitleLabel.text = Player.GetPlayerChallengeModeTitle();

		if(!Player.HasSeenChallengeWindow())
			OpenWindow("ChallengeWelcomeWindow");
	}

	void Update()
	{
		// Facebook's data arrives after a login, which may come while the screen is open.
		if(!m_FriendsShown && Facebook_Mgr.IsDataReady())
			ShowFriends();
	}

	void ShowFriends()
	{
		string friends = string.Empty;
		for(int i = 0; i < Facebook_Mgr.GetFriendCount(); i++)
			friends += Facebook_Mgr.GetFriendName(i) + " " + Leaderboard_Mgr.GetScore(Facebook_Mgr.GetFriendUserID(i)) + "\n";

		m_FriendsLabel.text = friends;
		m_FriendsShown = true;
	}

	public void PlayButton()
	{
		Player.SetLevelNr(-1);
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PuzzleScreen);
	}

	public void FacebookLoginButton()
	{
		Facebook_Mgr.Login();
	}
}
