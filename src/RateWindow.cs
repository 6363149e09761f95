/*
 * Asks the player to rate the app. Each choice stores SuppressRateAppScreen in PlayerPrefs: 1
 * after rating or refusing, 0 for remind later. Each choice also sends an analytics event, except
 * remind later. CloseWindow plays the fade-out tweens, and TweenOutDarkLayerDone runs
 * OnCloseCallback and then destroys the window.
 */
using UnityEngine;

public class RateWindow : MonoBehaviour 
{
	public delegate void OnCloseCallbackFunction();
	public OnCloseCallbackFunction OnCloseCallback = null;
	
	public TweenAlpha m_TweenOutDarkLayer;
	public TweenPosition m_TweenOutWindow;

	public UIPlaySound m_WhooshSFX = null;

	public void Start()
	{
		m_WhooshSFX.Play();
		Analytics.gua.sendEventHit("RateWindow", "Show", null, -1);
	}
	
	public void RateTheApp()
	{
		Analytics.gua.sendEventHit("RateWindow", "RateApp", null, -1);

		// Each platform gets its own store link form. On any other platform no page opens, but the
		// flag is still stored and the window still closes.
		if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("market://details?id=com.WelvaVo.UnlockIt");
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			Application.OpenURL("http://play.google.com/store/apps/details?id=com.WelvaVo.UnlockIt");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
		}

		PlayerPrefs.SetInt ("SuppressRateAppScreen", 1);
		// Closing is delayed by half a second through Invoke, not done at once.
		Invoke("CloseWindow", 0.5f);
	}
	
	public void RemindMeLater()
	{
		// A value of 0 clears any earlier suppression, so the window can appear again.
		PlayerPrefs.SetInt ("SuppressRateAppScreen", 0);
		CloseWindow();
	}
	
	public void LeaveMeAlone()
	{
		PlayerPrefs.SetInt ("SuppressRateAppScreen", 1);
		Analytics.gua.sendEventHit("RateWindow", "LeaveMeAlone", null, -1);
		CloseWindow();
	}
	
	public void CloseWindow()
	{
		//fix for change of screen dpi setting
		//need to go back into level list if in level mode
		Player.SetLevelNr(-1);
		
		m_TweenOutDarkLayer.enabled	= true;
		m_TweenOutDarkLayer.PlayForward();
		m_TweenOutWindow.enabled	= true;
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
