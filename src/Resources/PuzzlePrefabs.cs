/*
 * Builds the puzzle's prefabs in code and registers them with Resources: blocks, channels,
 * sliders, the puzzle screen and the chapter hierarchy. The puzzle screen builder lays out ten
 * slots in five rows of two and twenty-four pins beside the lower four rows, at the coordinates
 * MagicLockPuzzle's slot and pin numbering implies. It also fills the screen's challenge
 * difficulties from CHALLENGE_TABLE. BuildChapters turns each beginner level string into a Level
 * child of one unlocked chapter, which Level.LoadChapters later finds.
 */
using UnityEngine;

/// <summary>
/// The puzzle's prefabs: PuzzleElements/*, UIScreens/Screen_Puzzle and Levels/Chapters.
/// Blocks are 200 units wide; rows of a block lie 60 units apart, slider stops 60 units apart.
/// </summary>
public static class PuzzlePrefabs
{
	//the chapter "Beginner": 20 levels of growing size
	static readonly string[] BEGINNER_LEVELS =
	{
		"10000BAUBEBUsEs****UBEL",	//best: 1
		"10000BM****UsEsUEEsUSEs",	//best: 1
		"10000BCUSEsURES****UEER",	//best: 1
		"10000BOUEEsUsERUsEs****",	//best: 2
		"10000BAUSEs****RsEEUsES",	//best: 2
		"20000BRUsERULEERsEBUSER****ULEB",	//best: 2
		"20000BFUSEsUEEsRSESUsEsUsES****",	//best: 3
		"20000CFAUEELULERRsEE****ULESUSEB",	//best: 3
		"20000CEQUSEsUSsEUsSLRssLREss****",	//best: 3
		"20000COC****UsSRRELSRRSsUESEUSBR",	//best: 4
		"20000CNFULsSUsSsUESSRRRSUsSE****",	//best: 4
		"20000CREURSRUEBSUSLs****USRsUSSL",	//best: 4
		"30000DMAQUBsE****UEsBUBsRUsSsUSERUSSEUSss",	//best: 5
		"30000CUNUSBsUSSSREEsUSBsUSSSUssLREsS****",	//best: 5
		"30000DBNSUSsLUSSR****UsSLUEsSRsLERssRUsLE",	//best: 5
		"30000DMCT****USsEUsBSRESERSBSUSBsURSLUsRs",	//best: 6
		"30000ETUMFUBBRUSSE****RLSRUESsUsSSUBSBRERS",	//best: 6
		"40000ELEPNUEssUSsLRsssUSESRLBsUERSUsBSURSR****USBL",	//best: 6
		"40000DVODUssEUSsBREsSRSEEUSsL****URESUESsUBSLREss",	//best: 7
		"40000DPTHUsssUEREREsSULER****USsEURssRRSEUSSSUEBE",	//best: 7
	};

	//challenge mode, by title level; the last entry for all higher levels
	static readonly int[,] CHALLENGE_TABLE =
	{
		//rows, pins, steps, rotate, interlocks
		{ 1, 1, 3, 0, 0 },
		{ 2, 2, 4, 1, 0 },
		{ 2, 3, 6, 1, 1 },
		{ 3, 3, 7, 1, 1 },
	};

	public static void Register()
	{
		Resources.RegisterPrefab("PuzzleElements/Block", BuildBlock);
		// Left and Right are bare sprites; both slider sizes share BuildSlider and both pin
		// sliders share BuildPinSlider, so those prefabs differ only by path.
		Resources.RegisterPrefab("PuzzleElements/Left", () => SpriteObject("Left"));
		Resources.RegisterPrefab("PuzzleElements/Right", () => SpriteObject("Right"));
		Resources.RegisterPrefab("PuzzleElements/Channel", BuildChannel);
		Resources.RegisterPrefab("PuzzleElements/Slider_Small", BuildSlider);
		Resources.RegisterPrefab("PuzzleElements/Slider_Large", BuildSlider);
		Resources.RegisterPrefab("PuzzleElements/Pin_Slider_Left", BuildPinSlider);
		Resources.RegisterPrefab("PuzzleElements/Pin_Slider_Right", BuildPinSlider);
		Prefabs.RegisterScreen("Screen_Puzzle", BuildPuzzleScreen);
		Resources.RegisterPrefab("Levels/Chapters", BuildChapters);
	}

	static GameObject SpriteObject(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UISprite>();
		return go;
	}

	static GameObject BuildBlock()
	{
		GameObject go = SpriteObject("Block");
		Block block = go.AddComponent<Block>();
		block.m_DragSetup = go.AddComponent<DragableBlock>();

		// Three rows at local y 60, 0 and -60, top row first, 60 units apart.
		block.m_Rows = new GameObject[3];
		for(int i = 0; i < 3; i++)
			block.m_Rows[i] = Prefabs.Child(go, "Row" + i, 0, 60 - 60 * i);

		block.m_RotateScale = Prefabs.Tween<TweenScale>(go, 0.5f);
		block.m_RotateFW = Prefabs.Tween<TweenRotation>(go, 0.5f);
		block.m_RotateFW.to = new Vector3(0, 0, 180);
		block.m_RotateBW = Prefabs.Tween<TweenRotation>(go, 0.5f);
		// BW starts at 180 where FW ends and goes on to 360, so the two tweens together make one
		// full turn in the same direction.
		block.m_RotateBW.from = new Vector3(0, 0, 180);
		block.m_RotateBW.to = new Vector3(0, 0, 360);
		block.m_ComeInTween = Prefabs.Tween<TweenPosition>(go, 0.5f);
		block.m_ComeInTween.from = new Vector3(0, 1500, 0);
		block.m_BumpTween = Prefabs.Tween<TweenPosition>(go, 0.2f);
		block.m_NoRotateTween = Prefabs.Tween<TweenPosition>(go, 0.2f);

		block.m_BumpSFX = go.AddComponent<AudioSource>();
		block.m_BlockMove = go.AddComponent<AudioSource>();
		block.m_BlockFallIn = go.AddComponent<AudioSource>();
		return go;
	}

