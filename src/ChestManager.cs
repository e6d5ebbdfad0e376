/*
 * Runs a chest-opening sequence. It queues one chest notification at a time, and closing each one
 * queues the next, until the save has no chests left or the player presses the close button.
 * PromptToUnlockChests puts found chests behind a rewarded ad or a remove-ads purchase. Either
 * path credits brown chests, then starts the sequence with brown chests first. StartShowingChests
 * resets the two run counters, consecutiveChests and skinUnlockCharacter, and every NextChest call
 * in that chain reads and updates them.
 */
using System;
using UnityEngine;

public class ChestManager : Singleton<ChestManager> {
    [SerializeField]
    private UnlockChestNotification unlockChestsNotification;

    [SerializeField]
    private ChestNotification brownChestNotification;

    [SerializeField]
    private ChestNotification legendChestNotification;

    [SerializeField]
    private Sprite characterSceneSprite;

    [SerializeField]
    private AnimationCurve durationCurve;

    /// <summary>
    /// Counts the notifications queued in the current run. NextChest maps it through durationCurve.
    /// </summary>
    private int consecutiveChests = 0;

    [SerializeField]
    private int maxDurationCurveChests = 10;

    /// <summary>
    /// Holds -1 until a colour reward is opened in this run. After that it holds that reward's
    /// character index.
    /// </summary>
    private int skinUnlockCharacter = -1;

    public void PromptToUnlockChests(int numChests, Action onComplete) {
        UnlockChestNotification notification = Instantiate(unlockChestsNotification);
        notification.onClick += () => {
            // A failed ad shows an error and a skipped ad does nothing. In both cases no chests
            // are credited and onComplete is never called. Only a completed ad credits the chests
            // and starts the sequence.
            App.ShowAd(Save.AdPromptType.UnlockFoundChests, result => {
                switch (result) {
                    case NoodleAdManager.IncentivizedAdResult.Failed:
                        Singleton<NotificationPanel>.instance.ShowError("error_show_advert_failure");
                    break;
                    case NoodleAdManager.IncentivizedAdResult.Skipped:
                    break;
                    case NoodleAdManager.IncentivizedAdResult.Complete:
                        Storage.instance.save.AddBrownChests(numChests);
                        StartShowingChests(false, onComplete, false);
                    break;
                }
            });
        };
        notification.onRemoveAdsClick += () => {
            // Removed when the notification closes, so a later purchase does not grant the chests again.
            Action<UnityEngine.Purchasing.Product> onPurchase = (product) => {
                notification.Close();
                Storage.instance.save.AddBrownChests(numChests);
                StartShowingChests(false, onComplete, false);
            };
            Singleton<IAPManager>.instance.onPurchaseComplete += onPurchase;
            notification.onClose += () => Singleton<IAPManager>.instance.onPurchaseComplete -= onPurchase;
            Singleton<IAPManager>.instance.PurchaseIAP(IAPManager.REMOVE_ADS);
        };
        Singleton<NotificationPanel>.instance.QueueNotification(notification);
    }

    public void StartShowingChests(bool startWithLegends = true, Action onComplete = null, bool autoSpin = false) {
        // With no chests saved this returns at once, and onComplete is never invoked.
        if (!Storage.instance.save.hasChests) return;
        skinUnlockCharacter = -1;
        consecutiveChests = 0;
        NextChest(startWithLegends, autoSpin, onComplete);
    }

    private void NextChest(bool startWithLegends, bool autoSpin, Action onComplete = null) {
        Save save = Storage.instance.save;
        ChestNotification prefab = null;
        // Picks which chest type opens first. It falls back to the other type when the preferred
        // one has none left.
        if (startWithLegends) {
            if (save.legendChests > 0) {
                prefab = legendChestNotification;
            }
            else if (save.brownChests > 0) {
                prefab = brownChestNotification;
            }
        }
        else {
            if (save.brownChests > 0) {
                prefab = brownChestNotification;
            }
            else if (save.legendChests > 0) {
                prefab = legendChestNotification;
            }
        }

        // When neither type has chests the chain ends here quietly, without calling onComplete.
        if (prefab == null) return;

        ChestNotification notification = Instantiate(prefab);
        // The spin-down duration grows with the number of chests already shown. For example, with
        // maxDurationCurveChests 10 and 5 chests shown, InverseLerp gives 0.5 and the curve is
        // sampled there. From the tenth chest on, the value is clamped to 1.
        notification.spinDownDuration = durationCurve.Evaluate(Mathf.InverseLerp(0, maxDurationCurveChests, consecutiveChests));
        notification.SetTextKey("notification_chest_to_open");
        notification.autoSpin = autoSpin;
        // The count comes from the type the instantiated prefab reports, not from the branch that
        // chose it.
        notification.count = notification.type == Chest.Type.Brown ? save.brownChests : save.legendChests;
        // This is true when exactly one chest of either type remains at the moment this one is
        // queued.
        notification.finalChest = (save.brownChests + save.legendChests == 1);
		// The first chest uses the caller's autoSpin. Every chained chest passes true, so later
		// chests spin on their own and skip the open sound.
		notification.dontPlayOpenSound = autoSpin;

        notification.onChestOpen += () => {
            if (notification.currentReward is ChestRewardColor) {
                ChestRewardColor rewardColor = (ChestRewardColor)notification.currentReward;
                skinUnlockCharacter = (int) rewardColor.character;
            }
            // The character-select icon appears only on the last chest, and only if a colour
            // reward came up earlier in the run or on this chest.
            if (notification.finalChest && skinUnlockCharacter > -1) {
                notification.SetButtonRightIcon(characterSceneSprite);
            }
        };

        // The close handler is kept in a variable so the close button can unsubscribe it. Removing
        // it stops the chain.
        Action onCloseListener = null;
        onCloseListener = () => {
            // On the last chest, a colour reward earned in the run switches the current character
            // to its last skin. It then jumps to the character-select scene for the rewarded
            // character.
            if (notification.finalChest && skinUnlockCharacter > -1) {
                save.GetCurrentCharacter().SelectLastSkin();
                SendToCharacterSelect(skinUnlockCharacter);
            }

            // This recurses to queue the next chest with autoSpin forced on. The chain stops when
            // NextChest finds no chests.
            NextChest(startWithLegends, true, onComplete);
        };
        notification.onClose += onCloseListener;

        // The close button unsubscribes the chaining handler, so no further chest and no
        // character-select jump follow. It then reports completion.
        notification.onCloseClick += () => {
            notification.onClose -= onCloseListener;
            if (onComplete != null) onComplete();
        };
        
        // The counter is incremented after the duration is evaluated, so the first chest of a run
        // samples the curve at 0.
        consecutiveChests++;
        Singleton<NotificationPanel>.instance.QueueNotification(notification);
    }

    private void SendToCharacterSelect(int character) {
        // Stores the character in a static field on the scene class, then loads the
        // character-select scene.
        CharacterSelectScene.requestedCharacter = character;
        App.LoadScene(BaseScene.Scene.CharacterSelect, false);
    }
}
