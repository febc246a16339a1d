/*
 * Wraps Unity IAP for one remove-ads product. The constructor registers the product under a
 * store-specific ID, starts asynchronous initialization with itself as listener, and stores itself
 * in the static instance. After the store calls OnInitialized, the saved controller and extensions
 * serve Purchase and the Apple-only Restore. The store calls ProcessPurchase for each completed
 * purchase: for the remove-ads product it turns ads off through GameManager, and for every product
 * it logs the sale to analytics before marking it complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;


public class MyIAPManager : IStoreListener
{
    public static MyIAPManager instance;

    // Create Variables            
    private IStoreController controller;
    private IExtensionProvider extensions;

    public MyIAPManager()
    {
        // Create the builder
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add your products
        builder.AddProduct("removeAds", ProductType.Consumable, new IDs
    {
        {"com.example.app.removeads", GooglePlay.Name},
        {"com.example.app.removeads", AppleAppStore.Name},
    });

        // Init UnityIAP
        UnityPurchasing.Initialize(this, builder);
        instance = this;
        Debug.Log("START IAP");
    }

    public void Purchase(string productId)
    {
        Debug.Log("PURCHASE: " + productId);
        // Needs OnInitialized to have stored the controller first; until then controller is null.
        controller.InitiatePurchase(productId);
    }

    public void OnInitialized(
        IStoreController controller,
        IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

    }

    public void Restore()
    {
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            if (result)
            {
                Debug.Log("RESTORED");
                Debug.Log(result);
            }
            else
            {
                Debug.Log("FAILED RESTORE");
            }

        });
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP FAILED");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("PURCHASE FINISHED");
        Debug.Log(e.purchasedProduct.metadata.localizedTitle);
        Debug.Log(e.purchasedProduct.definition.id);

        if (e.purchasedProduct.definition.id == "removeAds")
        {
            GameManager.instance.DisableAds();
        }

        // Every platform other than Android, including the editor, is reported as APPLE.
        string store = Application.platform == RuntimePlatform.Android ? "GOOGLE" : "APPLE";


        AnalyticsManager.instance.LogRemoveAds(e.purchasedProduct.metadata.isoCurrencyCode, e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.transactionID, store, e.purchasedProduct.definition.id, store, e.purchasedProduct.receipt);


        // Returning Complete tells Unity IAP the purchase is finished, so no later confirmation
        // call is needed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("PURCHASE FAILED");
        Debug.Log(p);
    }
}
