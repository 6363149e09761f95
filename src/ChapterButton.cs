/*
 * Drives one chapter entry in a scrolling list: InitChapter fills its name, star count, progress
 * bar and trophy from Player data, and a click records the chapter, then opens its levels or, if
 * locked, the purchase screen.
 */
using UnityEngine;

public class ChapterButton : MonoBehaviour {
	public UILabel m_ChapterNameLabel;
	public UILabel m_StarCountLabel;
	public UIProgressBar m_ProgressBar;
	public GameObject m_Trophy;
	
	string m_ChapterID;

	UIDragScrollView m_DragScrollView;

	public void Start()
	{
		m_DragScrollView = GetComponent<UIDragScrollView>();
	}

	public void InitChapter(UIScrollView scrollview, string chapterID)
	{
		m_ChapterID = chapterID;

		if(m_DragScrollView)
			m_DragScrollView.scrollView = scrollview;
		m_ChapterNameLabel.text = Player.GetChapterDisplayName(chapterID);
		int starCount = Player.GetChapterStarCount(chapterID);
		// Single digits get a leading space, and each chapter is taken as 60 stars: 7 stars shows
		// " 7/60" with the bar at about 0.12, and only 60 shows the trophy.
		m_StarCountLabel.text = (starCount < 10 ? " " : "") + starCount + "/60";
		m_ProgressBar.value = starCount/60.0f;
		m_Trophy.SetActive(starCount == 60);
	}

    public void ChapterButtonClicked()
	{
		bool inApp = Player.IsChapterUnlocked(m_ChapterID);

		Player.SetChapterID(m_ChapterID);
				
		if (inApp)
		{
			ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.LevelScreen, null);
		}
		else
		{
			Player.SetQueuedScreen(ScreenSystem.ScreenId.LevelScreen);
			ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PurchaseScreen, null);
		}
	}  
}
