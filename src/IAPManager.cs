/*
 * Wraps Unity IAP for three non-consumable speed multipliers. The constructor builds the StoreItem
 * list, registers each item with a ConfigurationBuilder and starts UnityPurchasing, which later
 * calls back OnInitialized or OnInitializeFailed. Only OnInitialized sets initialized and stores
 * the controller that BuyProductID needs. BuyProductID remembers the calling MenuManager;
 * ProcessPurchase later marks the matching StoreItem purchased, writes the ad and multiplier prefs
 * and tells that caller, or MenuManager.instance, to refresh. MenuManager.Awake creates the single
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener 
{
	
	/// <summary>
	/// Set by MenuManager.Awake and null until that runs.
	/// </summary>
	public static IAPManager instance = null;

	/// <summary>
	/// Becomes true only in OnInitialized; while it is false, BuyProductID reports BuyError instead
	/// of buying.
	/// </summary>
	public bool initialized = false;
	public bool failed = false;

    public IStoreController controller;
	private IExtensionProvider extensions;


    /// <summary>
    /// Each item is held both here, where store setup and id lookup iterate it, and in its own
    /// field below, which MenuManager reads directly.
    /// </summary>
    public List<StoreItem> AllStoreItem = new List<StoreItem>();

    public StoreItem SpeedX2;
    public StoreItem SpeedX5;
    public StoreItem SpeedX10;

    public InitializationFailureReason initializationFailureReason;

    public IAPManager()
    {
        // The multipliers are 2, 5 and 10, and each logical id doubles as the image id.
        AllStoreItem.Add(SpeedX2 = new StoreItem("x2speed", "x2speed", 2));
        AllStoreItem.Add(SpeedX5 = new StoreItem("x5speed", "x5speed", 5));
        AllStoreItem.Add(SpeedX10 = new StoreItem("x10speed", "x10speed", 10));




        Debug.Log("IAP MANAGER INIT");

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GameType.MyIAPPublicKey);       


        foreach (StoreItem item in AllStoreItem)
        {
            item.AddTo(builder);
        }


        // Returns at once and reports later through OnInitialized or OnInitializeFailed, so
        // initialized is still false right after the constructor.
        UnityPurchasing.Initialize(this, builder);


        
    }

    private StoreItem StoreItemWithId(string id)
    {
        // Ordinal match on logical_id, the same id given to builder.AddProduct; returns null when
        // no item matches.
        return AllStoreItem.Where(a => a.logical_id.Equals(id, StringComparison.Ordinal)).FirstOrDefault();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP Manager inited");

        foreach (var p in controller.products.all)
        {
            StoreItem item = StoreItemWithId(p.definition.id);

            if (item != null)
            {
                // Replaces the "-" placeholder set by the StoreItem constructor.
                item.localized_price = p.metadata.localizedPriceString;                
                Debug.LogFormat("Product {0} {1} {2} {3} {4}", p.definition.id, p.metadata.localizedPriceString, p.metadata.localizedTitle, item.title, item.description);
            }
            else
            {
                Debug.LogFormat("Product NOT FOUND! {0} {1} {2}", p.definition.id, p.metadata.localizedPriceString, p.metadata.localizedTitle);
            }
        }

        this.controller = controller;
        this.extensions = extensions;

        // Set after controller is assigned, so BuyProductID never sees initialized true with a
        // null controller.
        initialized = true;
       
    }

    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        failed = true;
        initializationFailureReason = error;
        Debug.LogErrorFormat("Error Init IAP:{0}", error.ToString());
    }

    MenuManager caller = null;

    public void BuyProductID(string productId, MenuManager _caller)
    {
        // Kept in a field because the result arrives later in ProcessPurchase, which reports back
        // to this caller.
        caller = _caller;

        try
        {
            if (initialized)
            {
                Product product = controller.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    caller.BuyError();
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                caller.BuyError();
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            caller.BuyError();
        }

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.LogFormat("ProcessPurchase {0}", e.purchasedProduct.definition.id);

        StoreItem item = StoreItemWithId(e.purchasedProduct.definition.id);

        if (item != null)
        {
            // The setter writes the storeitempurchased_ flag into PlayerPrefs, and Save flushes it
            // at once.
            item.Purchased = true;
            PlayerPrefs.Save();
            Debug.LogFormat("item {0} Purchase", item.title);

            MenuManager.NoAds = 1;
            // Replaces the multiplier rather than adding to it: after buying x5 it is 5, so each
            // later Click adds 5.
            MenuManager.Moltiplicatore = item.multiplier;

			// caller is null when no BuyProductID ran in this session, so the menu singleton is
			// refreshed instead.
			if (caller != null)
			{
				caller.CompletePurchase ();
			}else
			{
				MenuManager.instance.CompletePurchase ();
			}

            
        }

        // Complete is returned for unknown products too, telling Unity IAP the transaction is
        // finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogFormat("OnPurchaseFailed {0} {1}", product.definition.id, failureReason.ToString());
    }

    public void Restore()
    {
        // Needs extensions from OnInitialized, so call only after initialization; restored
        // products come back through ProcessPurchase.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) =>
        {
            if (result)
            {
                //RESTORE SUCCESS
            }
            else
            {
                Debug.Log("RESTORE FAILED");
            }
        });
    }

}
