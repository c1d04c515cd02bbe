// Stand-in for Unity IAP (UnityEngine.Purchasing): products and the purchase button; the store answers unpaid.
using System;
using UnityEngine.UI;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string transactionID;
    }

    public class ProductDefinition
    {
        public string id;
        public PayoutDefinition payout;
    }

    public class PayoutDefinition
    {
        public double quantity;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    /// <summary>Billing: every payment is declined unless a test sets paid.</summary>
    public static class FakeStore
    {
        internal static bool paid;

        static FakeStore() => Engine.reset += () => paid = false;
    }

    /// <summary>Its Button's click asks to pay; onPurchaseComplete gets the product once paid.</summary>
    public class IAPButton : MonoBehaviour
    {
        public Product product;
        public event Action<Product> onPurchaseComplete;

        void Start() => GetComponent<Button>().onClick.AddListener(() =>
        {
            if (FakeStore.paid)
            {
                onPurchaseComplete?.Invoke(product);
            }
        });
    }
}
