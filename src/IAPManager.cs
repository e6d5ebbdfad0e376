/*
 * Wraps Unity Purchasing. On Start it registers two non-consumable ad-removal products and three
 * consumable chest packs, then initializes the store, tracking loading, available and initialized
 * for callers. A purchase starts with PurchaseIAP. The store answers with ProcessPurchase, which
 * grants chests or removes ads, writes storage, raises onPurchaseComplete and logs analytics. On
 * failure it answers with OnPurchaseFailed, which maps the reason to a notification key.
 * PurchaseIAP and GetProductMetadata do nothing useful until OnInitialized has stored both a
 * controller and extensions.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class IAPManager: Singleton<IAPManager>, IStoreListener
{
    /// <summary>
    /// Pairs a store product id with the number of legend chests it grants; an amount of 0 marks
    /// products that grant none.
    /// </summary>
    public class ShopIAP {

        public ShopIAP(string id, int amount)
        {
            this.id = id;
            this.amount = amount;
        }

        public string id {
            get; private set;
        }

        public int amount {
            get; private set;
        }
    }

    public static readonly ShopIAP CHEST_TIER_1 = new ShopIAP("chest_tier_1", 10);
    public static readonly ShopIAP CHEST_TIER_2 = new ShopIAP("chest_tier_2", 25);
    public static readonly ShopIAP CHEST_TIER_3 = new ShopIAP("chest_tier_3", 40);
    public static readonly ShopIAP REMOVE_ADS = new ShopIAP("remove_ads", 0);
    public static readonly ShopIAP REMOVE_ADS_SALE = new ShopIAP("remove_ads_sale", 0);

    public event Action onInitializeComplete;
    public event Action onInitializeFailed;
    public event Action<Product> onPurchaseComplete;

    IStoreController controller;
    IExtensionProvider extensions;

    public bool initialized {
        get; private set;
    }

    public bool loading {
        get; private set;
    }

    public bool available {
        get; private set;
    }

    public bool restorePurchasesSupported {
        get {
            // Restoring goes through the Apple extension, so it is offered only on these platforms
            // and in the editor.
            return Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.tvOS
                || Application.isEditor;
        }
    }

    public void Start()
    {
        IAPManager.instance.Initialize();
    }

    public void Initialize()
    {
        // loading stays true until the store answers through OnInitialized or OnInitializeFailed.
        loading = true;

        available = false;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(REMOVE_ADS.id, ProductType.NonConsumable);
        builder.AddProduct(REMOVE_ADS_SALE.id, ProductType.NonConsumable);

        builder.AddProduct(CHEST_TIER_1.id, ProductType.Consumable);
        builder.AddProduct(CHEST_TIER_2.id, ProductType.Consumable);
        builder.AddProduct(CHEST_TIER_3.id, ProductType.Consumable);

        Debug.Log("[IAPManager] Initialize");
        // Initialization is asynchronous; this object receives the IStoreListener callbacks.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("[IAPManager] OnInitialized");

        loading = false;
        available = true;

        this.controller = controller;
        this.extensions = extensions;

        // available becomes true on any success callback, but initialized also requires both
        // objects to be non-null.
        initialized = this.controller != null && this.extensions != null;

        if(initialized && onInitializeComplete != null) {
            onInitializeComplete();
        }
    }

    public ProductMetadata GetProductMetadata(ShopIAP product)
    {
        if (!initialized) {
            // Callers must handle null before the store is ready.
            return null;
        }

        return controller.products.WithID(product.id).metadata;
    }

    public void PurchaseIAP(ShopIAP product)
    {
        if (!initialized) {
            return;
        }

        // loading is cleared again by ProcessPurchase or OnPurchaseFailed.
        loading = true;
        controller.InitiatePurchase(product.id);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("[IAPManager] OnInitializeFailed " + error);

        loading = false;
        available = false;

        if(onInitializeFailed != null) {
            onInitializeFailed();
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // For example, "chest_tier_2" gives amount 25, which adds 25 legend chests and shows them.
        // The ad-removal ids leave amount at 0, so only RemoveAds runs. Unknown ids grant nothing
        // but still write storage and report completion.
        int amount = 0;
        var id = e.purchasedProduct.definition.id;
        if (id.Equals(CHEST_TIER_1.id)) {
            amount = CHEST_TIER_1.amount;
        } else if (id.Equals(CHEST_TIER_2.id)) {
            amount = CHEST_TIER_2.amount;
        } else if(id.Equals(CHEST_TIER_3.id)) {
            amount = CHEST_TIER_3.amount;
        } else if (id.Equals(REMOVE_ADS.id) || id.Equals(REMOVE_ADS_SALE.id)) {
            Storage.instance.save.RemoveAds();
        }

        if(amount > 0) {
            Storage.instance.save.AddLegendChests(amount);
            ChestManager.instance.StartShowingChests(true);
        }

        Storage.instance.Write();

        if(onPurchaseComplete != null) {
            onPurchaseComplete(e.purchasedProduct);
        }

        loading = false;

        Analytics.LogIAP(e.purchasedProduct, "Success", string.Empty);

        // Complete tells Unity Purchasing the purchase has been handled and needs no further
        // delivery.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("[IAPManager] OnPurchaseFailed product: " + i.definition.id + " avail: " + i.availableToPurchase + " reason: " + p.ToString());

        string error = null;
        switch(p) {
            case PurchaseFailureReason.ExistingPurchasePending:
                error = "notification_purchase_cancelled";
                break;
            case PurchaseFailureReason.PaymentDeclined:
                error = "notification_payment_declined";
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                // A duplicate transaction for ad removal is treated as owned: ads are removed and
                // no error is shown.
                if (i.definition.id.Equals(REMOVE_ADS.id) || i.definition.id.Equals(REMOVE_ADS_SALE.id)) {
                    Storage.instance.save.RemoveAds();
                }
                break;
            // A user cancellation shows no notification.
            case PurchaseFailureReason.UserCancelled:
                break;
            default:
                error = "notification_purchase_failed";
                break;
        }

        if (error != null) {
            NotificationPanel.instance.ShowError(error);
        }

        loading = false;
        Analytics.LogIAP(i, "Failure", p.ToString());
    }

    public void RestoreTransactions()
    {
        if (restorePurchasesSupported) {
            if (extensions != null) {
                var apple = extensions.GetExtension<IAppleExtensions>();
                if (apple != null) {
                    // Only failure is logged here; any restored purchases are delivered through
                    // ProcessPurchase.
                    apple.RestoreTransactions(OnTransactionsRestored);
                } else {
                    Debug.LogError("[IAPManager] appleStoreExtension was null");
                }
            } else {
                Debug.LogError("[IAPManager] Extensions was null");
            }
        }
    }

    void OnTransactionsRestored(bool success)
    {
        if (!success) {
            Debug.LogError("Unable to restore transactions");
        }
    }
}
