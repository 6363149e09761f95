using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The puzzle screen. Slot s is column s%2 (0 left, 1 right) and row s/2; row 0 is the top row
/// without pins. Left pin i*3+j and right pin 12+i*3+j sit beside slot row i+1, sub-row j. The
/// static calls do nothing (or return false/null) while no puzzle is open.
/// </summary>
public class MagicLockPuzzle : GameScreen
{
	public const string LETTERLOOKUP = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

	public Transform[] m_Slots = new Transform[10];
	public Pin[] m_Pins = new Pin[24];
	public PuzzleSolver m_Solver;
	public AudioSource m_PushedPinSFX;
	public AudioSource m_PinCannotBePushedSFX;
	public float m_AdMaxWaitTime = 2.0f;

	//challenge mode: one entry per title level, the last one for all higher levels
	public DifficultySettings.SDifficulty[] m_ChallengeDifficulties = new DifficultySettings.SDifficulty[0];

	private static MagicLockPuzzle s_Instance = null;

	private Block[] m_Blocks = new Block[10];
	private DifficultySettings.SDifficulty m_Difficulty;
	private int m_RowCount = 0;
	private int m_EmptySlot = 0;
	private int m_MoveCount = 0;
	private bool m_Solved = false;
	private ScreenSystem.ScreenId m_NextScreen;

	public override void Open()
	{
		s_Instance = this;

		if(IsChallenge())
		{
			m_BackScreen = ScreenSystem.ScreenId.ChallengeScreen;
			m_Difficulty = GenerateChallengePuzzle(GetChallengeDifficulty());
		}
		else
		{
			m_BackScreen = ScreenSystem.ScreenId.LevelScreen;
			m_Difficulty = GetLevel(Player.GetChapterID(), Player.GetLevelNr()).m_Difficulty;
		}

		if(AdSystem.m_instance != null)
			AdSystem.m_instance.LoadInterstitial();

		BuildPuzzle(m_Difficulty.m_LevelString);
	}

	void OnDestroy()
	{
		if(s_Instance == this)
			s_Instance = null;
	}

	static bool IsChallenge()
	{
		return Player.GetLevelNr() == -1;
	}

	Level GetLevel(string chapterID, int levelNr)
	{
		foreach(Chapter chapter in Level.LoadChapters(transform))
		{
			if(chapter.m_ChapterName == chapterID)
				return chapter.m_Levels[levelNr];
		}
		Debug.LogError("Level " + levelNr + " of chapter " + chapterID + " not found!");
		return null;
	}

	/// <summary>
	/// Makes the blocks from the string at their slots and starts the pins.
	/// </summary>
	void BuildPuzzle(string levelString)
	{
		Player.m_LevelString = levelString;
		PuzzleLog("Playing puzzle " + levelString);

		m_RowCount = int.Parse(levelString.Substring(0, 1));
		int pinCount = LETTERLOOKUP.IndexOf(levelString[5]);
		GameObject blockPrefab = Resources.Load("PuzzleElements/Block") as GameObject;

		for(int slot = 0; slot < (m_RowCount + 1) * 2; slot++)
		{
			string blockString = levelString.Substring(6 + pinCount + slot * 4, 4);
			if(blockString == "****")
			{
				m_EmptySlot = slot;
				continue;
			}

			Block.BlockDefinition definition = new Block.BlockDefinition();
			definition.ReadFromString(blockString);

			GameObject go = NGUITools.AddChild(gameObject, blockPrefab);
			go.name = "Block" + slot;
			go.transform.localPosition = m_Slots[slot].localPosition;
			m_Blocks[slot] = go.GetComponent<Block>();
			m_Blocks[slot].InitBlock(definition, slot);
		}

		for(int i = 0; i < m_Pins.Length; i++)
		{
			m_Pins[i].InitStart();
			//pins beside rows that this puzzle doesn't have are hidden
			m_Pins[i].gameObject.SetActive((i % 12) / 3 < m_RowCount);
		}

		for(int i = 0; i < pinCount; i++)
			m_Pins[LETTERLOOKUP.IndexOf(levelString[6 + i])].InitActive();

		UpdateMovementLimits();
		UpdateSliderMovementLimits();
	}

