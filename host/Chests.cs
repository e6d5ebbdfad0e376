using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Common
    {
        static bool chestRewards;

        // The chest manager, the chest notifications it shows (brown, legend, unlock offer) and their reward prefabs.
        static void Chests(Transform parent)
        {
            RegisterChestRewards();
            var portrait = Build.Obj("portrait renderer");
            var cam = Build.Obj("portrait camera", portrait).AddComponent<Camera>();
            var renderer = Build.Add<PortraitRenderer>(portrait, ("playerHolder", Build.Obj("player holder", portrait).transform), ("cam", cam), ("textureSize", new Index2(32, 32)));
            T Reward<T>(string name) where T : ChestReward
            {
                var go = Build.Canvas(name);
                return Build.Add<T>(go, ("text", Build.Text("text", go.transform)));
            }
            var gold = Reward<ChestRewardGold>("gold reward");
            Build.Set(gold, "image", Build.Image("icon", gold.transform));
            Build.Set(gold, "icons", new[] { Build.Sprite("coins"), Build.Sprite("coin bag"), Build.Sprite("coin pile") });
            var boost = Reward<ChestRewardBoost>("boost reward");
            Build.Set(boost, "ticketImage", Build.Image("ticket", boost.transform));
            Build.Set(boost, "countdownText", Build.Add<TextLocalizer>(Build.Text("countdown", boost.transform).gameObject, ("key", "challenge_time_remaining_format")));
            var skin = Reward<ChestRewardColor>("skin reward");
            Build.Set(skin, "image", Build.Obj("portrait", skin.gameObject).AddComponent<RawImage>());
            Build.Set(skin, "glow", Build.Image("glow", skin.transform));
            Build.Set(skin, "portraitRendererPrefab", renderer);
            ChestNotification ChestNote(string kind, Chest.Type type)
            {
                var n = Note<ChestNotification>(kind + " chest notification");
                Transform t = n.transform;
                var chest = Build.Obj("chest", t);
                Build.Button("next chest", t, n, "Close", "Next").gameObject.SetActive(false);
                var right = Build.Button("close right", t, n, "Close");
                Build.Image("Image", right.transform);
                right.gameObject.SetActive(false);
                Build.Button("share", t, n, "ShareClick", "Share").gameObject.SetActive(false);
                t.Find("ok").gameObject.SetActive(false);
                t.Find("ok/Text").GetComponent<Text>().text = "Open";
                string folder = kind + " chest rewards/";
                Build.Animation(n.gameObject, Build.Clip("chest_spin", 0.25f, (0f, "OnSpinStart")),
                    Build.Clip("chest_open", 3f, (0f, "OnFinalSpinStart"), (1f, "OnChestOpen"), (3f, "OnComplete")));
                n.gameObject.AddComponent<ChestSpinController>();
                foreach (var (field, value) in new (string, object)[] { ("_type", type), ("goldRewardPath", folder + "gold"), ("boostRewardPath", folder + "boosts"),
                    ("rewardPaths", new[] { folder + "skins" }), ("currentHolder", Build.Obj("current", t).AddComponent<RectTransform>()),
                    ("previousHolder", Build.Obj("previous", t).AddComponent<RectTransform>()), ("animator", n.gameObject.AddComponent<Animator>()),
                    ("shaker", chest.AddComponent<Shaker>()), ("highlight", Build.Image("highlight", chest.transform)), ("chestGlows", new[] { Build.Image("glow", chest.transform) }),
                    ("spinButton", t.Find("ok")), ("nextChestButton", t.Find("next chest")), ("closeButton", t.Find("close")), ("closeButtonRight", right),
                    ("shareButton", t.Find("share")), ("countText", Build.Text("count", t)), ("skinRewardPrefab", skin), ("goldRewardPrefab", gold), ("boostRewardPrefab", boost) })
                    Build.Set(n, field, value);
                return n;
            }
            var unlock = Note<UnlockChestNotification>("unlock chests notification");
            Build.Add<TextLocalizer>(unlock.text.gameObject, ("key", "notification_watch_ad_to_unlock_chest"));
            Build.Button("remove ads", unlock.transform, unlock, "RemoveAdsClick", "Remove ads");
            Build.Add<ChestManager>(Build.Obj("chest manager", parent), ("durationCurve", AnimationCurve.Linear(0, 9, 1, 3)), ("unlockChestsNotification", unlock),
                ("brownChestNotification", ChestNote("brown", Chest.Type.Brown)), ("legendChestNotification", ChestNote("legend", Chest.Type.Legend)),
                ("characterSceneSprite", Build.Sprite("character scene")));
        }

        // The reward data ChestNotification loads (Resources "<kind> chest rewards/gold|boosts|skins"), once per process as
        // assets outlive Engine.Reset. Skins: a rare "red" (brown chests) and a legend "gold" (legend chests) per character.
        static void RegisterChestRewards()
        {
            if (chestRewards) return;
            chestRewards = true;
            T R<T>(string path, ChestReward.Tier tier, float weighting) where T : ChestRewardData
            {
                var d = ScriptableObject.CreateInstance<T>();
                d.name = path.Substring(path.LastIndexOf('/') + 1);
                d.tier = tier;
                d.weighting = weighting;
                Resources.Register(path, d);
                return d;
            }
            var (common, rare, legend) = (ChestReward.Tier.Common, ChestReward.Tier.Rare, ChestReward.Tier.Legend);
            foreach (var (kind, scale, tier, skin) in new[] { ("brown", 1, rare, "red"), ("legend", 5, legend, "gold") })
            {
                string f = kind + " chest rewards/";
                var tiers = new[] { common, rare, legend };
                for (int i = 0; i < 3; i++)
                {
                    var g = R<ChestRewardGoldData>(f + "gold/" + tiers[i], tiers[i], new[] { 10, 4, 1 }[i]);
                    g.goldAmount = new[] { 50, 150, 500 }[i] * scale;
                    Build.Set(g, "_iconIndex", i);
                }
                var xp = R<ChestRewardBoostData>(f + "boosts/xp", tier == rare ? common : rare, 3);
                xp.type = Boost.Type.XP;
                xp.durationHours = scale;
                var coin = R<ChestRewardBoostData>(f + "boosts/coin", tier, 1);
                coin.type = Boost.Type.Coin;
                coin.durationHours = scale;
                coin.multiplier = 1;
                foreach (Character c in Enum.GetValues<Character>())
                {
                    string path = "skins/" + c + "/" + skin;
                    var texture = Resources.Load<Texture>(path);
                    if (texture == null) Resources.Register(path, texture = Build.Texture(skin));
                    var s = R<ChestRewardSkinData>(f + "skins/" + c + "/" + skin, tier, 2);
                    s.character = c;
                    s.skin = texture;
                }
            }
        }
    }

    // Stands in for the chest notification's animator controller: the "spin" trigger starts the spin loop (chest_spin,
    // OnSpinStart each pass) at the "spin speed" the notification slows down; at 0.2 the final spin (chest_open) opens it.
    public class ChestSpinController : MonoBehaviour
    {
        bool spinning;
        void Awake() { GetComponent<Animator>().SetFloat("spin speed", 1f); }
        void Update()
        {
            var animator = GetComponent<Animator>();
            var anim = GetComponent<Animation>();
            if (animator.GetBool("spin")) { animator.ResetTrigger("spin"); spinning = true; }
            if (!spinning || anim.isPlaying) return;
            float speed = animator.GetFloat("spin speed");
            spinning = speed > 0.201f;
            anim["chest_spin"].speed = speed;
            anim.Play(spinning ? "chest_spin" : "chest_open");
        }
    }
}
