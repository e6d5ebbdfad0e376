using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;
using B = Host.Build;

namespace Host
{
    // Scene 3: the shop the character walks into (start points facing the door's way in), the
    // camera and the shopkeeper, the TV, the shop's own music, the UI canvas with its fade clips (skill tree, dialogue
    // box, get-gold popup and buttons), the overlay for the advert, and the ShopScene root last.
    public static class ShopScene
    {
        public static void Build()
        {
            var roots = new List<GameObject>();
            GameObject Root(string name) { var go = B.Obj(name); roots.Add(go); return go; }
            using (Engine.Prefabs())
            {
                var root = B.Obj("shop scene");
                var scene = root.AddComponent<global::ShopScene>();
                Common.Prefabs(scene);
                void S(string field, object value) { B.Set(scene, field, value); }
                Button Btn(string name, Transform parent, Object target, string method) { return B.Button(name, parent, target, method, name); }
                CanvasGroup Panel(string name, Transform parent) { return B.Obj(name, parent).AddComponent<CanvasGroup>(); }
                GameObject Off(Component c) { c.gameObject.SetActive(false); return c.gameObject; }

                // The UI canvas fades in as the door opens, and out as the character leaves: the door shuts once
                // he is through, and the world shows at the end. The reset fade only ends (the scene reloads then).
                var ui = Root("ui");
                ui.AddComponent<Canvas>();
                Transform u = ui.transform;
                var fades = B.Animation(ui, B.Clip("shop_fade_in", 1f, (0f, "ShowShop")), B.Clip("shop_fade_out", 1f, (0.5f, "ShutDoor"), (1f, "ShowWorld")),
                    B.Clip("shop_fade_out_reset", 1f));
                ui.AddComponent<ShopAnimationEvents>();
                S("animation", fades);
                S("shopCanvasGroup", ui.AddComponent<CanvasGroup>());

                var shopGo = Root("shop");
                GameObject Start(string name, float x) { var t = B.Obj(name, shopGo); t.transform.localPosition = new Vector3(x, 0, 0); t.transform.localRotation = Quaternion.Euler(0, 90, 0); return t; }
                var cam = Root("camera holder");
                cam.transform.position = new Vector3(0, 3, -6);
                Common.MainCamera("camera", cam.transform);
                S("cameraAnimation", B.Animation(cam, B.Clip("shop_camera_tv_zoom", 1.5f), B.Clip("shop_camera_tv_zoom_out", 1.5f)));
                S("shop", B.Add<Shop>(shopGo, ("canvasAnimation", fades), ("playerStartPositionWide", Start("start wide", 0)),
                    ("playerStartPositionSlim", Start("start slim", -0.5f)), ("scene", scene), ("cameraHolder", cam.transform)));

                var keeper = Root("shopkeeper");
                S("shopAnimator", keeper.AddComponent<Animator>());
                S("quips", keeper.AddComponent<OldWomanQuips>());
                var tv = Root("tv");
                S("shopTv", B.Add<ShopTv>(tv, ("whiteNoise", Off(B.Obj("white noise", tv).transform)), ("show", B.Obj("screen", tv).AddComponent<Animator>())));

                // The shop's own music: one part repeating, whose first loop starts the highpass sweep.
                var music = Root("shop music");
                var part = B.Add<AudioPlayer>(B.Obj("shop theme", music), ("loops", -1));
                part.audioSource.clip = B.Sound("shop theme", 8);
                S("audioPlayer", part);
                S("music", music.AddComponent<SimpleMusicStepper>());
                S("mixer", new AudioMixerGroup { audioMixer = Common.mixer, name = "shop" });

                // The dialogue box: the shopkeeper's text typed out, and the buttons to buy (with the cost) or reset (with a check).
                var box = Panel("dialogue box", u);
                Off(box);
                var buttons = B.Obj("buttons", box.transform);
                var costPanel = B.Obj("cost panel", buttons.transform);
                var confirmation = B.Add<SkillTreeConfirmation>(box.gameObject, ("canvasGroup", box), ("soundPosition", box.transform),
                    ("description", B.Add<TextAnimator>(B.Obj("description", box.transform), ("text", B.Text("text", box.transform)))),
                    ("buttonContainer", buttons), ("costPanel", costPanel), ("cost", B.Text("cost", costPanel.transform)), ("checkImage", B.Image("check", buttons.transform).gameObject));
                B.Set(confirmation, "cancelButton", Btn("cancel", buttons.transform, confirmation, "Hide"));
                B.Set(confirmation, "confirmButton", Btn("confirm", buttons.transform, confirmation, "Confirm"));
                S("dialogueBox", confirmation);

                // The skill tree: a column of nodes for the weapons, the specials and each buff list.
                var tree = Panel("skill tree", u);
                var node = B.Obj("node");
                node.AddComponent<NodeName>();
                var outline = node.AddComponent<Image>();
                node.AddComponent<Button>();
                Image I(string name) { return B.Image(name, node.transform); }
                var nodePrefab = B.Add<SkillTreeButton>(node, ("outline", outline), ("branchLine", I("branch line")), ("icon", I("icon")), ("iconGray", I("icon gray")),
                    ("text", B.Text("text", node.transform)), ("_unavailableColor", Color.gray), ("_availableColor", Color.white), ("lockedInColor", Color.green));
                Transform Column(string name) { return B.Obj(name, tree.transform).transform; }
                S("skillTree", B.Add<SkillTree>(tree.gameObject, ("confirmation", confirmation), ("buttonPrefab", nodePrefab), ("weaponColumn", Column("weapons")),
                    ("specialColumn", Column("specials")), ("buffColumns", new[] { Column("buffs 0"), Column("buffs 1") })));

                // The get-gold popup: the advert (or, with ads removed, free) chest, remove ads, three chest tiers.
                var popup = Panel("get gold popup", u);
                Transform p = popup.transform;
                var gold = B.Add<GetGoldPopup>(popup.gameObject, ("shopScene", scene), ("iapProgressAnimator", B.Obj("iap progress", p).AddComponent<Animator>()));
                GetGoldListItem Item(string name, string method)
                {
                    var item = method == null ? B.Obj(name, p) : Btn(name, p, gold, method).gameObject;
                    var cover = B.Image("cover", item.transform);
                    B.Add<CoverBlocksTaps>(item, ("cover", cover));
                    return B.Add<GetGoldListItem>(item, ("goldAmountText", B.Text("label", item.transform)), ("priceText", B.Text("price", item.transform)), ("cover", cover));
                }
                var advert = Item("advert", null);
                TextLocalizer L(string name, string key) { return B.Add<TextLocalizer>(B.Text(name, advert.transform).gameObject, ("key", key)); }
                B.Set(gold, "advertItem", advert);
                B.Set(gold, "watchAdButton", Btn("watch ad", advert.transform, scene, "ShowAd").gameObject);
                B.Set(gold, "freeChestButton", Off(Btn("free chest", advert.transform, scene, "UnlockFreeChest")));
                B.Set(gold, "chestCountdown", L("countdown", "shop_advert_countdown"));
                B.Set(gold, "advertUnavailable", L("advert unavailable", "shop_advert_unavailable").GetComponent<Text>());
                B.Set(gold, "removeAdsItem", Item("remove ads", "PurchaseRemoveAds"));
                for (int i = 1; i <= 3; i++) B.Set(gold, "tier" + i + "Item", Item("tier " + i, "PurchaseTier" + i));
                B.Set(gold, "restorePurchasesButton", Off(Btn("restore purchases", p, gold, "RestorePurchases")));
                Btn("back", p, scene, "ShowSkillTree");

                // The UI controller swaps the skill tree and the popup; the get-gold button shines while it is set to,
                // or for one pass when the shop plays its shine (a purchase it cannot afford).
                S("uiAnimator", B.Add<AnimatorShows>(ui, ("parameter", "show skill tree"), ("initial", true), ("on", new[] { tree }), ("off", new[] { popup })).GetComponent<Animator>());
                var getGold = Btn("get gold", u, scene, "ShowGetGoldPanel");
                var shine = Panel("shine", getGold.transform);
                B.Text("text", shine.transform, "shining");
                S("getGoldButton", B.Add<AnimatorShows>(getGold.gameObject, ("parameter", "shining"), ("on", new[] { shine })).GetComponent<Animator>());
                S("resetButton", Btn("reset", u, scene, "ResetCharacter").gameObject);
                Btn("exit", u, scene, "Exit");
                // The gold counter (the game's CurrencyView): it counts purchases down, and sounds and pulses a failed credit check.
                var goldText = B.Text("gold", u);
                B.Add<CurrencyView>(goldText.gameObject, ("text", goldText), ("scene", scene));
                B.Add<TransformPulser>(goldText.gameObject, ("amount", 1.3f), ("duration", 0.3f));

                S("overlay", Off(Root("overlay").AddComponent<CanvasGroup>()));
                var rating = Common.Note<Notification>("rating prompt");
                B.Add<TextLocalizer>(rating.text.gameObject, ("key", "prompt_for_rating"));
                S("ratingPromptPrefab", rating);
                S("getGoldPopup", gold);
                S("quickReturnCutoff", 60f);
                roots.Add(root);
            }
            Engine.Awaken(roots.ToArray());
        }
    }