	static int GetPinSlot(int pinIndex)
	{
		return ((pinIndex % 12) / 3 + 1) * 2 + (pinIndex < 12 ? 0 : 1);
	}

	// ---------------------------------------------------------------------------------------------
	// Called by the blocks, sliders and pins

	public static Block GetNeighbourBlock(int slot)
	{
		if(s_Instance == null || slot < 0)
			return null;
		return s_Instance.m_Blocks[slot ^ 1];
	}

	public static bool HasBlockPinsInside_ext(int slot)
	{
		if(s_Instance == null)
			return false;

		for(int i = 0; i < s_Instance.m_Pins.Length; i++)
		{
			Pin pin = s_Instance.m_Pins[i];
			if(pin.IsActive() && pin.IsInside() && GetPinSlot(i) == slot)
				return true;
		}
		return false;
	}

	public static bool IsBlockLeftOrRightToEmptySpace(int slot)
	{
		if(s_Instance == null)
			return false;
		return slot != s_Instance.m_EmptySlot && slot / 2 == s_Instance.m_EmptySlot / 2;
	}

	/// <summary>
	/// A block beside the empty slot (same row, or same column one row away) may move into it
	/// unless a pin is inside it or a slider of it or its neighbour is extended. A pin is locked
	/// unless the block it faces can take it in.
	/// </summary>
	public static void UpdateMovementLimits()
	{
		if(s_Instance == null)
			return;

		Block[] blocks = s_Instance.m_Blocks;
		int empty = s_Instance.m_EmptySlot;

		for(int i = 0; i < s_Instance.m_Pins.Length; i++)
		{
			Pin pin = s_Instance.m_Pins[i];
			if(!pin.IsActive())
				continue;
			Block facing = blocks[GetPinSlot(i)];
			pin.SetLocked(facing == null || !facing.CanIntake(i % 3, i < 12));
		}

		for(int slot = 0; slot < blocks.Length; slot++)
		{
			if(blocks[slot] == null)
				continue;

			bool besideEmpty = IsBlockLeftOrRightToEmptySpace(slot) || (slot % 2 == empty % 2 && Mathf.Abs(slot / 2 - empty / 2) == 1);
			Block neighbour = GetNeighbourBlock(slot);
			bool free = besideEmpty && !HasBlockPinsInside_ext(slot) && !blocks[slot].IsAnySliderExtended() && (neighbour == null || !neighbour.IsAnySliderExtended());

			if(free)
				blocks[slot].SetMovementLimits(s_Instance.m_Slots[slot], s_Instance.m_Slots[empty]);
			else
				blocks[slot].SetMovementLimits(null, null);
		}
	}

	public static void UpdateSliderMovementLimits()
	{
		if(s_Instance == null)
			return;

		foreach(Block block in s_Instance.m_Blocks)
		{
			if(block != null)
				block.UpdateSliderMovement();
		}
	}

	public static void OnBlockMoved(int slot)
	{
		if(s_Instance == null)
			return;

		Block block = s_Instance.m_Blocks[slot];
		int empty = s_Instance.m_EmptySlot;
		s_Instance.m_Blocks[empty] = block;
		s_Instance.m_Blocks[slot] = null;
		block.SetIndex(empty);
		block.name = "Block" + empty;
		s_Instance.m_EmptySlot = slot;

		s_Instance.m_MoveCount++;
		UpdateMovementLimits();
		UpdateSliderMovementLimits();
	}

	public static void OnBlockRotated(int slot)
	{
		if(s_Instance == null)
			return;

		s_Instance.m_MoveCount++;
		UpdateMovementLimits();
		UpdateSliderMovementLimits();
	}

	public static void OnPinMoved()
	{
		if(s_Instance == null)
			return;

		UpdateMovementLimits();

		foreach(Pin pin in s_Instance.m_Pins)
		{
			if(pin.IsActive() && !pin.IsInside())
				return;
		}
		s_Instance.OnPuzzleSolved();
	}

