// Stand-in for Unity IAP's UnityPurchasing and its store: initializes with the configured products; every purchase fails as declined (unpaid); only a test's TestApprovePurchase call makes one go through.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        static readonly Dictionary<IStoreListener, Store> stores = new Dictionary<IStoreListener, Store>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                Debug.LogError("[UnityPurchasing] No products to initialize");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = builder.products.ConvertAll(d => new Product(d, new ProductMetadata("$0.99", d.id, string.Empty, "USD", 0.99m), true));
            var store = new Store(listener, new ProductCollection(products.ToArray()));
            stores[listener] = store;
            Debug.Log("[UnityPurchasing] Initialized with " + products.Count + " products");
            listener.OnInitialized(store, store);
        }

        public static PurchaseProcessingResult TestApprovePurchase(IStoreListener listener, string productId)
        {
            Store store;
            Product product = stores.TryGetValue(listener, out store) ? store.products.WithID(productId) : null;
            if (product == null)
            {
                throw new InvalidOperationException("TestApprovePurchase: " + productId + " is not a product of an initialized store for this listener");
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
            Debug.Log("[UnityPurchasing] Test purchase approved: " + productId);
            var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete && product.definition.type == ProductType.Consumable)
            {
                product.receipt = null;
            }
            return result;
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                InitiatePurchase(product.definition.id);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    Debug.LogError("[UnityPurchasing] Unable to purchase unknown product " + productId);
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m), false), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Debug.Log("[UnityPurchasing] Purchase of " + productId + " declined (no payment)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("[UnityPurchasing] RestoreTransactions: nothing to restore");
                if (callback != null) callback(true);
            }
        }
    }
}
