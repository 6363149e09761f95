/*
 * Drives the puzzle screen with typed input lines to check moves, rotations, pins and sliders, and
 * tests the pin matching rule, block definitions and the solver on their own. OpenPuzzle writes a
 * level string into the first level of the Chapters resource and opens it as level 0. BlockAt and
 * PinAt find scene objects by name.
 */
using UnityEngine;
using Xunit;

/// <summary>The puzzle screen, its rules and the solver.</summary>
public class PuzzleTests : GameTest
{
	/// <summary>Level 1 of Beginner is the given string; it is opened as the level button would.</summary>
	static MagicLockPuzzle OpenPuzzle(string level)
	{
		// The level string is written after Start and before the screen switch, so the puzzle
		// screen built by the switch reads it.
		Start();
		(Resources.Load("Levels/Chapters") as GameObject).GetComponentsInChildren<Level>(true)[0].m_Difficulty.m_LevelString = level;
		Player.SetLevelNr(0);
		ScreenSystem.m_Instance.SwitchToScreen(ScreenSystem.ScreenId.PuzzleScreen);
		Engine.Run(2f);
		return CurrentScreen.GetComponent<MagicLockPuzzle>();
	}

	static Block BlockAt(int slot)
	{
		// GameObject.Find returns null for a name it cannot find, so this lookup throws when no
		// block has this slot number.
		return Find<Block>("Block" + slot);
	}

	static Pin PinAt(int index)
	{
		return Find<Pin>("Pin" + index);
	}

	[Fact]
	public void Level1PlayedFromTheStartStoresItsStarsAndUnlocksLevel2()
	{
		Start();
		Type("Screen_MainMenu(Clone) PlayButton");
		Type("Beginner ChapterButtonClicked");
		Type("Level1 LevelButtonClicked");
		Assert.Equal("10000BAUBEBUsEs****UBEL", Player.m_LevelString);

		Type("Block0 OnPress True;Block0 OnDrag 0,-40;Block0 OnDragEnd");	//short of a quarter: back, no move
		Assert.Equal(GameObject.Find("Slot0").transform.position, BlockAt(0).transform.position);
		Type("Block1 OnPress True;Block1 OnPress True");					//a double tap rotates
		Assert.Equal("RsEs", BlockAt(1).GetBlockAsString());
		Assert.Equal(180f, BlockAt(1).transform.localEulerAngles.z);
		Type("Block0 OnPress True;Block0 OnDrag 0,-200;Block0 OnDragEnd");	//into the empty slot below
		Assert.Null(GameObject.Find("Block0"));
		// Pressing the pin finishes the level. The rotation and the long drag are the two moves
		// counted, and the short drag is not.
		Type("PinButton0 OnPress True");

		Assert.Equal(2, Player.GetLevelStars("Beginner", 0));	//2 moves, best 1
		Assert.True(Player.IsLevelUnlocked("Beginner", 1));
		Assert.Equal("Screen_Levels(Clone)", CurrentScreen.name);
	}

	[Fact]
	public void PinsMatchBlockRowsByTheirOpenings()
	{
		// One-letter aliases keep each table row on one line.
		Block.ERowDefinition E = Block.ERowDefinition.Empty, L = Block.ERowDefinition.Left, R = Block.ERowDefinition.Right;
		Block.ERowDefinition B = Block.ERowDefinition.Both, s = Block.ERowDefinition.SmallSlider, S = Block.ERowDefinition.LargeSlider;
		//left pin, right pin, right row, left row, expected
		object[,] table =
		{
			{ false, false, E, E, true },
			{ true, false, E, L, true }, { true, false, E, B, true }, { true, false, E, s, true }, { true, false, L, R, false },
			{ true, false, L, S, true }, { true, false, R, S, false },
			{ false, true, R, E, true }, { false, true, s, E, true }, { false, true, L, R, false },
			{ false, true, S, R, true }, { false, true, S, L, false },
			{ true, true, R, L, true }, { true, true, s, s, true }, { true, true, E, L, false },
			{ true, true, B, S, true }, { true, true, L, S, false }, { true, true, S, B, true }, { true, true, S, L, false },
		};
		// Each row is asserted on its own with its index in the message, so a failure names the
		// case.
		for(int i = 0; i < table.GetLength(0); i++)
			Assert.True((bool)table[i, 4] == MagicLockPuzzle.CheckIfPinsMatchBlockRow((bool)table[i, 0], (bool)table[i, 1], (Block.ERowDefinition)table[i, 2], (Block.ERowDefinition)table[i, 3]), "row " + i);
	}

