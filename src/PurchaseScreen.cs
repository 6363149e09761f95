using UnityEngine;

/// <summary>
/// The full game purchase. A bought game opens the thank-you window (Player.OnFullGamePurchased),
/// which leads to the queued screen.
/// </summary>
public class PurchaseScreen : GameScreen
{
	public UILabel m_PriceLabel;
	public UILabel m_StatusLabel;

	public override void Open()
	{
		m_PriceLabel.text = PaymentSystem.GetFullGamePriceString();
		m_StatusLabel.text = string.Empty;
	}

	public void BuyButton()
	{
		m_StatusLabel.text = string.Empty;
		PaymentSystem.PurchaseProduct(PaymentSystem.FULL_GAME, null, OnPurchaseFailed);
	}

	void OnPurchaseFailed()
	{
		m_StatusLabel.text = Localization.Get("Purchase_Failed");
	}

	public void RestoreButton()
	{
		OpenWindow("RestorePurchaseWindow");
	}
}
