/*
 * Wraps Unity IAP for three consumable coin packs. Initialize registers ProductNames with the
 * standard store module and starts UnityPurchasing. OnInitialized keeps the controller and
 * extension provider in static fields, so IsInitialized and Products work from any instance and
 * later instances skip setup. PurchaseProduct starts a purchase for a ready product, and
 * ProcessPurchase credits coins by product id and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;

    public static List<string> ProductNames = new List<string>
    {
        "axenslash.1000.unicoins",
        "axenslash.5000.unicoins",
        "axenslash.10000.unicoins"
    };

    /// <summary>
    /// Reads storeController directly, so it is only usable once IsInitialized is true; callers
    /// check that first.
    /// </summary>
    public static Product[] Products
    {
        get
        {
            return storeController.products.all;
        }
    }

    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var productName in ProductNames)
        {
            builder.AddProduct(productName, ProductType.Consumable);
        }

        // Setup finishes later, and the result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);

        Debug.Log("IAP Initialization: STARTED");
    }

    public static bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return storeController != null && storeExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;

        // Lets other components on this GameObject, such as a panel's Initialize method, refresh
        // once products are available; there is no error if none has the method.
        SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);

        Debug.Log("IAP Initialization: SUCCESS");

        Debug.Log("products: " + storeController.products.all.Length);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP Initialization: FAILED" + "\n" + "error:" + error);
    }

    public void PurchaseProduct(string productId)
    {
        // Does nothing at all before initialization.
        if (IsInitialized())
        {
            Product product = storeController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ...
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchase: STARTING. Product: '{0}'", product.definition.id));
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("Purchase: FAILED. Product not found.");
            }
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("Purchase: SUCCESS. Product: '{0}'", args.purchasedProduct.definition.id));

        // Each id in ProductNames maps to its coin count; any other id adds nothing but is still
        // saved and completed.
        switch (args.purchasedProduct.definition.id)
        {
            case "axenslash.1000.unicoins":
                PlayerData.Money += 1000;
                break;
            case "axenslash.5000.unicoins":
                PlayerData.Money += 5000;
                break;
            case "axenslash.10000.unicoins":
                PlayerData.Money += 10000;
                break;
            default:
                break;
        }

        PlayerData.Save();

        // Complete tells Unity IAP the purchase is fully handled, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
    {
        Debug.Log("Purchase: FAILED" + "\n" + "error:" + error);
    }
}
