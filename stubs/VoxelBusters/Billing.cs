// Stand-in for the VoxelBusters native plug-in's billing (a store, not rebuilt). It answers the
// product request with the products asked for, and answers every purchase unpaid (FAILED); only a
// test's own call to PayForTest makes a purchase go through.
using System;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED, REFUNDED }

    public class BillingProduct
    {
        public BillingProduct(string aProductIdentifier, bool anIsConsumable)
        {
            ProductIdentifier = aProductIdentifier;
            IsConsumable = anIsConsumable;
        }
        public string ProductIdentifier { get; private set; }
        public bool IsConsumable { get; private set; }
        public float Price { get; internal set; }
        public string CurrencyCode { get; internal set; }
    }

    public class BillingTransaction
    {
        public string ProductIdentifier { get; internal set; }
        public eBillingTransactionState TransactionState { get; internal set; }
        public string Error { get; internal set; }
    }

    public class Billing
    {
        public delegate void RequestForBillingProductsCompletion(BillingProduct[] products, string error);
        public delegate void ProductPurchaseCompletion(BillingTransaction transaction);
        public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
        public static event ProductPurchaseCompletion DidFinishProductPurchaseEvent;

        static bool paid;
        static BillingProduct[] known = new BillingProduct[0];

        /// <summary>A fresh store, as at a new start: no listeners, unpaid.</summary>
        public static void Reset()
        {
            DidFinishRequestForBillingProductsEvent = null;
            DidFinishProductPurchaseEvent = null;
            paid = false;
        }

        /// <summary>For a test's own call only: whether the store takes the next purchases as paid.</summary>
        public static void PayForTest(bool aPaid) { paid = aPaid; }

        public void RequestForBillingProducts(BillingProduct[] aProducts)
        {
            known = aProducts.Select(p => new BillingProduct(p.ProductIdentifier, p.IsConsumable) { Price = 0.99f, CurrencyCode = "USD" }).ToArray();
            DidFinishRequestForBillingProductsEvent?.Invoke(known, null);
        }

        public void BuyProduct(BillingProduct aProduct)
        {
            var t = new BillingTransaction { ProductIdentifier = aProduct?.ProductIdentifier };
            bool ok = paid && aProduct != null && known.Any(k => k.ProductIdentifier == aProduct.ProductIdentifier);
            t.TransactionState = ok ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED;
            t.Error = ok ? null : "The store declined the payment.";
            DidFinishProductPurchaseEvent?.Invoke(t);
        }
    }

    public static class NPBinding
    {
        public static Billing Billing { get; } = new Billing();
    }
}
