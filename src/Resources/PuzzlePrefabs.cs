using UnityEngine;

public static class PuzzlePrefabs
{
	public static void Register()
	{
	}
}