	[Fact]
	public void SolverCountsMovesAndRotations()
	{
		PuzzleSolver solver = GameScene.BuildSolver();
		string[,] cases =
		{
			{ "10000BA****UEEEULEEUEEE", "solvable in 0 moves" },
			{ "10000BAULEEUEEE****UEEE", "solvable in 1 moves" },
			{ "10000BA****UEEEUEERUEEE", "solvable in 1 moves" },	//rotation only
			{ "10000BAUEEE****UEEEUREE", "unsolvable" },
		};
		for(int i = 0; i < cases.GetLength(0); i++)
		{
			solver.m_Input.text = cases[i, 0];
			solver.SolvePuzzleUI();
			// Periods are stripped before the suffix check, so the label may end its sentence with
			// one.
			Assert.EndsWith(cases[i, 1], solver.m_Label.text.Replace(".", ""));
		}
	}

	[Fact]
	public void BlockDefinitionsReadWriteRotateAndGenerate()
	{
		Block.BlockDefinition block = new Block.BlockDefinition();
		// The round trip keeps the letter order, and GetRow(0) and GetRow(2) pin down which letter
		// each row index reads.
		block.ReadFromString("RLsS");
		Assert.Equal("RLsS", block.GetBlockAsString());
		Assert.Equal(Block.ERowDefinition.LargeSlider, block.GetRow(0));
		Assert.Equal(Block.ERowDefinition.Right, block.GetRow(2));

		// Generation is random, so twenty draws are checked. The seed set in GameTest makes them
		// the same on every run.
		for(int i = 0; i < 20; i++)
		{
			block.GenerateRandom(true);
			Assert.Equal(Block.ERowDefinition.Empty, block.m_Rows[1]);
		}
	}

	[Fact]
	public void ABlockWithAPinInsideOrAnExtendedSliderStaysAndRefusesToRotate()
	{
		MagicLockPuzzle puzzle = OpenPuzzle("10000CBM****UEEEUSLEULEE");
		Vector3 start = BlockAt(2).transform.position;

		// While pin 1 is pushed in, block 2 does not move on an upward drag or rotate on a double
		// tap, and the failed rotation plays the cannot-be-pushed sound.
		Type("PinButton1 OnPress True");
		Assert.True(PinAt(1).IsInside());
		Type("Block2 OnPress True;Block2 OnDrag 0,200;Block2 OnDragEnd");
		Assert.Equal(start, BlockAt(2).transform.position);
		Type("Block2 OnPress True;Block2 OnPress True");
		Assert.Equal("USLE", BlockAt(2).GetBlockAsString());
		Assert.True(puzzle.m_PinCannotBePushedSFX.isPlaying);

		Type("PinButton1 OnPress True");	//out again: the block is free
		Assert.False(PinAt(1).IsInside());
		// The slider is found by its path under the block, and a drag of 40 to the right extends
		// it.
		Type("Block2/Row0/Slider_Large(Clone) OnPress True;Block2/Row0/Slider_Large(Clone) OnDrag 40,0;Block2/Row0/Slider_Large(Clone) OnDragEnd");
		Assert.True(BlockAt(2).IsSliderExtended(0));
		Type("Block2 OnPress True;Block2 OnDrag 0,200;Block2 OnDragEnd");
		Assert.Equal(start, BlockAt(2).transform.position);
		Type("Block3 OnPress True;Block3 OnPress True");	//the neighbour of an extended slider
		Assert.Equal("ULEE", BlockAt(3).GetBlockAsString());
	}

	[Fact]
	public void ASliderSnapsBetweenItsStopsAndLocksOrUnlocksThePinItFaces()
	{
		MagicLockPuzzle puzzle = OpenPuzzle("10000CAM****UEEEUsEEUEEE");
		const string slider = "Block2/Row0/Slider_Small(Clone)";

		Type("PinButton0 OnPress True");	//locked: the slider covers the left opening
		Assert.False(PinAt(0).IsInside());
		Assert.True(puzzle.m_PinCannotBePushedSFX.isPlaying);

		// A drag of 10 falls back to the first stop and leaves the row closed. A drag of 40
		// reaches the position GetSliderPos(2) gives and opens the row.
		Type(slider + " OnPress True;" + slider + " OnDrag 10,0;" + slider + " OnDragEnd");	//short: back to stop 1
		Assert.False(BlockAt(2).CanIntake(0, true));
		Type(slider + " OnPress True;" + slider + " OnDrag 40,0;" + slider + " OnDragEnd");
		Assert.Equal(BlockAt(2).m_Channels[0].GetSliderPos(2).position, GameObject.Find(slider).transform.position);
		Assert.True(BlockAt(2).CanIntake(0, true));

		// Each press toggles the pin, so after three presses it is inside again when the slider is
		// dragged back.
		Type("PinButton0 OnPress True");
		Assert.True(PinAt(0).IsInside());
		Type("PinButton0 OnPress True");
		Assert.False(PinAt(0).IsInside());
		Type("PinButton0 OnPress True");

		Type(slider + " OnPress True;" + slider + " OnDrag -40,0;" + slider + " OnDragEnd");	//locking pulls it out
		Assert.False(BlockAt(2).CanIntake(0, true));
		Assert.False(PinAt(0).IsInside());
		// The pin ends at the position of its third child.
		Assert.Equal(PinAt(0).transform.position, PinAt(0).transform.GetChild(2).position);
	}
}
