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
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Every product gets the same fixed price string and is marked as available to
            // purchase.
            var products = builder.products.ConvertAll(d => new Product(d, new ProductMetadata { localizedPriceString = "$0.99" }, true));
            var store = stores[listener] = new Store(listener, new ProductCollection(products.ToArray()));
            Debug.Log("[UnityPurchasing] Initialized with " + products.Count + " products");
            // The listener is called back before Initialize returns, whereas Unity IAP finishes
            // initializing asynchronously.
            listener.OnInitialized(store, store);
        }

        public static PurchaseProcessingResult TestApprovePurchase(IStoreListener listener, string productId)
        {
            Debug.Log("[UnityPurchasing] Test purchase approved: " + productId);
            return listener.ProcessPurchase(new PurchaseEventArgs(stores[listener].products.WithID(productId)));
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

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), new ProductMetadata(), false), PurchaseFailureReason.ProductUnavailable);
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
                // Reports success at once without replaying any earlier purchases to the listener.
                if (callback != null) callback(true);
            }
        }
    }
}
