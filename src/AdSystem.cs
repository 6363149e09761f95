using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdSystem : MonoBehaviour {
	public static AdSystem m_instance = null;

	bool m_InterstitialLoaded;

	public delegate void InterstitialClosedCallback();
	public InterstitialClosedCallback m_InterstitialFinishedListener;

	private bool m_ShowCustomAd;	//true if the ad should show from us instead of from admob

	GameObject m_Fading = null;

	void Start()
	{
		m_instance = this;

		Init();
	}

	public void Init()
	{
		// In the full game no handlers are subscribed. Removing them again in OnDestroy does
		// nothing.
		if (Player.GetIsFullGame())
			return;

		m_Fading = null;

		GoogleMobileAd.Init();		

		GoogleMobileAd.OnInterstitialLoaded += HandleOnInterstitialLoaded;
		GoogleMobileAd.OnInterstitialClosed += HandleOnInterstitialClosed;
		GoogleMobileAd.OnInterstitialOpened += HandleOnInterstitialOpened;
	}

	void OnDestroy()
	{
		GoogleMobileAd.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
		GoogleMobileAd.OnInterstitialClosed -= HandleOnInterstitialClosed;
		GoogleMobileAd.OnInterstitialOpened -= HandleOnInterstitialOpened;
	}

	/// <summary>
	/// These functions are called when an interstitial has loaded, been opened, or been closed.
	/// </summary>

	void HandleOnInterstitialLoaded ()
	{
		m_InterstitialLoaded = true;
	}

	void HandleOnInterstitialOpened()
	{
		// An opened ad is used up, so a new LoadInterstitial is needed before another one can
		// show.
		m_InterstitialLoaded = false;
	}

	void HandleOnInterstitialClosed()
	{
		OnInterstitialClosed();
	}

	/// <summary>
	/// maxWaitTime specifies how long we want to wait for the ad to load. If the ad fails to load in time, we resume gameplay.
	/// </summary>
	/// <param name="maxWaitTime">Max time to wait for the ad to play</param>
	/// <param name="callbackFunc">The function to call when the ad has finished playing. This function is called whether or not the ad actually played</param>
	public void ShowInterstitial(float maxWaitTime, InterstitialClosedCallback callbackFunc)
	{		
		// Callbacks accumulate until the next close. All of them fire once together and are then
		// cleared, so each caller is notified exactly once.
		m_InterstitialFinishedListener += callbackFunc;

		if (Player.GetIsFullGame())	//No point showing an interstitial for the paid version
		{
			OnInterstitialClosed();
			return;
		}

		StartCoroutine("ShowInterstitialWithRetryTime", maxWaitTime);		
	}

	IEnumerator ShowInterstitialWithRetryTime(float maxWaitTime)
	{
		if (Player.GetIsFullGame())	//No point showing an interstitial for the paid version
		{
			Debug.LogError("ShowInterstitialWithRetryTime called despite being ad-free. This should never happen!");
		}
		
		float timer = maxWaitTime;
		if(m_ShowCustomAd == false)
		{
			// This waits until the ad loads or the time runs out. With maxWaitTime 3 it gives up
			// after about 3 seconds, counted with NGUI's RealTime.
			while (m_InterstitialLoaded == false && timer > 0)
			{
				timer -= RealTime.deltaTime;
				yield return null;
			}
		}
		
		ShowInterstitial();
	}

	IEnumerator Interstitial_AutoContinue()
	{
		if (Player.GetIsFullGame())	//No point showing an interstitial for the paid version
		{
			Debug.LogError("Interstitial_AutoContinue called despite being ad-free. This should never happen!");
		}
		
		yield return new WaitForSeconds(0.5f);
		OnInterstitialClosed();
	}

	void ShowInterstitial()
	{
		if (Player.GetIsFullGame())	//No point showing an interstitial for the paid version
		{
			OnInterstitialClosed();
			return;
		}

		if (m_InterstitialLoaded== true)
		{			
			GoogleMobileAd.ShowInterstitialAd();		
		}
		else
		{
			// If nothing loaded in time, the close path runs at once so the caller's callback
			// still fires.
			OnInterstitialClosed();
		}
	}

	void ShowNagScreen()
	{
		OnInterstitialClosed();
	}

	void OnInterstitialClosed()
	{		
		if (m_Fading)
		{
			NGUITools.DestroyImmediate(m_Fading);
			m_Fading = null;
		}

		if (m_InterstitialFinishedListener != null)
		{
			m_InterstitialFinishedListener();
			// The listener is cleared after the call, so a later close does not repeat old
			// callbacks.
			m_InterstitialFinishedListener = null;
		}
	}

	public void LoadInterstitial()
	{
		if (Player.GetIsFullGame())	//No point showing an interstitial for the paid version
		{
			return;
		}

		// This clears the flag before the new request, so a wait that is still running cannot show
		// the previous, already used ad.
		m_InterstitialLoaded = false;
		m_ShowCustomAd = false;
		GoogleMobileAd.LoadInterstitialAd();
	}
}
