using UnityEngine;

public static class ChallengePrefabs
{
	public static void Register()
	{
	}
}
