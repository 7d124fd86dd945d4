using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// This ID must match the product ID configured in the store.
    /// </summary>
    public static string NO_ADS_ID = "equilibre.ads.removed";

	/// <summary>
	/// Static fields outlive this object, so a second IAPManager, for example after a scene reload,
	/// sees the existing controller and skips initialization.
	/// </summary>
	private static IStoreController m_StoreController;			// The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider;	// The store-specific Purchasing subsystems.
	private static Action<bool> bb;

		/// <summary>
		/// Unity 3D method that is called on game init
		/// </summary>
		private void Start()
    {
			if (m_StoreController == null) 
			{//Init
				this.InitializePurchasing();
			}
		}

		// Initialize
		public void InitializePurchasing() 
		{
			if (IsInitialized()) {
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct(IAPManager.NO_ADS_ID, ProductType.NonConsumable);
			UnityPurchasing.Initialize(this, builder);
		}

		/// Checks whether both the store controller and the extension provider are set
		public bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}


		//**************************************************************************************************************
		/// Used to check, if the have already payed
		/// return bool -> 1 payed, 0 not payed
		public bool ReceiptExistFor(string prod_id)
		{
				//Get the product controller associated to the product_id
				Product productObj = m_StoreController.products.WithID(prod_id);
			
				//Check if the product object was found
				if (productObj != null) 
				{
					//Check if the objecti have a valid receipt.
					if (productObj.hasReceipt) 
					{
						return true;
					}
				}
			
				return false;
			}
		
			///Invoked by the button in scene.
			// Used to buy no ads production
			public void BuyNonConsumable() 
			{
				this.BuyProductID(IAPManager.NO_ADS_ID);				
			}
		

			/// The purchase method.
			void BuyProductID(string productId)
			{
				// Does nothing, without any callback, when the store is not ready or the product
				// can't be bought.
				if (IsInitialized()) 
				{			
					//Get the product controller associated to the product_id
					Product productObj = m_StoreController.products.WithID(productId);
				
					//Check if the product is valid and is available to be purchased
					if (productObj != null && productObj.availableToPurchase) 
					{
						//Start the product purchase, if it can't be purchased it falls to OnPurchaseFailed
						m_StoreController.InitiatePurchase(productObj);
					}
				}
			}
		
			///Used to restore purchases.
			public void RestorePurchases() 
			{
				if (IsInitialized() == false) 
				{//Only work if it was initialized
					return;
				}
			
				//Only work with the apple platform
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
				{
					 UnityEngine.Debug.Log("RestorePurchases started ...");
          
					// Fetch the Apple store-specific subsystem.
					var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
          
					// Begin the asynchronous process of restoring purchases.
					apple.RestoreTransactions((result) => 
					{
						 UnityEngine.Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					});
				} 
				else 
				{
					 UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
				}
			}
		
			//
			// --- IStoreListener
			//

			/// called when the store is done loading all the product info
			public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
			{
				UnityEngine.Debug.Log("OnInitialized: PASS");
				
				// Overall Purchasing system, configured with products for this application.
				m_StoreController = controller;
				// Store specific subsystem, for accessing device-specific store features.
				m_StoreExtensionProvider = extensions;

        //Once the initialized was successful this method will set the product in the game
				_GM.instance.OnStoreReady();
            }
		
			///  called when unity known fail to initialize it
			public void OnInitializeFailed(InitializationFailureReason error) 
			{
				UnityEngine.Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
			}
		
			/// Invoked by Unity after a purchase was successful, and confirmed by the store
			public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
			{
				if (String.Equals (args.purchasedProduct.definition.id, IAPManager.NO_ADS_ID, StringComparison.Ordinal)) 
				{
					_GM.instance.LogText.text += "PURCHASE PROCESSING...\n";
					_GM.instance.disableADS();
					Global.iReviveCount = 1;
				} 
				else 
				{
						UnityEngine.Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
				}
			
				// Complete tells Unity IAP the purchase is finished, so it won't be delivered
				// again on the next launch.
				return PurchaseProcessingResult.Complete;
			}

			///  Invoked by Unity when there is any purchase failure
			public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
			{
				UnityEngine.Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
			}
}