    // Stands in for an animator controller: `on` panels show while the bool parameter is set, or while the state of
    // that name plays its one pass; `off` panels show otherwise. `initial` is the parameter's default in the controller.
    [RequireComponent(typeof(Animator))]
    public class AnimatorShows : MonoBehaviour
    {
        public string parameter;
        public bool initial;
        public CanvasGroup[] on, off;
        void Awake() { GetComponent<Animator>().SetBool(parameter, initial); Update(); }
        void Update()
        {
            var animator = GetComponent<Animator>();
            var state = animator.GetCurrentAnimatorStateInfo(0);
            bool shown = animator.GetBool(parameter) || (state.IsName(parameter) && state.normalizedTime < 1f);
            foreach (var g in on) Show(g, shown);
            foreach (var g in off) Show(g, !shown);
        }
        static void Show(CanvasGroup g, bool shown) { g.alpha = shown ? 1f : 0f; g.interactable = g.blocksRaycasts = shown; }
    }

    // Stands in for a list item's cover image catching taps: while the cover shows, the buttons under it get none.
    [RequireComponent(typeof(CanvasGroup))]
    public class CoverBlocksTaps : MonoBehaviour
    {
        public Image cover;
        void LateUpdate() { GetComponent<CanvasGroup>().interactable = !cover.enabled; }
    }

    // Stands in for tapping a skill tree node where it sits: each node is named by its place in its column.
    public class NodeName : MonoBehaviour
    {
        void Start() { name = "node " + transform.GetSiblingIndex(); }
    }
}
