/*
 * Keeps the current language on a singleton, maps it to a font and looks up translated strings. On
 * Awake the language comes from the settings panel and the CSV asset is parsed. GetString then
 * asks the parser for the current language's text and falls back to the built-in English table,
 * then to an empty string. SetLanguage is the one place the language changes, and it raises
 * onLanguageChange only on a real change so the UI can refresh. A test key cycles through the
 * languages listed in languageFonts, in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
* Manages language selection and retrieval.
*/
public class i18n : Singleton<i18n> {

    /// <summary>
    /// Raised after the language has changed, never when SetLanguage gets the language already set;
    /// handlers can read the new language and font at that point.
    /// </summary>
    public event Action onLanguageChange;

    /// <summary>
    /// Inspector pairing of a language with its font; the array of these also sets the order
    /// NextLanguage cycles through.
    /// </summary>
    [Serializable]
    public class LanguageFont
    {
        public SystemLanguage language;
        public Font font;
    }
    /// <summary>
    /// Set in the inspector but never read.
    /// </summary>
    [SerializeField] private SystemLanguage defaultLanguage;
    /// <summary>
    /// Returned by GetFontForLanguage when no entry matches the language or the matching entry has
    /// no font assigned.
    /// </summary>
    [SerializeField] private Font fallbackFont;
    /// <summary>
    /// Searched in order, and the first entry whose language matches and whose font is set wins.
    /// NextLanguage also walks this array, so only languages listed here can be reached with the
    /// test key.
    /// </summary>
    [SerializeField] private LanguageFont[] languageFonts;

    /// <summary>
    /// Pressing this key, checked in Update, switches to the next language in languageFonts.
    /// </summary>
    [Space(20)]
    [SerializeField] private KeyCode testKey;

    /// <summary>
    /// Starts at the enum's default value and is changed only through SetLanguage.
    /// </summary>
    public SystemLanguage language { get; private set; }

    /// <summary>
    /// Parsed once in Awake; its bytes hold the translations that GetString checks before the
    /// built-in defaults.
    /// </summary>
    public TextAsset csvFile; // Reference of CSV file
    private LocalizationCSVParser csvParser;

    /// <summary>
    /// The saved language is applied first and the CSV parsed second. GetString dereferences
    /// csvParser, so it can only serve strings after both steps.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        SetLanguage(SettingsPanel.GetLanguage());