	/// <summary>
	/// A pin in each row of a block pair: "open on the left" is Left, Both or a small slider,
	/// "open on the right" Right, Both or a small slider. A large slider may reach into the other
	/// block of the row instead.
	/// </summary>
	public static bool CheckIfPinsMatchBlockRow(bool leftPin, bool rightPin, Block.ERowDefinition rightRow, Block.ERowDefinition leftRow)
	{
		bool leftOpenLeft = IsOpen(leftRow, Block.ERowDefinition.Left);
		bool rightOpenRight = IsOpen(rightRow, Block.ERowDefinition.Right);

		if(leftPin && rightPin)
		{
			return (leftOpenLeft || (leftRow == Block.ERowDefinition.LargeSlider && rightRow == Block.ERowDefinition.Both))
				&& (rightOpenRight || (rightRow == Block.ERowDefinition.LargeSlider && leftRow == Block.ERowDefinition.Both));
		}
		if(leftPin)
			return leftOpenLeft || (leftRow == Block.ERowDefinition.LargeSlider && IsOpen(rightRow, Block.ERowDefinition.Left));
		if(rightPin)
			return rightOpenRight || (rightRow == Block.ERowDefinition.LargeSlider && IsOpen(leftRow, Block.ERowDefinition.Right));
		return true;
	}

	static bool IsOpen(Block.ERowDefinition row, Block.ERowDefinition side)
	{
		return row == side || row == Block.ERowDefinition.Both || row == Block.ERowDefinition.SmallSlider;
	}

	public static void PlayPushedPinSFX()
	{
		if(s_Instance != null)
			SoundSystem.PlaySoundEffect(s_Instance.m_PushedPinSFX);
	}

	public static void PlayPinCannotBePushedSFX()
	{
		if(s_Instance != null)
			SoundSystem.PlaySoundEffect(s_Instance.m_PinCannotBePushedSFX);
	}

	public static void PuzzleLog(string message)
	{
		Debug.Log(message);
	}

	// ---------------------------------------------------------------------------------------------
	// Solving

	/// <summary>
	/// Stars against the solver's best: 3 within it, 2 within twice it, else 1.
	/// </summary>
	void OnPuzzleSolved()
	{
		if(m_Solved)
			return;
		m_Solved = true;

		int bestMoveCount;
		m_Solver.FindBestSolutionForPuzzle(m_Difficulty.m_LevelString, out bestMoveCount);
		int stars = m_MoveCount <= bestMoveCount ? 3 : (m_MoveCount <= bestMoveCount * 2 ? 2 : 1);
		PuzzleLog("Puzzle solved in " + m_MoveCount + " moves (best " + bestMoveCount + "): " + stars + " stars");

		ScreenSystem.ScreenId nextScreen = ScreenSystem.ScreenId.LevelScreen;
		if(IsChallenge())
		{
			int rank = ChallengeScreen.GetRankForXP(Player.GetPlayerChallengeModeXP());
			Player.AddChallengeModeXP(10 * stars);
			bool rankRose = ChallengeScreen.GetRankForXP(Player.GetPlayerChallengeModeXP()) > rank;
			nextScreen = rankRose ? ScreenSystem.ScreenId.NewRankScreen : ScreenSystem.ScreenId.ChallengeScreen;
		}
		else if(stars > Player.GetLevelStars(Player.GetChapterID(), Player.GetLevelNr()))
		{
			Player.SetLevelStars(Player.GetChapterID(), Player.GetLevelNr(), stars);
		}
		Player.SavePlayerProfile();

		m_NextScreen = nextScreen;
		if(AdSystem.m_instance != null && Random.value < m_Difficulty.m_AdProbability)
			AdSystem.m_instance.ShowInterstitial(m_AdMaxWaitTime, GoToNextScreen);
		else
			GoToNextScreen();
	}

	void GoToNextScreen()
	{
		ScreenSystem.m_Instance.SwitchToScreen(m_NextScreen, null);
	}