	static GameObject BuildChannel()
	{
		GameObject go = SpriteObject("Channel");
		Channel channel = go.AddComponent<Channel>();
		// Three slider stops at x -60, 0 and 60 along the channel.
		channel.m_SliderPos = new Transform[3];
		for(int i = 0; i < 3; i++)
			channel.m_SliderPos[i] = Prefabs.Child(go, "Stop" + i, 60 * i - 60, 0).transform;
		return go;
	}

	static GameObject BuildSlider()
	{
		GameObject go = SpriteObject("Slider");
		BlockSlider slider = go.AddComponent<BlockSlider>();
		slider.m_DragSetup = go.AddComponent<DragableBlock>();
		slider.m_SliderSFX = go.AddComponent<AudioSource>();
		return go;
	}

	static GameObject BuildPinSlider()
	{
		GameObject go = SpriteObject("PinSlider");
		go.AddComponent<DragableBlock>();
		return go;
	}

	static float SlotY(int slot)
	{
		// Slot row r = slot/2 sits at y 400 - 200r: slots 0 and 1 at 400, slots 8 and 9 at -400,
		// each row one block width apart.
		return 400 - (slot / 2) * 200;
	}

	static GameObject BuildPuzzleScreen()
	{
		MagicLockPuzzle puzzle = Prefabs.NewScreen<MagicLockPuzzle>("Screen_Puzzle", ScreenSystem.ScreenId.LevelScreen);
		GameObject go = puzzle.gameObject;
		// The solver lives on the screen object, where OnPuzzleSolved and GenerateChallengePuzzle
		// reach it through m_Solver.
		puzzle.m_Solver = go.AddComponent<PuzzleSolver>();
		puzzle.m_PushedPinSFX = go.AddComponent<AudioSource>();
		puzzle.m_PinCannotBePushedSFX = go.AddComponent<AudioSource>();

		// Even slots at x -100, odd at x 100, so slot and slot^1 form the side-by-side pair that
		// GetNeighbourBlock uses.
		for(int slot = 0; slot < puzzle.m_Slots.Length; slot++)
			puzzle.m_Slots[slot] = Prefabs.Child(go, "Slot" + slot, slot % 2 == 0 ? -100 : 100, SlotY(slot)).transform;

		//left pin i*3+j and right pin 12+i*3+j beside slot row i+1, sub-row j
		for(int i = 0; i < puzzle.m_Pins.Length; i++)
		{
			bool left = i < 12;
			float side = left ? -1 : 1;
			// Example: pin 13 is a right pin, (13%12)/3 + 1 = 1 gives slot 2 at y 200, and sub-row
			// 13%3 = 1 adds 60 - 60 = 0, so it sits at (250, 200), level with the middle row of
			// that block.
			Pin pin = Prefabs.Child<Pin>(go, "Pin" + i, 250 * side, SlotY(((i % 12) / 3 + 1) * 2) + 60 - 60 * (i % 3));
			pin.m_IsLeft = left;
			// The inside point is 100 units toward the blocks, the end piece 50 units outward.
			pin.m_InsidePos = Prefabs.Child(pin.gameObject, "Inside", -100 * side, 0).transform;
			pin.m_EndPiece = Prefabs.Child(pin.gameObject, "PinButton" + i, 50 * side, 0);
			pin.m_EndPiece.AddComponent<UISprite>();
			pin.m_EndPiece.AddComponent<UIButton>();
			pin.m_EndPiece.AddComponent<UIButtonScale>();
			puzzle.m_Pins[i] = pin;
		}

		// One difficulty per table row, in the column order of the table's header; the level
		// string stays unset because GenerateChallengePuzzle writes it.
		puzzle.m_ChallengeDifficulties = new DifficultySettings.SDifficulty[CHALLENGE_TABLE.GetLength(0)];
		for(int i = 0; i < puzzle.m_ChallengeDifficulties.Length; i++)
		{
			DifficultySettings.SDifficulty entry = new DifficultySettings.SDifficulty();
			entry.m_Rows = CHALLENGE_TABLE[i, 0];
			entry.m_Pins = CHALLENGE_TABLE[i, 1];
			entry.m_Steps = CHALLENGE_TABLE[i, 2];
			entry.m_Rotate = CHALLENGE_TABLE[i, 3];
			entry.m_Interlocks = CHALLENGE_TABLE[i, 4];
			puzzle.m_ChallengeDifficulties[i] = entry;
		}
		return go;
	}

	static GameObject BuildChapters()
	{
		GameObject go = new GameObject("Chapters");
		Chapter chapter = Prefabs.Child<Chapter>(go, "Beginner");
		chapter.m_ChapterName = "Beginner";
		chapter.m_Unlocked = true;

		for(int i = 0; i < BEGINNER_LEVELS.Length; i++)
		{
			Level level = Prefabs.Child<Level>(chapter.gameObject, "Level" + (i + 1));
			level.m_Difficulty.m_LevelString = BEGINNER_LEVELS[i];
			// Row count is the string's first digit, e.g. '2' - '0' = 2, the same character
			// BuildPuzzle parses.
			level.m_Difficulty.m_Rows = BEGINNER_LEVELS[i][0] - '0';
		}
		return go;
	}
}
