// Stand-in for Unity IAP (UnityEngine.Purchasing; a billing service, not rebuilt). Initialize succeeds at once; every
// purchase answers unpaid (OnPurchaseFailed, PurchasingUnavailable) and a restore restores nothing (false). Only a test
// may set StandInStore.answerPaid, which makes a purchase of a configured product call ProcessPurchase.
// Also the store namespaces `Stores` and `Yodo1.Purchase`, which src imports and uses nothing from.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable }

    public class GooglePlay { public const string Name = "GooglePlay"; }
    public class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class IDs : IEnumerable
    {
        readonly List<KeyValuePair<string, string>> storeIds = new List<KeyValuePair<string, string>>();
        public void Add(string id, string store) { storeIds.Add(new KeyValuePair<string, string>(store, id)); }
        IEnumerator IEnumerable.GetEnumerator() => storeIds.GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        /// <summary>
        /// The modules are ignored here, while Unity IAP builds its store configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The type and store IDs are dropped, and the metadata is fixed: the title is the id,
            // the price 0 and the currency code empty, where Unity IAP fills these from the store.
            products.Add(new Product { definition = new ProductDefinition { id = id }, metadata = new ProductMetadata { localizedTitle = id, isoCurrencyCode = "" } });
            return this;
        }
    }

    public class ProductDefinition { public string id; }
    public class ProductMetadata { public string localizedTitle, isoCurrencyCode; public decimal localizedPrice; }
    public class Product { public ProductDefinition definition; public ProductMetadata metadata; public string transactionID, receipt; }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public interface IStoreController { void InitiatePurchase(string productId); }
    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            // OnInitialized runs before Initialize returns, while in Unity IAP it comes later,
            // once the store has answered.
            listener.OnInitialized(store, store);
        }
    }

    // The store behind the controller and its extensions. answerPaid is false unless a test sets it.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool answerPaid;
        static int transactions;

        readonly IStoreListener listener;
        readonly List<Product> products;

        internal StandInStore(IStoreListener listener, List<Product> products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(string productId)
        {
            Product product = products.Find(p => p.definition.id == productId);
            if (product == null) { listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable); return; }
            if (!answerPaid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable); return; }
            product.transactionID = "StandInStore." + ++transactions;
            product.receipt = "";
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback) { callback(false); }
    }
}

namespace Stores { internal static class Placeholder { } }
namespace Yodo1.Purchase { internal static class Placeholder { } }
