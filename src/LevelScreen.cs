using UnityEngine;

/// <summary>
/// The 20 levels of the current chapter: LevelButtons named Level1 to Level20.
/// </summary>
public class LevelScreen : GameScreen
{
	public const int LEVEL_COUNT = 20;

	public GameObject m_Grid;

	public override void Open()
	{
		GameObject prefab = Resources.Load("UIElements/LevelButton") as GameObject;

		for(int i = 0; i < LEVEL_COUNT; i++)
		{
			GameObject button = NGUITools.AddChild(m_Grid, prefab);
			button.name = "Level" + (i + 1);
			button.GetComponent<LevelButton>().InitLevelButton(i);
		}
	}
}
