// Stand-in for Unity IAP and the app store behind it. Initialize answers a frame later with a product
// for each added id; a purchase is refused unpaid. Only a test's own call may set ApprovePurchases.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }

    public class ProductDefinition { public string id, storeSpecificId; }
    public class ProductMetadata { public string localizedTitle, localizedDescription, localizedPriceString; }
    public class PurchaseEventArgs { public Product purchasedProduct; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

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
            var store = new Store { listener = listener };
            foreach (var id in builder.ids)
                store.products.all.Add(new Product
                {
                    definition = new ProductDefinition { id = id, storeSpecificId = id },
                    metadata = new ProductMetadata { localizedTitle = id, localizedDescription = "Pack " + id, localizedPriceString = "0,99 €" }
                });
            // Unlike Unity IAP, which gets titles, descriptions and prices from the app store,
            // this stub gives every product fixed text. Its answer arrives through Engine.Post on
            // the next Tick.
            Engine.Post(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store: it keeps what was bought for as long as the program runs.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>False: every purchase is refused unpaid. Tests alone set it.</summary>
        public static bool ApprovePurchases;
        static readonly HashSet<string> bought = new HashSet<string>();
        internal IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();
        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void InitiatePurchase(Product product)
        {
            // Unless ApprovePurchases is set, the failure arrives at once, inside the same call,
            // with PaymentDeclined. Unity IAP answers later, from the store.
            if (!ApprovePurchases)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            bought.Add(product.definition.id);
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (var product in products.all.FindAll(p => bought.Contains(p.definition.id)))
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            callback(true);
        }
    }
}
