using UnityEngine;

/// <summary>
/// A level of a chapter: a child of its Chapter object in Levels/Chapters.
/// </summary>
public class Level : MonoBehaviour
{
	public DifficultySettings.SDifficulty m_Difficulty = new DifficultySettings.SDifficulty();

	/// <summary>
	/// A hidden copy of Levels/Chapters under the parent, with every Chapter initialised.
	/// </summary>
	public static Chapter[] LoadChapters(Transform parent)
	{
		GameObject chapters = NGUITools.AddChild(parent.gameObject, Resources.Load("Levels/Chapters") as GameObject);
		chapters.SetActive(false);

		Chapter[] result = chapters.GetComponentsInChildren<Chapter>(true);
		for(int i = 0; i < result.Length; i++)
			result[i].Init(i);
		return result;
	}
}
