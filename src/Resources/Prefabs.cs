using System;
using UnityEngine;

/// <summary>
/// The game's prefabs, which the Unity editor would have made, built in C# in their plainest
/// working form and registered with Resources under the paths the scripts load.
/// </summary>
public static class Prefabs
{
	public static void RegisterAll()
	{
		ScreenPrefabs.Register();
		ChallengePrefabs.Register();
		PuzzlePrefabs.Register();
	}

	/// <summary>
	/// A screen prefab and its _Landscape twin, built by the same code.
	/// </summary>
	public static void RegisterScreen(string name, Func<GameObject> build)
	{
		Resources.RegisterPrefab("UIScreens/" + name, build);
		Resources.RegisterPrefab("UIScreens/" + name + "_Landscape", build);
	}

	/// <summary>
	/// The root of a screen: its UIPanel and its GameScreen.
	/// </summary>
	public static T NewScreen<T>(string name, ScreenSystem.ScreenId backScreen) where T : GameScreen
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UIPanel>();
		T screen = go.AddComponent<T>();
		screen.m_BackScreen = backScreen;
		return screen;
	}

	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Child<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component
	{
		return Child(parent, name, x, y).AddComponent<T>();
	}

	/// <summary>
	/// A tween that stays disabled until it is played.
	/// </summary>
	public static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}
}
