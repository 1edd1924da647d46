/*
 * Describes one non-consumable product: its logical id, per-store product ids, display texts,
 * price and multiplier. The constructor loads the purchased flag from PlayerPrefs, and the
 * Purchased setter writes it back under storeitempurchased_ plus the logical id, the same key
 * MenuManager reads. AddTo registers the product with Unity IAP under the logical id and maps it
 * to its store ids.
 */
using UnityEngine;
using UnityEngine.Purchasing;



public class StoreItem  
{
	public string logical_id = "";
    public string image_id = "";

    public string title;
    public string description;

    public int multiplier;

    

    public string localized_price;

    private string ios_id;
    private string android_id;
    private string mac_id;


    public StoreItem(string id, string imageid, int _multiplier)
    {
        logical_id = id;

        // The store ids share one prefix with the logical id appended; the Mac id adds mac_ before
        // it.
        ios_id = "it.lorvario.boostxp." + id;
        mac_id = "it.lorvario.boostxp.mac_" + id;
        android_id = "it.lorvario.boostxp." + id;

        image_id = imageid;

        multiplier = _multiplier;

        localized_price = "-";


        title = Language.Get("storeitem_" + logical_id);
        description = Language.Get("storeitem_" + logical_id + "_descr");

        purchased = PlayerPrefs.GetInt("storeitempurchased_" + logical_id, 0) == 1;
    }

    private bool purchased;
    public bool Purchased
    {
        get {return purchased;}       
        set {
                purchased = value;
                // Writes without PlayerPrefs.Save; IAPManager.ProcessPurchase saves right after
                // setting it.
                PlayerPrefs.SetInt("storeitempurchased_" + logical_id, value?1:0);
            }
    }
   




    public void AddTo(ConfigurationBuilder builder)
    {
        builder.AddProduct(logical_id, ProductType.NonConsumable, new IDs {
                { android_id, GooglePlay.Name },
                { ios_id, AppleAppStore.Name },
                { mac_id, MacAppStore.Name }
        });
    }

    
}
