// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products it is given and never takes a payment.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) => this.id = id;

        public string id { get; }
    }

    public class Product
    {
        internal Product(string id) => definition = new ProductDefinition(id);

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub; in Unity IAP it comes from the product data the store returns.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product WithID(string id) => list.Find(p => p.definition.id == id);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            builder.products.ForEach(id => store.products.list.Add(new Product(id)));
            Engine.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener) => this.listener = listener;

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// No store is shown here: every purchase fails on the next frame with PaymentDeclined,
            /// and ProcessPurchase is never called, whereas Unity IAP hands the purchase to the
            /// platform store.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store: no payment taken for " + product.definition.id);
                Engine.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
