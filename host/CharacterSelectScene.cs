using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // Scene 1: the board the characters stand on, the camera and UI animations, the UI
        // whose buttons and screen taps call the scene's actions, the tutorial, and the scene root with its controls.
        static void CharacterSelect()
        {
            GameObject root, board, cam, ui;
            using (Engine.Prefabs())
            {
                root = Build.Obj("character select");
                var scene = root.AddComponent<CharacterSelectScene>();
                Build.Add<CharacterSelectControls>(root, ("characterSelectScene", scene));
                Common.Prefabs(scene);
                void S(string field, object value) { Build.Set(scene, field, value); }
                board = Build.Obj("board", (Transform)null, "board");
                S("board", Build.Add<GameBoardEmpty>(board, ("width", 3), ("cellSize", 1f)));
                cam = Common.MainCamera("camera");
                S("cameraAnimation", Build.Animation(cam, Build.Clip("char_select_camera_start", 3f)));
                S("soundPosition", cam.transform);
                ui = Build.Canvas("ui");
                Transform u = ui.transform;
                Button B(string name, Transform parent, string method) { return Build.Button(name, parent, scene, method, name); }
                Animator A(string name, Transform parent, string method) { return B(name, parent, method).gameObject.AddComponent<Animator>(); }
                // The slide-in clips bring the bottom-left buttons back (hidden when coming from the splash).
                var bottom = Build.Obj("bottom left buttons", u);
                Build.Add<ClipShows>(ui, ("objects", new[] { bottom }));
                S("uiAnimation", Build.Animation(ui, Build.Clip("overlay_fade_out", 0.5f), Build.Clip("overlay_fade_in", 0.5f), Build.Clip("char_select_ui_slide_out", 0.5f),
                    Build.Clip("char_select_ui_slide_in", 0.5f, (0f, "Show")), Build.Clip("char_select_ui_locked_slide_in", 0.5f, (0f, "Show"))));
                S("characterName", Build.Text("character name", u));
                // The gold counter (the game's CurrencyView), which the unlock costs are paid from.
                var gold = Build.Text("gold", u);
                Build.Add<CurrencyView>(gold.gameObject, ("text", gold), ("scene", scene));
                S("currencyPulser", Build.Add<TransformPulser>(gold.gameObject, ("amount", 1.3f), ("duration", 0.3f)));
                Tap("left", u, scene, "Left");
                Tap("right", u, scene, "Right");
                var panel = Build.Obj("character panel", u);
                S("characterPanel", panel);
                B("go", panel.transform, "Go");
                var shop = A("shop", panel.transform, "Shop");
                S("shopButton", Build.Add<ShopButton>(shop.gameObject, ("animator", shop)));
                S("colorPaletteButton", A("color palette", panel.transform, "IncrementColorPalette"));
                Build.Add<SkinLabel>(Build.Text("skin", panel.transform).gameObject, ("scene", scene));
                S("bottomLeftButtons", bottom);
                S("chestsButton", A("chests", Build.Obj("chests holder", bottom).transform, "OpenChests"));
                S("boostButton", A("boosts", Build.Obj("boosts holder", bottom).transform, "ShowBoosts"));
                S("dailyChallengeButton", Common.ChallengeButton(bottom.transform));
                var unlock = Build.Obj("unlock panel", u);
                unlock.SetActive(false);
                S("unlockPanel", Build.Add<CharacterUnlockPanel>(unlock, ("costText", Build.Text("cost", unlock.transform)),
                    ("revealAnimation", Build.Animation(unlock, Build.Clip("unlock_panel_confirm_open", 0.3f), Build.Clip("unlock_panel_confirm_close", 0.3f)))));
                B("start unlock", unlock.transform, "StartUnlock");
                B("unlock", unlock.transform, "Unlock");
                B("cancel unlock", unlock.transform, "CancelUnlock");
                // The tutorial slides in (then its screen taps show), and on the first tap slides out, which reveals
                // the selected character's unlock panel.
                var tutorial = Build.Obj("tutorial", u);
                tutorial.SetActive(false);
                var animator = tutorial.AddComponent<Animator>();
                Build.Animation(tutorial, Build.Clip("tutorial_slide_in", 1f, (1f, "OnSlideInComplete")), Build.Clip("tutorial_slide_out", 1f, (0f, "OnSlideOutStart"), (1f, "OnComplete")));
                tutorial.AddComponent<TutorialController>();
                S("tutorialAnimator", animator);
                S("tutorialEvents", Build.Add<CharacterSelectTutorialEvents>(tutorial, ("animator", animator), ("uiAnimation", ui.GetComponent<Animation>()),
                    ("screenButtonLeft", Tap("screen left", tutorial.transform, scene, "Left", false, "<")), ("screenButtonRight", Tap("screen right", tutorial.transform, scene, "Right", false, ">"))));
                // Shows the longest active XP boost as a chest's boost reward.
                var boosts = Common.Note<BoostNotification>("boost notification");
                var reward = Build.Obj("boost", boosts.gameObject);
                Build.Set(boosts, "boost", Build.Add<ChestRewardBoost>(reward, ("boostType", Boost.Type.XP), ("text", Build.Text("percent", reward.transform)),
                    ("ticketImage", Build.Image("ticket", reward.transform)), ("countdownText", Build.Add<TextLocalizer>(Build.Text("countdown", reward.transform).gameObject, ("key", "challenge_time_remaining_format")))));
                S("boostNotificationPrefab", boosts);
                var freeChest = Common.Note<FreeChestNotification>("free chest notification");
                Build.Add<TextLocalizer>(freeChest.text.gameObject, ("key", "notification_free_chest_available"));
                S("freeChestNotification", freeChest);
                S("trailPrefab", Characters.Trail);
                S("iconMaterial", Build.Material("icon"));
                S("iconMaterialBlack", Build.Material("icon black"));
                S("spinSpeed", 0.25f);
            }
            Engine.Awaken(board, cam, ui, root);
        }

        // A screen area (with an optional hint) whose tap (pointer click) calls a scene method taking the event data.
        static GameObject Tap(string name, Transform parent, Object target, string method, bool active = true, string hint = null)
        {
            var trigger = Build.Obj(name, parent).AddComponent<EventTrigger>();
            if (hint != null) Build.Text("hint", trigger.transform, hint);
            var entry = new EventTrigger.Entry();
            Common.Listen(entry.callback, target, method);
            trigger.triggers.Add(entry);
            trigger.gameObject.SetActive(active);
            return trigger.gameObject;
        }
    }

    // Stands in for the clips' active-state curves: the clip's "Show" event activates these objects.
    public class ClipShows : MonoBehaviour
    {
        public GameObject[] objects;
        void Show() { foreach (var o in objects) o.SetActive(true); }
    }

    // Stands in for the selected character's look on screen: the skin texture its model wears.
    public class SkinLabel : MonoBehaviour
    {
        public CharacterSelectScene scene;
        void Update()
        {
            var view = ((System.Collections.Generic.List<PlayerView>)Build.Get(scene, "characterViews"))[(int)Build.Get(scene, "currentIndex")];
            GetComponent<Text>().text = view.skin ? "skin: " + view.skin.name : "";
        }
    }

    // Stands in for the tutorial's animator controller: it slides in when shown and slides out on the "click" trigger.
    public class TutorialController : MonoBehaviour
    {
        void OnEnable() { GetComponent<Animation>().Play("tutorial_slide_in"); }
        void Update()
        {
            var animator = GetComponent<Animator>();
            if (!animator.GetBool("click")) return;
            animator.ResetTrigger("click");
            GetComponent<Animation>().Play("tutorial_slide_out");
        }
    }
}
