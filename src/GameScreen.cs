using UnityEngine;

/// <summary>
/// The script on every screen prefab. ScreenSystem sets m_ScreenId before Open, and waits until
/// Close has destroyed the screen before it opens the next one.
/// </summary>
public class GameScreen : MonoBehaviour
{
	public ScreenSystem.ScreenId m_ScreenId = ScreenSystem.ScreenId.None;
	public bool m_IsClosing = false;

	public ScreenSystem.ScreenId m_BackScreen = ScreenSystem.ScreenId.Main;	//where the back key leads

	public virtual void Open()
	{
	}

	public virtual void Close()
	{
		NGUITools.Destroy(gameObject);
	}

	public virtual void Resume()
	{
		m_IsClosing = false;
	}

	public virtual void HandleSystemKey(string key)
	{
		if(key != "back" || m_IsClosing)
			return;

		if(m_ScreenId == ScreenSystem.ScreenId.Main)
			OpenWindow("QuitWindow");
		else
			ScreenSystem.m_Instance.SwitchToScreen(m_BackScreen, null);
	}

	public virtual void BackgroundClicked()
	{
	}

	public void BackButton()
	{
		HandleSystemKey("back");
	}

	/// <summary>
	/// Opens one of the UIElements windows on top of the screens.
	/// </summary>
	protected GameObject OpenWindow(string windowName)
	{
		return NGUITools.AddChild(ScreenSystem.m_Instance.m_UIRoot, Resources.Load("UIElements/" + windowName) as GameObject);
	}
}
