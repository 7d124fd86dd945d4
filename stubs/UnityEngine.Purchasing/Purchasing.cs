// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises with the products the
// builder names, none owned, and answers every purchase unpaid (OnPurchaseFailed) on a later frame.
// Only a test's own call to Store.Approve may complete one. Not Unity's code: a plain stand-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId => id;
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool hasReceipt { get; internal set; }
        /// <summary>
        /// Always true in this stub, whatever the store holds; in Unity it is true only when the
        /// store returned metadata for the product.
        /// </summary>
        public bool availableToPurchase => true;
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored here, while Unity's builder takes its store configuration
        /// from the module it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        /// <summary>
        /// The product type is dropped, unlike Unity, whose ProductDefinition keeps it, so every
        /// product here is defined alike.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.products.all.AddRange(builder.products.Select(d => new Product(d)));
            Engine.Later(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store: every purchase answers unpaid. Restoring finds nothing to restore.</summary>
    public class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public static Store Current { get; private set; }
        public ProductCollection products { get; } = new ProductCollection();
        internal Store(IStoreListener listener) { this.listener = listener; Current = this; }

        public void InitiatePurchase(Product product) =>
            Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));

        /// <summary>For a test's own call only: the store confirms a paid purchase of the product.</summary>
        public void Approve(string productId)
        {
            var product = products.WithID(productId);
            product.hasReceipt = true;
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
        public void RestoreTransactions(Action<bool> callback) => Engine.Later(() => callback(false));
    }
}
