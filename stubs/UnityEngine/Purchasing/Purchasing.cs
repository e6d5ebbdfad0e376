// Stand-in for Unity IAP's public types (UnityEngine.Purchasing): products, listener and controller interfaces, result enums.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has a Subscription product type, which this stub does not define.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }

    /// <summary>
    /// Unity IAP also has a Pending result, which this stub does not define.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending,
        ProductUnavailable,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product WithID(string id)
        {
            return Array.Find(products, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        ConfigurationBuilder()
        {
            products = new List<ProductDefinition>();
        }

        public List<ProductDefinition> products { get; private set; }

        /// <summary>
        /// The modules are ignored here; in Unity IAP they supply the store implementations that
        /// the configuration is built for.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type argument is dropped, because ProductDefinition in this stub keeps only the id,
        /// whereas Unity IAP's definition also records the product type.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id));
            return this;
        }
    }
}
