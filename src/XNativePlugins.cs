using UnityEngine;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using Prototype;

/// <summary>
/// In-app purchases through the native store: each animal's bronze (more photos) and silver
/// (unlimited photos) products, and the gold upgrade (unlimited photos of every animal).
/// </summary>
public static class XNativePlugins
{
    static bool initialized = false;

    /// <summary>
    /// The products asked for; replaced by the store's answer, which carries price and currency.
    /// </summary>
    static List<BillingProduct> products = new List<BillingProduct>();

    /// <summary>
    /// Asks the store for the products of every available animal and the gold upgrade. The store's
    /// events are subscribed on the first call.
    /// </summary>
    public static void RequestBillingProducts()
    {
        if (!initialized)
        {
            Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishRequestForBillingProducts;
            Billing.DidFinishProductPurchaseEvent += OnDidFinishProductPurchase;
            initialized = true;
        }

        products = new List<BillingProduct>();
        foreach (AnimalData animal in GameData.animals.availableAnimals)
        {
            // Bronze photos can be bought again and again; silver is bought once.
            products.Add(new BillingProduct(animal.bronzeProductID, true));
            products.Add(new BillingProduct(animal.silverProductID, false));
        }
        products.Add(new BillingProduct(GameData.animals.goldProductID, false));

        Log("RequestBillingProducts(). Products: " + products.Count);

        NPBinding.Billing.RequestForBillingProducts(products.ToArray());
    }

    /// <summary>
    /// Starts the store's purchase of the product with that ID. The outcome arrives in
    /// OnDidFinishProductPurchase.
    /// </summary>
    public static void Buy(string aProductID)
    {
        Log("Buy(). Product was " + aProductID);

        NPBinding.Billing.BuyProduct(GetProduct(aProductID));
    }

    static BillingProduct GetProduct(string aProductID)
    {
        foreach (BillingProduct product in products)
        {
            if (product.ProductIdentifier == aProductID)
            {
                return product;
            }
        }

        return null;
    }

    static void OnDidFinishRequestForBillingProducts(BillingProduct[] aProducts, string anError)
    {
        if (!string.IsNullOrEmpty(anError))
        {
            Log("OnDidFinishRequestForBillingProducts(). Error was " + anError);
            return;
        }

        products = new List<BillingProduct>(aProducts);

        Log("OnDidFinishRequestForBillingProducts(). Products: " + products.Count);
    }

    /// <summary>
    /// A paid product goes to the user (bronze: more photos of its animal, silver: unlimited photos
    /// of its animal, gold: the upgrade), is logged and saved, and the open shop shows it. Anything
    /// but a purchase changes nothing and shows the "PurchaseFailed" dialog.
    /// </summary>
    static void OnDidFinishProductPurchase(BillingTransaction aTransaction)
    {
        Log("OnDidFinishProductPurchase(). Product was " + aTransaction.ProductIdentifier + ", state was " + aTransaction.TransactionState);

        if (aTransaction.TransactionState != eBillingTransactionState.PURCHASED)
        {
            Log("OnDidFinishProductPurchase(). Error was " + aTransaction.Error);
            InterfaceScript.instance.dialog.Show("PurchaseFailed");
            return;
        }

        if (aTransaction.ProductIdentifier == GameData.animals.goldProductID)
        {
            User.progress.isGolden = true;
        }

        // The user's own animals, so the purchase is saved with the user's data.
        foreach (AnimalData animal in User.progress.animals)
        {
            if (animal.bronzeProductID == aTransaction.ProductIdentifier)
            {
                animal.SetBronze();
            }
            if (animal.silverProductID == aTransaction.ProductIdentifier)
            {
                animal.SetSilver();
            }
        }

        XFacebook.LogAppEvent(XFacebook.AppEvents.Purchase, GetProduct(aTransaction.ProductIdentifier));
        User.Save();

        GameObject purchasePanel = InterfaceScript.instance.transform.Find("PurchasePanel").gameObject;
        if (purchasePanel.activeSelf)
        {
            purchasePanel.GetComponent<PurchasePanelScript>().UpdatePurchaseSet();
        }
    }

    static void Log(string aLog)
    {
        Debug.Log("[XNativePlugins] " + aLog);
    }
}
