using System;
using UnityEngine;

/// <summary>
/// The main scene that Unity would load: the UI root and the game's systems.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		Prefabs.RegisterAll();

		GameObject uiRoot = new GameObject("UIRoot");
		float scale = 2f / Screen.height;
		uiRoot.transform.localScale = new Vector3(scale, scale, scale);

		new GameObject("Player").AddComponent<Player>();
		new GameObject("SoundSystem").AddComponent<SoundSystem>();
		new GameObject("AdSystem").AddComponent<AdSystem>();
		new GameObject("PaymentSystem").AddComponent<PaymentSystem>();
		new GameObject("Facebook_Mgr").AddComponent<Facebook_Mgr>();
		new GameObject("Leaderboard_Mgr").AddComponent<Leaderboard_Mgr>();

		GameObject screens = new GameObject("ScreenSystem");
		AudioSource music = screens.AddComponent<AudioSource>();
		ScreenSystem screenSystem = screens.AddComponent<ScreenSystem>();
		screenSystem.m_UIRoot = uiRoot;
		screenSystem.m_BackgroundMusic = music;
	}

	/// <summary>
	/// The solver tool's scene: a PuzzleSolver with its input and label texts.
	/// </summary>
	public static PuzzleSolver BuildSolver()
	{
		PuzzleSolver solver = new GameObject("PuzzleSolver").AddComponent<PuzzleSolver>();
		solver.m_Input = new GameObject("Input").AddComponent<UnityEngine.UI.Text>();
		solver.m_Label = new GameObject("Label").AddComponent<UnityEngine.UI.Text>();
		return solver;
	}

	/// <summary>
	/// One typed line: "OBJECT MESSAGE [ARGUMENT]" sends the message as NGUI's input would,
	/// "key NAME" presses a key for one frame. An argument "x,y" is a drag in pixels. Several
	/// commands on a line, split by ';', are one frame apart (a double tap).
	/// </summary>
	public static void HandleLine(string line)
	{
		string[] commands = line.Split(';');
		for(int i = 0; i < commands.Length; i++)
		{
			if(i > 0)
				Engine.Step();
			HandleCommand(commands[i]);
		}
	}

	static void HandleCommand(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length < 2)
			return;
		if(words[0] == "key")
		{
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			return;
		}
		GameObject target = GameObject.Find(words[0]);
		if(target == null)
		{
			Debug.LogError("No active object named " + words[0]);
			return;
		}
		object argument = null;
		if(words.Length > 2)
		{
			string[] xy = words[2].Split(',');
			argument = xy.Length == 2 ? (object)new Vector2(float.Parse(xy[0]), float.Parse(xy[1])) : words[2];
		}
		target.SendMessage(words[1], argument);
	}

	public static string CurrentScreenName()
	{
		GameObject screen = ScreenSystem.m_Instance != null ? ScreenSystem.m_Instance.GetCurrentScreen() : null;
		return screen != null ? screen.name : "(none)";
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		if(args.Length > 0 && args[0] == "solver")
		{
			PuzzleSolver solver = GameScene.BuildSolver();
			string puzzle;
			while((puzzle = Console.ReadLine()) != null)
			{
				solver.m_Input.text = puzzle.Trim();
				try
				{
					solver.SolvePuzzleUI();
					Console.WriteLine(solver.m_Label.text);
				}
				catch(Exception e)
				{
					Console.WriteLine("Exception: " + e.Message);
				}
			}
			return;
		}

		GameScene.Build();
		Engine.Run(2f);
		Console.WriteLine("Screen: " + GameScene.CurrentScreenName());

		string line;
		while(!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				GameScene.HandleLine(line);
			}
			catch(Exception e)
			{
				Console.WriteLine("Exception: " + e.Message);
			}
			Engine.Run(2f);
			Console.WriteLine("Screen: " + GameScene.CurrentScreenName());
		}
		PlayerPrefs.Save();
	}
}
