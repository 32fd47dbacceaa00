// Stand-in for the in-app store (UnityEngine.Purchasing). It answers unpaid: every purchase fails,
// unless a test's own call sets StoreStandIn.PurchasesPaid. Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    /// <summary>Set only by a test's own call: nothing in the program pays.</summary>
    public static class StoreStandIn
    {
        public static bool PurchasesPaid { get; set; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        /// <summary>
        /// Prices are never fetched here: isoCurrencyCode is always USD and localizedPrice stays 0.
        /// Unity IAP fills this metadata from the store during initialization.
        /// </summary>
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata { isoCurrencyCode = "USD" }; }
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Every product reports itself available here, while in Unity IAP this depends on the
        /// store's product listing.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> all;
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();

        /// <summary>
        /// The purchasing modules are ignored here, whereas Unity IAP uses them to choose the
        /// store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)));
            EngineHost.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            int transactions;

            public Store(IStoreListener listener, IEnumerable<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                EngineHost.Post(() =>
                {
                    if (!StoreStandIn.PurchasesPaid)
                    {
                        Debug.Log("[store stand-in] purchase of " + product.definition.id + " not paid");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.transactionID = "T" + (++transactions);
                    product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "StandIn", TransactionID = product.transactionID, Payload = product.definition.id + ":" + product.transactionID });
                    // The listener's return value is ignored, so a Pending answer is never
                    // delivered again. Unity IAP repeats a pending purchase on a later start.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(IStoreExtension)this; }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Nothing was ever paid, so there is nothing to restore.
                EngineHost.Post(() => callback(true));
            }
        }
    }
}
