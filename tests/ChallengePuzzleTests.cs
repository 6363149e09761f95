/*
 * Plays the challenge mode through its screens: a seeded puzzle is solved to check the XP it gives
 * and the screen that follows, and many generated puzzles are checked for their layout and for
 * needing at least one move.
 */
using UnityEngine;
using Xunit;

/// <summary>Generated challenge puzzles and the XP they give.</summary>
public class ChallengePuzzleTests : GameTest
{
	static MagicLockPuzzle PuzzlePrefab
	{
		get { return (Resources.Load("UIScreens/Screen_Puzzle") as GameObject).GetComponent<MagicLockPuzzle>(); }
	}

	[Fact]
	public void AChallengePuzzleAddsXPAndOpensTheNewRankScreenOnlyWhenTheRankRises()
	{
		Start();
		Player.SetChallengeWelcomeWindow(true);
		PuzzlePrefab.m_ChallengeDifficulties[0].m_Steps = 1;

		foreach(int startXP in new[] { 0, 80 })
		{
			Player.GetInstance().Debug_SetChallengeModeXP(startXP);
			ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.ChallengeScreen);
			Engine.Run(2f);
			// Seeded after the screen has run and just before Play, so both passes generate the
			// same level string.
			UnityEngine.Random.InitState(9);
			Type("Screen_Challenge(Clone) PlayButton");
			Assert.Equal("10000BMUEEEUSER****UsEL", Player.m_LevelString);

			Type("Block0 OnPress True;Block0 OnDrag 0,-200;Block0 OnDragEnd");
			Type("PinButton12 OnPress True");
			Assert.Equal(startXP + 30, Player.GetPlayerChallengeModeXP());	//3 stars
			// With the rank edge at 100 XP, 0 + 30 stays at rank 0 while 80 + 30 = 110 reaches
			// rank 1, and only that rise opens the new rank screen.
			Assert.Equal(startXP == 0 ? "Screen_Challenge(Clone)" : "Screen_NewRank(Clone)", CurrentScreen.name);
		}
	}

	[Fact]
	public void GeneratedPuzzlesFollowTheTitleLevelsEntryAndNeedMoves()
	{
		Start();
		Player.GetInstance().Debug_SetChallengeModeXP(21000);	//title level 10: the last entry
		Player.SetLevelNr(-1);
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PuzzleScreen);
		Engine.Run(2f);
		Assert.Equal('3', Player.m_LevelString[0]);

		MagicLockPuzzle puzzle = CurrentScreen.GetComponent<MagicLockPuzzle>();
		PuzzleSolver solver = GameScene.BuildSolver();
		foreach(DifficultySettings.SDifficulty entry in puzzle.m_ChallengeDifficulties)
		{
			for(int i = 0; i < 100; i++)
			{
				string level = puzzle.GenerateChallengePuzzle(entry).m_LevelString;
				int pins = MagicLockPuzzle.LETTERLOOKUP.IndexOf(level[5]);
				Assert.Equal(entry.m_Rows + "0000", level.Substring(0, 5));
				Assert.InRange(pins, 1, entry.m_Pins);
				// The expected length is 6 + pins + (m_Rows + 1) × 8; for example 3 rows and 2
				// pins give 6 + 2 + 32 = 40.
				Assert.Equal(6 + pins + (entry.m_Rows + 1) * 8, level.Length);

				int moves;
				solver.FindBestSolutionForPuzzle(level, out moves);
				Assert.True(moves >= 1, level);
			}
		}

		Type("key Escape");
		Assert.Equal("Screen_Challenge(Clone)", CurrentScreen.name);
	}
}
