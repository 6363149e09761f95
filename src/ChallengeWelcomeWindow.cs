using UnityEngine;

public class ChallengeWelcomeWindow : MonoBehaviour {		
	public TweenAlpha m_TweenOutDarkLayer;			//Quick reference to this gui's dark layer tween
	public TweenPosition m_TweenOutWindow;			//Quick reference to this gui's window tween
	public UIPlaySound m_WhooshSFX;					//Whoosh sound for the entire gui

	public delegate void OnCloseCallbackFunction();		//Used to define the type the callback is. void return and no parameters
	public OnCloseCallbackFunction OnCloseCallback;		//Called as the gui is being destroyed

	public void Start()
	{
		m_WhooshSFX.Play();
	}

	public void OKButton()
	{		
		m_TweenOutDarkLayer.enabled = true;
		m_TweenOutDarkLayer.PlayForward();
		m_TweenOutWindow.enabled = true;
		m_TweenOutWindow.PlayForward();
		m_WhooshSFX.Play();
		
		// This is saved when OK is pressed, so the window counts as seen even if the close tween
		// is cut short.
		Player.SetChallengeWelcomeWindow(true);
		Player.SavePlayerProfile();
	}

	public void TweenOutDarkLayerDone()
	{
		// Without a callback, the window is still destroyed.
		if(OnCloseCallback != null)
		{
			OnCloseCallback();
		}

		NGUITools.Destroy(gameObject);
	}
}