	// ---------------------------------------------------------------------------------------------
	// Challenge mode

	DifficultySettings.SDifficulty GetChallengeDifficulty()
	{
		int titleLevel = ChallengeScreen.GetTitleIdxLevelForRank(ChallengeScreen.GetRankForXP(Player.GetPlayerChallengeModeXP()));
		return m_ChallengeDifficulties[Mathf.Min(titleLevel, m_ChallengeDifficulties.Length - 1)];
	}

	/// <summary>
	/// A solved board (empty slot 0, random blocks, pins that fit their rows), shuffled by random
	/// moves of the empty slot and flips; made again until it has a pin and the solver finds it
	/// solvable in one or more moves.
	/// </summary>
	public DifficultySettings.SDifficulty GenerateChallengePuzzle(DifficultySettings.SDifficulty settings)
	{
		DifficultySettings.SDifficulty puzzle = new DifficultySettings.SDifficulty();
		puzzle.m_Rows = settings.m_Rows;
		puzzle.m_AdProbability = settings.m_AdProbability;

		while(true)
		{
			puzzle.m_LevelString = GeneratePuzzleString(settings);

			int moveCount;
			m_Solver.FindBestSolutionForPuzzle(puzzle.m_LevelString, out moveCount);
			if(moveCount > 0 && LETTERLOOKUP.IndexOf(puzzle.m_LevelString[5]) > 0)
				return puzzle;
		}
	}

	string GeneratePuzzleString(DifficultySettings.SDifficulty settings)
	{
		int rows = settings.m_Rows;
		Block.BlockDefinition[] blocks = new Block.BlockDefinition[(rows + 1) * 2];
		for(int slot = 1; slot < blocks.Length; slot++)
		{
			blocks[slot] = new Block.BlockDefinition();
			blocks[slot].GenerateRandom(settings.m_Interlocks == 0);
		}

		//one to m_Pins pins, each kept only if its row still takes all of its pins
		List<int> pins = new List<int>();
		int pinTries = Random.Range(1, settings.m_Pins + 1);
		for(int i = 0; i < pinTries; i++)
		{
			int pin = Random.Range(0, rows * 3) + (Random.Range(0, 2) == 0 ? 0 : 12);
			if(pins.Contains(pin))
				continue;
			int row = (pin % 12) / 3;
			int subRow = pin % 3;
			bool leftPin = pin < 12 || pins.Contains(pin - 12);
			bool rightPin = pin >= 12 || pins.Contains(pin + 12);
			if(CheckIfPinsMatchBlockRow(leftPin, rightPin, blocks[(row + 1) * 2 + 1].GetRow(subRow), blocks[(row + 1) * 2].GetRow(subRow)))
				pins.Add(pin);
		}

		//random moves of the empty slot, never straight back
		int empty = 0;
		int lastStep = 0;
		for(int i = 0; i < settings.m_Steps; i++)
		{
			List<int> steps = new List<int>();
			if(empty >= 2) steps.Add(-2);
			if(empty + 2 < blocks.Length) steps.Add(2);
			if(empty % 2 == 1) steps.Add(-1);
			if(empty % 2 == 0) steps.Add(1);
			steps.Remove(-lastStep);

			lastStep = steps[Random.Range(0, steps.Count)];
			blocks[empty] = blocks[empty + lastStep];
			blocks[empty + lastStep] = null;
			empty += lastStep;
		}

		//flip blocks of rows 1 and below
		for(int i = 0; i < settings.m_Rotate; i++)
		{
			Block.BlockDefinition block = blocks[Random.Range(2, blocks.Length)];
			if(block != null)
				block.m_Rotated = !block.m_Rotated;
		}

		string puzzle = rows + "0000" + LETTERLOOKUP[pins.Count];
		foreach(int pin in pins)
			puzzle += LETTERLOOKUP[pin];
		foreach(Block.BlockDefinition block in blocks)
			puzzle += block == null ? "****" : block.GetBlockAsString();
		return puzzle;
	}
}
