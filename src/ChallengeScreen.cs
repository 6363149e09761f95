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
}
