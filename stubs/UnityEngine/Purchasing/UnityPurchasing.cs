// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that sells the products added to it at the prices of its table; every purchase is declined unless a test sets PurchasesSucceed.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored here, whereas Unity IAP uses them to choose and set up
        /// the store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped, so every product is sold alike here, while Unity IAP keeps
        /// the type in the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public static class UnityPurchasing
    {
        // Stand-in only: the store's price table (product id -> price; ids not in it cost DefaultPrice), its currency, and whether purchases are paid.
        public static Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        public static decimal DefaultPrice = 0.99m;
        public static string Currency = "USD";
        public static bool PurchasesSucceed;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var definition in builder.definitions)
            {
                decimal price;
                if (!Prices.TryGetValue(definition.id, out price)) price = DefaultPrice;
                var metadata = new ProductMetadata { localizedPrice = price, isoCurrencyCode = Currency };
                store.products.all.Add(new Product { definition = definition, metadata = metadata, availableToPurchase = true });
            }
            ServiceCallbacks.Later(() =>
            {
                if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener)
            {
                this.listener = listener;
                products = new ProductCollection();
            }

            /// <summary>
            /// The result of ProcessPurchase is dropped, so returning Pending has no effect here,
            /// whereas Unity IAP keeps such a purchase pending until it is confirmed.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                bool paid = PurchasesSucceed;
                ServiceCallbacks.Later(() =>
                {
                    if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!paid) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
