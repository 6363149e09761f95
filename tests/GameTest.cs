using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, fresh prefs and fresh stand-ins; Start builds the
/// example's scene and runs it until the main menu is open.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		FB.StandInReset();
		UnityPurchasing.StandInReset();
		GoogleMobileAd.StandInReset();
		Analytics.gua.StandInClearSentHits();
		Screen.width = 720;
		Screen.height = 1280;
		UnityEngine.Random.InitState(1);
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	protected static void Start()
	{
		GameScene.Build();
		Engine.Run(2f);
	}

	/// <summary>A typed line of the example, then two seconds of frames.</summary>
	protected static void Type(string line)
	{
		GameScene.HandleLine(line);
		Engine.Run(2f);
	}

	protected static GameObject CurrentScreen
	{
		get { return ScreenSystem.m_Instance.GetCurrentScreen(); }
	}

	protected static T Find<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
