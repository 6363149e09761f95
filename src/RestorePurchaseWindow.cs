/*
 * Asks whether to restore purchases. OK calls PaymentSystem.RestorePurchases and closes, Cancel
 * just closes, and closing fades out and then runs OnCloseCallback before destroying the window.
 */
using UnityEngine;

public class RestorePurchaseWindow : MonoBehaviour 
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
	
	public void OkButton()
	{
		// Passes null for both arguments, so no result is handled here.
		PaymentSystem.RestorePurchases(null, null);

		Close();
	}
	
	public void CancelButton()
	{
		Close();
	}

	public void Close()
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
