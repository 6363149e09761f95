using UnityEngine;

public class QuitWindow : MonoBehaviour 
{
	public delegate void OnCloseCallbackFunction();
	public OnCloseCallbackFunction OnCloseCallback = null;

	public TweenAlpha m_TweenOutDarkLayer;
	public TweenPosition m_TweenOutWindow;

	public UIPlaySound m_WhooshSFX = null;
	
	public void Start()
	{
		m_WhooshSFX.Play();
	}

	public void OKButton()
	{
		// Application.Quit does nothing in the editor, so a warning is logged there instead.
		if (Application.platform == RuntimePlatform.WindowsEditor)
			Debug.LogWarning("Quit button has no functionality on PC Editor!");

		// Offers a quit confirmation: OK quits the application, and Cancel plays the fade-out
		// tweens and the whoosh sound. TweenOutDarkLayerDone runs OnCloseCallback before it
		// destroys the window.
		Application.Quit();
	}
	
	public void CancelButton()
	{
		m_TweenOutDarkLayer.enabled = true;
		m_TweenOutDarkLayer.PlayForward();
		m_TweenOutWindow.enabled = true;
		m_TweenOutWindow.PlayForward();
		m_WhooshSFX.Play();
	}
	
	public void TweenOutDarkLayerDone()
	{
		//call delegate before destroying ui
		if(OnCloseCallback != null)
			OnCloseCallback();

		NGUITools.Destroy(this.gameObject);
	}
}
