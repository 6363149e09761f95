/*
 * Wraps Unity IAP for a single non-consumable product, the full game. Start stores the component
 * as the static instance and starts initialization, and OnInitialized stores the controller and
 * extensions and marks the connection. The static helpers need that connection before purchasing,
 * listing products or reading a real price. A purchase stores one pair of success and fail
 * callbacks on the instance, and whichever of ProcessPurchase, OnPurchaseFailed or
 * TriggerFailCallback fires runs its callback and clears both. Each pair therefore runs at most
 * once, and a new request replaces a pending pair.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PaymentSystem : MonoBehaviour, IStoreListener 
{
	// ---------------------------------------------------------------------------------------------
	// Public:

	public const string FULL_GAME = "full_game";

	/// <summary>
	/// Gates the Debug.Log tracing below; warnings are logged regardless.
	/// </summary>
	private static bool PrintDebugOutput = true;

	/// <summary>
	/// Set in Start; every static entry point dereferences it, so this component must have started
	/// first.
	/// </summary>
	private static PaymentSystem instance;
	private static bool isInitialized;

	/// <summary>
	/// Pending callbacks for the current request, cleared after any outcome.
	/// </summary>
	public GenericCallback m_ProductSuccesfullyPurchasedCallbacks;
	public GenericCallback m_ProductFailPurchasedCallbacks;

	// ---------------------------------------------------------------------------------------------
	// Private:

	private IStoreController controller;
	private IExtensionProvider extensions;


	// --------------------------------------------------------------------------------------
	// MONO Callbacks

	void Start() 
	{
		instance = this;
		InitInternal();
	}

	void OnDestroy()
	{
	}

	public static void Init() 
	{
		// Re-runs initialization on the existing instance.
		instance.InitInternal ();
	}

	// --------------------------------------------------------------------------------------

	void InitInternal()
	{
		if (PrintDebugOutput)
		{
			Debug.Log("#### PaymentSystem INIT called ####");
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			// This is the only product registered in the configuration.
			builder.AddProduct(FULL_GAME, ProductType.NonConsumable);
		
		// Initialization is asynchronous; the result arrives through OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
		// Only set here, so after a failed initialization IsConnected keeps returning false.
		isInitialized = true;
	}

	public static bool IsConnected()
	{
		return isInitialized;
	}
		
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("#### PaymentSystem was NOT initialized #### Error: " + error.ToString());
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) 
	{
		if(PrintDebugOutput)
			Debug.Log("Processing purchase of " + e.purchasedProduct.definition.id);
		
		// The success callback runs before the full-game unlock below.
		if (instance.m_ProductSuccesfullyPurchasedCallbacks != null)
		{
			instance.m_ProductSuccesfullyPurchasedCallbacks();
		}

		instance.m_ProductSuccesfullyPurchasedCallbacks = null;
		instance.m_ProductFailPurchasedCallbacks = null;


		// CompareTo returning 0 means the ID equals the full-game ID exactly.
		if(e.purchasedProduct.definition.id.CompareTo(FULL_GAME) == 0)
		{
			Player.OnFullGamePurchased();
		}
      
		// Complete marks the transaction as processed, so the store does not deliver it again.
		return PurchaseProcessingResult.Complete;     
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		if (instance.m_ProductFailPurchasedCallbacks != null)
		{
			instance.m_ProductFailPurchasedCallbacks();
		}

		// Both callbacks are cleared so a later event cannot run them a second time.
		instance.m_ProductSuccesfullyPurchasedCallbacks = null;
		instance.m_ProductFailPurchasedCallbacks = null;

		Debug.LogWarning("Purchase failed. Reason: " +  failureReason);
	}
	

	// --------------------------------------------------------------------------------------

	public static void PurchaseProduct(string productID, GenericCallback successCallback, GenericCallback failCallback)
	{
        instance.PurchaseProduct_Internal(productID, successCallback, failCallback);
	}

	/// <summary>
	/// controller is only assigned in OnInitialized, so this needs a completed initialization.
	/// </summary>
	private void PurchaseProduct_Internal(string productID, GenericCallback successCallback, GenericCallback failCallback)
	{	
		m_ProductSuccesfullyPurchasedCallbacks = successCallback;
		m_ProductFailPurchasedCallbacks = failCallback;

		if (PrintDebugOutput)
		{
			Debug.Log("Attempting to purchase product with ID " + productID);
		}
		
		
		controller.InitiatePurchase(productID);
	}
		

	/// <summary>
	/// Only clears the player's full-game flag; the store is not contacted.
	/// </summary>
	public static void ResetFullGame()
	{
		Player.SetFullGame(false);
	}
	
	// --------------------------------------------------------------------------------------

	public static void RestorePurchases(GenericCallback successCallback, GenericCallback failCallback)
	{
		// Runs the success callback immediately without contacting the store.
		if (successCallback != null){
			successCallback ();
		}
	}
	

	/// <summary>
	/// Stores the callbacks and arms a 4 s timeout through TriggerFailCallback. A restored purchase
	/// arrives through ProcessPurchase, which clears the callbacks, so a later timeout finds them
	/// null and runs nothing.
	/// </summary>
	public void RestorePurchases_Internal(GenericCallback successCallback, GenericCallback failCallback)
	{
		if (PrintDebugOutput)
		{
			Debug.Log("Attempting to restore purchases (works only on Apple devices)");	
		}
		
		m_ProductSuccesfullyPurchasedCallbacks = successCallback;
		m_ProductFailPurchasedCallbacks = failCallback;

		
		Invoke ("TriggerFailCallback", 4); // if stuff doesn't work like expected, this method will expire and trigger the fail callback. 

		// The restore result is only logged; the callbacks are settled by ProcessPurchase or the
		// timeout.
		extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) => 
		{
	        if (result){
				if (PrintDebugOutput) {
					Debug.Log ("Restoring purchases complete");
				}

	        } else {
				if (PrintDebugOutput) {
					Debug.Log ("Restoring purchases failed");
				}
   	     	}
	    });
	}
	

	private void TriggerFailCallback()
	{
		if (instance.m_ProductFailPurchasedCallbacks != null)
		{
			instance.m_ProductFailPurchasedCallbacks();
		}

		instance.m_ProductSuccesfullyPurchasedCallbacks = null;
		instance.m_ProductFailPurchasedCallbacks = null;

	}

	// --------------------------------------------------------------------------------------

	public static void UpdateProductInfo()
	{
		// Logs the title, description and price of each store product; needs a completed
		// initialization.
		foreach(var product in instance.controller.products.all)
		{
			Debug.Log (product.metadata.localizedTitle);
			Debug.Log (product.metadata.localizedDescription);
			Debug.Log (product.metadata.localizedPriceString);
			
		}
	}

	public static string GetFullGamePriceString()
	{
		// Before a connection exists, a fixed fallback string is returned instead of the store
		// price.
		if (instance == null || !IsConnected())
		{
			return "$0.99";
		}

		// Price string localized by the store for the full-game product.
		return instance.controller.products.WithID(FULL_GAME).metadata.localizedPriceString;
	}


	/// <summary>
	/// Parameterless callback type used for every purchase outcome.
	/// </summary>
	public delegate void GenericCallback();
}