        csvParser = new LocalizationCSVParser();
        csvParser.ParseData(csvFile.bytes);
    }

    /// <summary>
    /// Works on i18n.instance, not on this object. If the requested language equals the current one
    /// nothing happens, so a first call with the enum's default value keeps the language and fires
    /// no event. Otherwise the language is stored, logged with the font it resolves to, and
    /// listeners are told.
    /// </summary>
    public void SetLanguage(SystemLanguage language)
    {
        if (!i18n.instance.language.Equals(language))
        {
            i18n.instance.language = language;
            // font is read after the assignment, so the log shows the font for the new language.
            Debug.Log("Setting language: " + language + ", using font: " + font.name);

            if (onLanguageChange != null)
            {
                onLanguageChange();
            }
        }
    }

    /// <summary>
    /// Resolved from the current language on every read, so it follows SetLanguage with no caching.
    /// </summary>
    public static Font font
    {
        get
        {
            return GetFontForLanguage(i18n.instance.language);
        }
    }

    /// <summary>
    /// A linear scan over languageFonts. Example: with entries English with no font and English
    /// with font F, the first is passed over because its font is null and F is returned; with no
    /// English entry at all, fallbackFont is returned.
    /// </summary>
    public static Font GetFontForLanguage(SystemLanguage language)
    {
        LanguageFont[] fonts = i18n.instance.languageFonts;
        Font curFont = i18n.instance.fallbackFont;
        for (int i = 0; i < fonts.Length; i++)
        {
            if (fonts[i].language.Equals(language) && fonts[i].font != null)
            {
                curFont = fonts[i].font;
                break;
            }
        }
        return curFont;
    }

    /// <summary>
    /// English text used when the CSV has no entry for the key in the current language. Values with
    /// {0}, {1} and similar are String.Format templates that the caller fills, for example the
    /// reward text that inserts a character name.
    /// </summary>
    private static readonly Dictionary<string, string> DEFAULT_STRINGS =
            new Dictionary<string, string>
    {
        { "menu_settings", "Settings" },
        { "menu_shadows", "Shadows" },
        { "menu_battery_saver", "Battery Saver" },
        { "menu_music", "Music" },
        { "menu_record_video", "Record Video" },

        { "tutorial_go", "GO!" },
        { "restore_purchases", "Restore Purchases" },

        { "breakdown_title_game_over", "Game Over" },
        { "breakdown_title_high_scores", "High Scores" },
        { "breakdown_label_distance", "Distance" },
        { "breakdown_label_kill_streak", "Kill Streak" },
        { "breakdown_label_score", "Score" },
        { "breakdown_label_maximum_xp", "MAX" },

        { "shop_skill_tree_points", "Skill Points: {0}" },
        { "shop_reset", "Reset" },
        { "shop_reset_warning", "This will refund your skill points, but will not refund your coins. Are you sure?" },
        { "shop_get_chests", "Get Chests!" },
        { "shop_iap_unavailable", "In App Purchases Unavailable" },
        { "shop_advert_unavailable", "Advert Unavailable" },
        { "shop_advert_countdown", "Free Chest In\n{0:0}:{1:00}" },
        { "shop_advert_watch", "Watch" },
        { "shop_free_chest_label", "1 Free Brown Chest!" },
        { "shop_remove_ads_label", "Remove Ads" },        
        { "shop_iap_legend_chests", "{0} Legend Chests" },

        { "prompt_for_rating", "Would you like to rate \n Flipping Legend?" },

        { "error", "ERROR" },
        { "error_show_advert_failure", "Failed to show advert. Check your internet connection." },

        { "gold", "Gold" },
        { "skin", "Skin" },
        { "challenge", "Challenge" },
        { "label_character_level", "Lvl" },

        { "notification_chest_to_open", "You have a chest to open!" },
        { "notification_chests_to_open", "You have chests to open!" },
        { "notification_watch_ad_to_unlock_chest", "You found a chest!\nWatch an ad to open it?" },
        { "notification_free_chest_available", "You have a free chest available in the shop!" },
        { "notification_high_score_bonus_gold", "Nice, you got a new high score!\n{0} bonus gold!" },

        { "notification_first_level_up", "The {0} leveled up and got a skill point! Go to the shop to upgrade the {0}!" },
        { "notification_level_up", "Level up! Visit the shop to upgrade the {0}." },
        { "notification_portal_unlock", "You've reached the {0} {1} times and unlocked its portal!" },
        { "notification_cloud_save_loaded", "A better cloud save was found and loaded." },
        { "notification_error_writing_save", "Error saving game.  Make sure your device storage is not full." },
        { "notification_skin_unlock_share", "I just unlocked a new {0} skin! #FlippingLegend!" },
        { "notification_challenge_complete", "Challenge complete!\n{0}\n{1}" },
        { "notification_high_graphics_warning", "Warning: setting graphics to high requires more battery and performance" },
        { "notification_purchase_cancelled", "Purchase cancelled.  Waiting for previous purchase to complete." },
        { "notification_payment_declined", "Payment declined.  Check your device payment settings." },
        { "notification_purchase_failed", "Unable to make purchase" },

        { "os_notification_daily_challenge_title", "New Daily Challenge!" },
        { "os_notification_daily_challenge_message", "Complete the challenge to unlock a chest!" },

        { "challenge_description_smash_gravestones", "Smash {0} gravestones" },
        { "challenge_description_catch_whisps", "Catch {0} whisps" },
        { "challenge_description_kill_streak", "Kill Streak of {0}" },
        { "challenge_description_character_lvl", "Level any character to {0}" },
        { "challenge_description_distance", "Reach a distance of {0} rows" },
        { "challenge_description_score", "Score {0} or more in a single run" },

        { "challenge_reward_character_reveal", "New hero revealed: {0}!" },
        { "challenge_daily_countdown_format", "Next Daily Challenge In\n{0:00}:{1:00}:{2:00}" },
        { "challenge_time_remaining_format", "Time Remaining {0:00}:{1:00}:{2:00}" },
        { "challenge_new_daily", "New Daily Challenge!" },

        { "challenge_description_defeat_bandits", "Defeat {0} forest bandits" },
        { "challenge_description_defeat_zombies", "Defeat {0} zombies" },
        { "challenge_description_defeat_cavemen", "Defeat {0} cavepeople" },
        { "challenge_description_defeat_lizardmen", "Defeat {0} lizardmen" },
        { "challenge_description_defeat_skeletons", "Defeat {0} skeletons" },
        { "challenge_description_coin_collection", "Collect {0} gold in a single run" },
        { "challenge_description_first_daily_challenge", "Explore the Forest" },
        { "challenge_description_no_kill", "Make {0} moves without killing an enemy" },

        { "skill_description_chargebar_buff", "Ability bar fills {0} faster" },
        { "skill_description_ghost_amulet1", "Smashing gravestones no longer spawns ghosts" },
        { "skill_description_ghost_amulet2", "Ghosts spawn and lunge forward {0} spaces, attacking other enemies" },
        { "skill_description_collector_weapons", "Thrown weapons collect items they hit" },
        { "skill_description_helmet1", "Deflect projectiles to the ground" },
        { "skill_description_helmet2", "Reflect projectiles back at their source" },
        { "skill_description_lifebar_buff1", "Increase life gain from killing enemies" },
        { "skill_description_lifebar_buff2", "Further increase life gain from killing enemies" },
        { "skill_description_pickpocket_a", "{0} chance to collect a coin from enemies" },
        { "skill_description_pickpocket_b", "{0} chance to collect {1} coins from enemies" },
        { "skill_description_shield_a", "Start each run with a shield" },
        { "skill_description_shield_b", "Start each run with {0} shields" },
        { "skill_description_shield_stacks", "Carry up to {0} shields at once" },
        { "skill_description_special_retain_charge", "Retain 1 ability bar charge after using special" },
        { "skill_description_weapon_pickup_charge", "Picking up thrown weapons grants {0} ability charge" },
        { "skill_description_poison_immunity", "Immune to poison" },

        { "item_description_arcane_ball_a", "Backflip throws an arcane ball forward 1 space" },
        { "item_description_arcane_ball_b", "Backflip throws an arcane ball forward {0} spaces"},
        { "item_description_arrow_a", "Backflip shoots an arrow 1 space" },
        { "item_description_arrow_b", "Backflip shoots an arrow {0} spaces" },
        { "item_description_backflip", "Flip backward 1 space" },
        { "item_description_forwardflip", "Flip forward 1 space" },
        { "item_description_bamboo_spear_a", "Backflip throws a bamboo spear forward 1 space" },
        { "item_description_bamboo_spear_b", "Backflip throws a bamboo spear forward {0} spaces" },
        { "item_description_claw_a", "Backflip throws a claw forward 1 space" },
        { "item_description_claw_b", "Backflip throws a claw forward {0} spaces" },
        { "item_description_claw_special_a", "Forward flip throws claws 1 space left and right" },
        { "item_description_claw_special_b", "Forward flip throws claws {0} spaces left and right" },
        { "item_description_fireball_a", "Backflip throws a fireball forward 1 space" },
        { "item_description_fireball_b", "Backflip throws a fireball forward {0} spaces" },
        { "item_description_fireball_c", "Fireball explodes at the end and spawns 3 gremlins" },
        { "item_description_force_push_a", "Backflip throws a pulse wave forward 1 space" },
        { "item_description_force_push_b", "Backflip throws a pulse wave forward {0} spaces" },
        { "item_description_shurikens_a", "Backflip throws a shuriken forward 1 space" },
        { "item_description_shurikens_b", "Backflip throws shurikens forward {0} spaces" },
        { "item_description_spear_a", "Backflip throws a spear 1 space" },
        { "item_description_spear_b", "Backflip throws a spear {0} spaces" },
        { "item_description_staff_a", "Backflip throws a staff forward 1 space" },
        { "item_description_staff_b", "Backflip throws a staff forward {0} spaces" },
        { "skill_description_dash", "Dash forward {0} spaces, destroying any enemies in your path" },
        { "skill_description_gremlins", "Release a wave of gremlins that travels {0} rows" },
        { "skill_description_homing_missiles", "Fire {0} arcane homing missiles" },
        { "skill_description_quick_shot", "Become focused, firing a targetted shot immedietely and for {0} moves" },
        { "skill_description_teleport", "Teleport attack {0} nearby enemies" },
        { "skill_description_teleport_alt", "Throw {0} shurikens after the final attack" },
        { "skill_description_throw_enemies", "Become empowered for {0} seconds, causing attacks to also throw enemies" },
        { "skill_description_time_dilation", "Slow time and pause lifebar decay for {0} seconds" },
        { "skill_description_panda_cub", "Summon a panda cub to your aid for {0} seconds" },

        { "shop_quip_general1", "What's the weather like out there?" },
        { "shop_quip_general2", "What can I get you?" },
        { "shop_quip_general3", "I hope you last longer than the others did." },

        { "shop_quip_first_visit1", "Ah, a fresh face!" },
        { "shop_quip_first_visit2", "A newcomer, welcome!" },
        { "shop_quip_first_visit_end", "You'll need more experience before learning new skills." },

        { "shop_quip_quick_return1", "Back so soon?" },
        { "shop_quip_quick_return2", "Forget something?" },
        { "shop_quip_quick_return3", "Miss me?" },
        { "shop_quip_quick_return4", "Hello again." },

        { "shop_quip_purchase1", "An excellent choice!" },
        { "shop_quip_purchase2", "A favorite of mine!" },
        { "shop_quip_purchase3", "Now you're looking like a real legend!" },

        { "shop_quip_advert_watch1", "Nothing but reruns..." },
        { "shop_quip_advert_watch2", "These commercial breaks seem to last forever." },
        { "shop_quip_advert_watch3", "There's never anything good on TV." },
    };

    /// <summary>
    /// A null or empty key returns an empty string at once, with no warning. Otherwise the parser
    /// is asked for the key in the current language; if it reports failure the built-in table is
    /// used, and a key found in neither gives an empty string.
    /// </summary>
    public static string GetString(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string str;
        // When TryGetString succeeds its value is kept even if it is empty, and the check below
        // then logs the warning.
        if (!Singleton<i18n>.instance.csvParser.TryGetString(Singleton<i18n>.instance.language, key, out str))
        {
            str = DEFAULT_STRINGS.ContainsKey(key) ? DEFAULT_STRINGS[key] : string.Empty;
        }

        // Warns for every empty result, whether the key was missing everywhere or mapped to empty
        // text; the empty string is still returned.
        if (string.IsNullOrEmpty(str))
        {
            Debug.LogWarning("i18n.GetString() returning an empty string for key: " + key);
        }

        return str;
    }

    /// <summary>
    /// Polled each frame, and each press of testKey moves one step through the language list.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(testKey))
        {
            instance.NextLanguage();
        }
    }

    /// <summary>
    /// Steps to the language after the current one in languageFonts, wrapping from the last entry
    /// back to the first.
    /// </summary>
    public void NextLanguage()
    {
        // FindIndex gives -1 when the current language has no entry, so the next index becomes 0
        // and the cycle starts at the first entry.
        int curLanguageFontIndex = System.Array.FindIndex(languageFonts, lf => lf.language == language);
        // MathUtils.Mod keeps the index inside the array; for example, with three entries, index 2
        // gives Mod(3, 3) and returns to the start.
        int nextLanguageFontIndex = MathUtils.Mod(curLanguageFontIndex + 1, languageFonts.Length);

        SystemLanguage nextLanguage = languageFonts[nextLanguageFontIndex].language;
		// Goes through SetLanguage, so listeners are told; if the next entry holds the language
		// already set, such as in a one-entry list, nothing fires.
		SetLanguage(nextLanguage);
    }
}
