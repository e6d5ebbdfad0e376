/*
 * Static helpers that each pack a few fields into a string-keyed dictionary and send it as one
 * named custom event through Unity Analytics. No state is kept between calls. Two helpers chain to
 * others: a completed challenge whose reward is a CharacterReward also sends a character_revealed
 * event, and an opened chest whose reward is a ChestRewardColor also sends a skin_unlocked event.
 * Character names come from CharacterPrefabs.GetCharacterName, and type fields carry the runtime
 * type name of the object passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//! A class containing static methods which send analytic events to
//! Unity Analytics.
public static class Analytics
{
    // --- Custom "Currency" Tracking ---
    public static void LogCoinsSpent(Purchasable item)
    {
        // Sends the item's name and full type name from GetType; purchaseCost is cast to long to
        // fill the cost field.
        LogCoinsSpent(item.name, item.GetType().ToString(), (long)item.purchaseCost);
    }

    public static void LogCoinsSpent(string item, string type, long cost)
    {
        // The event string and the dictionary keys are sent exactly as written, and events are
        // grouped under this name.
        string coinString = "coins_spent";
        var coinEvent = new Dictionary<string, object>()
        {
         { "name", item},
         { "type", type},
         { "cost", cost }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(coinString, coinEvent);
    }

    // --- Death ---
    public static void LogDeath(string characterName, float runtime, string portal, long score, int distance, int gold, int chests, string killerName, Save save)
    {
        // Gathers the whole run summary into one event; coins_saved reads currency from the passed
        // save, so save must not be null.
        string deathString = "death";
        var deathEvent = new Dictionary<string, object>()
        {
         { "character", characterName },
         { "run_time", runtime},
         { "portal", portal },
         { "score", score },
         { "distance", distance },
         { "gold", gold },
         { "chests", chests},
		 { "killer", killerName},
		 { "coins_saved", save.currency}
        };

        UnityEngine.Analytics.Analytics.CustomEvent(deathString, deathEvent);
    }

    // --- Interstitial Analytics ---
    public static void LogInterstitialShow(string source)
    {
        // Records only where a forced interstitial was shown from.
        string interstitialString = "forced_interstitial";
        var interstitialEvent = new Dictionary<string, object>()
        {
         { "source", source }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(interstitialString, interstitialEvent);
    }

    // --- Rewarded Video Analytics ---
    public static void LogAdWatch(string source, string result)
    {
        // Source and result are free strings chosen by the caller.
        string watchAdString = "watch_ad";
        var watchAdEvent = new Dictionary<string, object>()
        {
         { "source", source },
         { "result", result }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(watchAdString, watchAdEvent);
    }

    // --- In App Purchase Analytics ---
    //! Responsible for logging an attempt to buy a coin package through an IAP transaction
    public static void LogIAP(UnityEngine.Purchasing.Product product, string result, string reason = "")
    {
        // Only the product's definition id is sent, together with the caller's result and reason
        // text.
        string iapString = "iap";
        var iapEvent = new Dictionary<string, object>()
        {
         { "product_id", product.definition.id },
         { "result", result },
         { "reason", reason }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(iapString, iapEvent);
    }

    // --- Reset Analytics ---
    //! Responsible for logging when a character is reset
    public static void LogCharacterReset(string characterName)
    {
        string resetString = "character_reset";
        var resetEvent = new Dictionary<string, object>()
        {
         { "character", characterName }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(resetString, resetEvent);
    }

    // --- Challenge Complete Analytics ---
    //! Responsible for logging when a challenge is completed
    public static void LogChallengeComplete(Challenge challenge)
    {
        // Sends the challenge's type name, then, for character rewards only, a separate
        // character_revealed event for that character.
        string challengeString = "challenge_complete";
        var challengeEvent = new Dictionary<string, object>()
        {
         { "type", challenge.GetType().ToString() }
        };

        UnityEngine.Analytics.Analytics.CustomEvent(challengeString, challengeEvent);

        if (challenge.reward is CharacterReward)
        {
            LogCharacterRevealed(((CharacterReward)challenge.reward).character);
        }
    }

    //! Responsible for logging when a character becomes revealed by meeting a specific challenge
    public static void LogCharacterRevealed(Character character)
    {
        // Same payload shape as LogCharacterUnlocked; only the event name differs.
        string characterRevealedString = "character_revealed";
        var characterRevealedEvent = new Dictionary<string, object>
        {
            { "character", CharacterPrefabs.GetCharacterName(character) }
        };
        UnityEngine.Analytics.Analytics.CustomEvent(characterRevealedString, characterRevealedEvent);
    }

    //! Responsible for logging when a character is unlocked
    public static void LogCharacterUnlocked(Character character)
    {
        string characterUnlockedString = "character_unlocked";
        var characterUnlockedEvent = new Dictionary<string, object>
        {
            { "character", CharacterPrefabs.GetCharacterName(character) }
        };
        UnityEngine.Analytics.Analytics.CustomEvent(characterUnlockedString, characterUnlockedEvent);
    }

    //! Responsible for logging when a chest is opened and what it rewarded
    public static void LogChestOpened(Chest.Type type, ChestReward reward)
    {
        // Reward type and tier are sent as strings, so reward.data must be set for the tier
        // lookup.
        string chestOpenedString = "chest_opened";
        var chestOpenedEvent = new Dictionary<string, object>
        {
            { "type", type.ToString() },
            { "rewardType", reward.GetType().ToString() },
            { "rewardTier", reward.data.tier.ToString() },
        };
        UnityEngine.Analytics.Analytics.CustomEvent(chestOpenedString, chestOpenedEvent);

        // Custom tracking
        if (reward is ChestRewardColor)
        {
            // Color rewards also count as a skin unlock, logged with the reward's character and
            // the skin's name.
            var colorReward = ((ChestRewardColor)reward);
            LogSkinUnlocked(colorReward.character, colorReward.skin.name);
        }
    }

    public static void LogSkinUnlocked(Character character, string skin)
    {
        // Called by LogChestOpened for color rewards and also public for direct calls.
        string skinUnlockedString = "skin_unlocked";
        var skinUnlockedEvent = new Dictionary<string, object>
        {
            { "character", CharacterPrefabs.GetCharacterName(character) },
            { "skin", skin}
        };
        UnityEngine.Analytics.Analytics.CustomEvent(skinUnlockedString, skinUnlockedEvent);
    }

    public static void LogNotification(string type, string result)
    {
        // Notification type and its outcome, both as free strings.
        string notificationString = "notification";
        var notificationEvent = new Dictionary<string, object>
        {
            { "type", type },
            { "result", result }
        };
        UnityEngine.Analytics.Analytics.CustomEvent(notificationString, notificationEvent);
    }

    /// <summary>
    /// The body is empty, so calls send nothing.
    /// </summary>
    public static void SetScreen(string screen)
    {
    }
}
