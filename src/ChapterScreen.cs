using UnityEngine;

/// <summary>
/// A ChapterButton for each chapter of Levels/Chapters, named after the chapter id.
/// </summary>
public class ChapterScreen : GameScreen
{
	public UIScrollView m_ScrollView;
	public GameObject m_Grid;

	public override void Open()
	{
		GameObject prefab = Resources.Load("UIElements/ChapterButton") as GameObject;

		foreach(Chapter chapter in Level.LoadChapters(transform))
		{
			GameObject button = NGUITools.AddChild(m_Grid, prefab);
			button.name = chapter.m_ChapterName;
			button.GetComponent<ChapterButton>().InitChapter(m_ScrollView, chapter.m_ChapterName);
		}
	}
}
