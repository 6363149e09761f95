using UnityEngine;

/// <summary>
/// Shown after a challenge puzzle that raised the rank: the new title, shared on request.
/// Continue and back lead to the challenge screen.
/// </summary>
public class NewRankScreen : GameScreen
{
	public UILabel m_TitleLabel;

	public override void Open()
	{
		m_TitleLabel.text = Player.GetPlayerChallengeModeTitle();

		// The gain has been shown now.
		Player.ResetPrevChallengeXP();
	}

	public void ShareButton()
	{
		string title = Player.GetPlayerChallengeModeTitle();
		Facebook_Mgr.ShareOnFacebook(title, Localization.Get("NewRank_Share") + " " + title, title, string.Empty, string.Empty);
	}

	public void ContinueButton()
	{
		BackButton();
	}
}
