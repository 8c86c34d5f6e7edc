// Stand-in for the billing service (UnityEngine.Purchasing): products come from the ids added, purchases are always declined.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason error);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; set; }
        public string localizedDescription { get; set; }
        public string localizedPriceString { get; set; }
    }

    public class Product
    {
        public Product(string id)
        {
            definition = new ProductDefinition(id);
            // "shop.1000.coins" -> "1000 Coins", "Get 1000 coins", "$1.00"
            var parts = id.Split('.');
            var words = parts.Length > 1 ? parts.Skip(1) : parts;
            var title = string.Join(" ", words.Select(w => w.Length > 0 ? char.ToUpper(w[0]) + w.Substring(1) : w));
            var digits = new string(id.Where(char.IsDigit).ToArray());
            // Unity IAP takes metadata from the store; here the price is the id's digits over
            // 1000. For example, "shop2.100" gives 2100, so "$2.10"; no digits, or ten or more,
            // give "$1.00".
            decimal amount = digits.Length > 0 && digits.Length < 10 ? int.Parse(digits) / 1000m : 1m;
            metadata = new ProductMetadata
            {
                localizedTitle = title,
                localizedDescription = "Get " + title.ToLowerInvariant(),
                localizedPriceString = "$" + amount.ToString("0.00", CultureInfo.InvariantCulture)
            };
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; set; } = true;
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var c = new StoreController(listener, builder.ids.Select(id => new Product(id)).ToArray());
            // Always succeeds on the next frame; unlike the store, OnInitializeFailed is never
            // called.
            EngineHost.NextFrame(() => listener.OnInitialized(c, c));
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public StoreController(IStoreListener listener, Product[] all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                // Unlike the store, every purchase fails with PaymentDeclined a frame later, so
                // ProcessPurchase is never called.
                EngineHost.NextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
