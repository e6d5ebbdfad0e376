/*
 * Gold shop popup that reads the save and the IAP manager every frame. From them it shows or hides
 * the ad, free-chest, remove-ads and restore buttons, and it greys out entries. It also fills
 * product labels and prices once the IAP manager is initialized. Button handlers play a click
 * sound and start the matching purchase. Completed purchases are handled through a listener on the
 * IAP manager, added in Start and removed in OnDestroy.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GetGoldPopup : MonoBehaviour {
    [SerializeField]
    private GetGoldListItem advertItem;

    [SerializeField]
    private GameObject watchAdButton;

    [SerializeField]
    private GameObject freeChestButton;

    [SerializeField]
    private GetGoldListItem removeAdsItem;

    [SerializeField]
    private GetGoldListItem tier1Item;

    [SerializeField]
    private GetGoldListItem tier2Item;

    [SerializeField]
    private GetGoldListItem tier3Item;

    [SerializeField]
    private ShopScene shopScene;

    [SerializeField]
    private Animator iapProgressAnimator;

    [SerializeField]
    private TextLocalizer chestCountdown;

    [SerializeField]
    private Text advertUnavailable;
		
	[SerializeField]
  private GameObject restorePurchasesButton;

    void Start() {
        Singleton<IAPManager>.instance.onPurchaseComplete += OnPurchaseComplete;
    }

    void Update() {
      TimeSpan countdown = Storage.instance.save.freeChestCountdown;
      bool chestReady = Storage.instance.save.freeChestReady;
      bool adsRemoved = Storage.instance.save.adsRemoved;

			restorePurchasesButton.SetActive(Singleton<IAPManager>.instance.restorePurchasesSupported);
      // Removing ads swaps the watch-ad button for the free-chest button.
      watchAdButton.SetActive(!adsRemoved);
      freeChestButton.SetActive(adsRemoved);
      // The free entry is usable only when the chest is ready and either an ad is loaded or ads
      // are removed.
      advertItem.enabled = chestReady && (App.IsAdReady() || adsRemoved);
      removeAdsItem.gameObject.SetActive(!adsRemoved);
      chestCountdown.gameObject.SetActive(!chestReady);
      // The unavailable notice covers the one case where the chest is ready but no ad can be
      // shown.
      advertUnavailable.gameObject.SetActive(chestReady && !App.IsAdReady() && !adsRemoved);

      if (!chestReady) {
        // Passes the minute and second components of the countdown. For example, 2 minutes 30
        // seconds gives 2 and 30.
        chestCountdown.SetParameters(countdown.Minutes, countdown.Seconds);
      }

      iapProgressAnimator.SetBool("loading", Singleton<IAPManager>.instance.loading);
      iapProgressAnimator.SetBool("available", Singleton<IAPManager>.instance.available);

      // Purchase entries are enabled only when the store has finished loading and reports itself
      // available.
      bool enableIAPs = !Singleton<IAPManager>.instance.loading && Singleton<IAPManager>.instance.available;
      removeAdsItem.enabled = enableIAPs;
      tier1Item.enabled = enableIAPs;
      tier2Item.enabled = enableIAPs;
      tier3Item.enabled = enableIAPs;

      // Labels and prices are rewritten every frame while the store is initialized.
      if (Singleton<IAPManager>.instance.initialized) {
          IAPManager.ShopIAP tier1 = IAPManager.CHEST_TIER_1;
          IAPManager.ShopIAP tier2 = IAPManager.CHEST_TIER_2;
          IAPManager.ShopIAP tier3 = IAPManager.CHEST_TIER_3;
        
          removeAdsItem.SetText(
            i18n.GetString("shop_remove_ads_label"),
            Singleton<IAPManager>.instance.GetProductMetadata(IAPManager.REMOVE_ADS)
          );
          tier1Item.SetText(
            string.Format(i18n.GetString("shop_iap_legend_chests"), tier1.amount),
            Singleton<IAPManager>.instance.GetProductMetadata(tier1)
          );
          tier2Item.SetText(
            string.Format(i18n.GetString("shop_iap_legend_chests"), tier2.amount),
            Singleton<IAPManager>.instance.GetProductMetadata(tier2)
          );
          tier3Item.SetText(
            string.Format(i18n.GetString("shop_iap_legend_chests"), tier3.amount),
            Singleton<IAPManager>.instance.GetProductMetadata(tier3)
          );
      }
    }

    void OnDestroy() {
        Singleton<IAPManager>.instance.onPurchaseComplete -= OnPurchaseComplete;
    }

    private void OnPurchaseComplete(Product product) {
        // Both the normal and the sale remove-ads products play the key sound. Any other product
        // opens the skill tree.
        if (product.definition.id.Equals(IAPManager.REMOVE_ADS.id) || product.definition.id.Equals(IAPManager.REMOVE_ADS_SALE.id)) {
            Singleton<SoundEffects>.instance.PlaySound("key", transform.position, null, true);
        } else {
            shopScene.ShowSkillTree();
        }
    }

    public void RestorePurchases() {
      Singleton<SoundEffects>.instance.PlaySound("click", Camera.main.transform.position, null, true);
      Singleton<IAPManager>.instance.RestoreTransactions();
    }

    public void PurchaseRemoveAds() {
      Singleton<SoundEffects>.instance.PlaySound("click", Camera.main.transform.position, null, true);
      Singleton<IAPManager>.instance.PurchaseIAP(IAPManager.REMOVE_ADS);
    }

    public void PurchaseTier1() {
      Singleton<SoundEffects>.instance.PlaySound("click", Camera.main.transform.position, null, true);
      Singleton<IAPManager>.instance.PurchaseIAP(IAPManager.CHEST_TIER_1);
    }

    public void PurchaseTier2() {
      Singleton<SoundEffects>.instance.PlaySound("click", Camera.main.transform.position, null, true);
      Singleton<IAPManager>.instance.PurchaseIAP(IAPManager.CHEST_TIER_2);
    }

    public void PurchaseTier3() {
      Singleton<SoundEffects>.instance.PlaySound("click", Camera.main.transform.position, null, true);
      Singleton<IAPManager>.instance.PurchaseIAP(IAPManager.CHEST_TIER_3);
    }
}
