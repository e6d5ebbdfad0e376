/*
 * Builds the Main scene's object graph in code and wires the pieces together by field name. Build
 * creates each top-level root through its local Root function, which records it in a list, and
 * then builds the board, camera rig, effects, ambience, HUD, death screen, controllers, tutorial,
 * level generator and portal. It creates the MainScene controller last because it takes references
 * to nearly all of these. It then sets the back-references that need the controller and awakens
 * every recorded root together. TutorialPrompts shows the tutorial prompt for the animator's
 * current step, and one second into the last step it sends Complete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using B = Host.Build;

namespace Host
{
    // The Main scene (index 2): the board with its levels and pieces, the HUD, the camera, the controllers,
    // the death screen and the tutorial, with the MainScene root last.
    public static partial class MainScene
    {
        /// <summary>
        /// Creates the named object under parent and adds T with the given field pairs in one call,
        /// so the scene code below reads as one line per component.
        /// </summary>
        static T Add<T>(string name, Transform parent, params (string, object)[] fields) where T : Component { return B.Add<T>(B.Obj(name, parent), fields); }
        /// <summary>
        /// The active flag is set before the Animator is added; the warning flash and heart pop
        /// animators start inactive this way.
        /// </summary>
        static Animator Anim(string name, Transform parent, bool active = true) { var go = B.Obj(name, parent); go.SetActive(active); return go.AddComponent<Animator>(); }
        /// <summary>
        /// The first clip in the list becomes the default clip, so callers put the start-of-scene
        /// clip first (the rig's default is camera_start, the HUD's is scene_ui_off); an empty list
        /// fails at clips[0].
        /// </summary>
        static Animation Clips(GameObject go, params (string name, float length)[] clips)
        {
            var anim = B.Animation(go, System.Array.ConvertAll(clips, c => B.Clip(c.name, c.length)));
            anim.clip = anim.GetClip(clips[0].name);
            return anim;
        }
        static SphereCollider Trigger(GameObject go, float radius) { var c = go.AddComponent<SphereCollider>(); c.isTrigger = true; c.radius = radius; return c; }
        /// <summary>
        /// The fill image lives under a separate "&lt;name&gt; panel" object beside the bar, not
        /// under the bar itself; the life bar starts at 1 and each charge bar at 0.
        /// </summary>
        static ProgressBar Bar(string name, Transform parent, float start) { return Add<ProgressBar>(name, parent, ("progressPanel", B.Image("fill", B.Obj(name + " panel", parent).transform)), ("startProgress", start)); }
        /// <summary>
        /// Results keep the order of the names, and callers pick fields by index, so reordering the
        /// names means changing the indices too.
        /// </summary>
        static Text[] Texts(Transform parent, params string[] names) { return System.Array.ConvertAll(names, n => B.Text(n, parent)); }
        static Image[] Images(Transform parent, params string[] names) { return System.Array.ConvertAll(names, n => B.Image(n, parent)); }
        /// <summary>
        /// Each popup prefab is its own object with a PointsText whose text is a child Text.
        /// </summary>
        static PointsText PopText(string name)
        {
            var go = B.Obj(name);
            return B.Add<PointsText>(go, ("text", B.Text("text", go.transform)));
        }
        /// <summary>
        /// Each emitter gets a one-item prefab list with its own popup text, and all emitters share
        /// the given canvas.
        /// </summary>
        static T Emitter<T>(string name, Transform parent, RectTransform canvas) where T : Component
        {
            return Add<T>(name, parent, ("path", ""), ("prefabs", new List<PointsText> { PopText(name + " text") }), ("pointsCanvas", canvas));
        }

        // The board (rows run along z) and its view; the view sits half the board to the left so zero-based lanes
        // line up with the player's centred lanes; the board holds the beat list the rhythm traps keep time by. The level
        // editor builds the same.
        public static GameBoardView Board(GameObject boardGo, GameObject viewGo)
        {
            // With width 3 and cell size 1, lanes 0, 1 and 2 end up at x = -1, 0 and 1 once the
            // view is shifted to x = -1.
            var board = B.Add<GameBoardInfinite>(boardGo, ("width", 3), ("cellSize", 1f));
            viewGo.transform.position = new Vector3(-1, 0, 0);
            B.Obj("beat list", boardGo.transform, "beat list").AddComponent<BeatList>();
            return B.Add<GameBoardView>(viewGo, ("gameBoard", board), ("numRows", 12), ("environments", Environments()));
        }

        // One environment per LevelV2.environmentType the levels use, with a piece prefab for every cell type they hold.
        public static List<GameBoardView.Environment> Environments() { return Pieces(); }

        /// <summary>
        /// Order matters: later objects take references to earlier ones, the scene controller needs
        /// almost everything, and the roots are awakened only after all of them exist.
        /// </summary>
        public static void Build()
        {
            int enemyLayer = LayerMask.NameToLayer("enemy"), pickupLayer = LayerMask.NameToLayer("interactable");
            // Pieces are still triggers with no rigidbody; in Unity they never touch each other.
            Physics.IgnoreLayerCollision(enemyLayer, enemyLayer);
            Physics.IgnoreLayerCollision(enemyLayer, pickupLayer);
            Physics.IgnoreLayerCollision(pickupLayer, pickupLayer);
            // Time dilation steps on the app's realtime stepper (a scene copy would end it when the scene unloads).
            RealtimeStepper realtime = RealtimeStepper.instance;
            // Every object made through Root lands in this list, which is the only list passed to
            // Engine.Awaken; objects created without Root (the death pillar, the buff template,
            // the popup texts) are not in it.
            var roots = new List<GameObject>();
            GameObject Root(string name, string tag = null) { var go = B.Obj(name, (Transform)null, tag); roots.Add(go); return go; }

            // All building happens inside this scope, and Awaken is called only after it closes.
            using (Engine.Prefabs())
            {
                var view = Board(Root("board", "board"), Root("board view"));
                // The cast relies on Board having given the view the GameBoardInfinite it created.
                var board = (GameBoardInfinite)view.gameBoard;
                // Camera rig: follows the player; the camera shakes inside it.
                var rig = Root("camera rig");
                // The follower starts with an empty target list.
                var follow = B.Add<FollowMulti>(rig, ("targets", new List<Transform>()), ("smooth", true), ("smoothForce", 5f), ("followX", false));
                var kickback = B.Add<Kickback>(rig, ("duration", 0.2f));
                var cameraAnimation = Clips(rig, ("camera_start", 1f), ("camera_start_tutorial", 1f), ("camera_tutorial_end", 1f), ("camera_end", 1f));
                var camGo = Common.MainCamera("Main Camera", rig.transform);
                // The camera sits 7 units up and 5 back inside the rig, pitched 50 degrees down,
                // so the Shaker on the camera moves it without moving the rig.
                camGo.transform.localPosition = new Vector3(0, 7, -5);
                camGo.transform.localRotation = Quaternion.Euler(50, 0, 0);
                var cam = camGo.GetComponent<Camera>();
                var shaker = B.Add<Shaker>(camGo, ("randomMotion", 0f));
                var cameraController = B.Add<MainSceneCamera>(rig, ("cam", cam), ("follow", follow));

                var juiceGo = Root("juice", "juice");
                // Uses the realtime stepper fetched at the start of Build.
                var timeDilation = B.Add<TimeDilation>(juiceGo, ("stepper", realtime));
                var juice = B.Add<Juice>(juiceGo, ("cameraShaker", shaker), ("timeDilation", timeDilation), ("kickback", kickback), ("cameraFollow", follow));
                var bloodGo = Root("death blood");
                var deathBlood = B.Add<DeathBlood>(bloodGo, ("particles", bloodGo.AddComponent<ParticleSystem>()));
                // This object is not passed to Root, so it stays out of the roots list; the scene
                // controller reaches it only through its deathPillar field.
                var deathPillar = B.Obj("death pillar").AddComponent<ParticleSystem>();

                var ambienceGo = Root("ambience");
                var sun = Add<Light>("sun", ambienceGo.transform);
                var ambience = B.Add<Ambience>(ambienceGo, ("boardView", view), ("sun", sun), ("fogStart", 5f), ("fogEnd", 20f));
                var ambienceAnimation = Clips(ambienceGo, ("fog_start", 1f), ("fog_start_slow", 2f));

                // HUD.
                var hud = Root("hud", "ui canvas");
                hud.AddComponent<RectTransform>();
                hud.AddComponent<Canvas>();
                // The HUD's default clip is scene_ui_off, the first one listed.
                var uiAnimation = Clips(hud, ("scene_ui_off", 0.1f), ("main_scene_ui_slide_in", 0.5f), ("main_scene_ui_top_slide_in", 0.5f),
                    ("main_scene_ui_bottom_slide_in", 0.5f), ("main_scene_ui_slide_out", 0.5f));
                // This clip is added separately so it can carry an event at time 0 named "Show";
                // the same HUD object also gets a ClipShows component listing deathUi.
                uiAnimation.AddClip(B.Clip("death_ui_buttons_slide_in", 0.5f, (0f, "Show")), "death_ui_buttons_slide_in");
                var h = hud.transform;

                var lifebarGo = B.Obj("lifebar", h);
                var heartBeat = lifebarGo.AddComponent<AudioSource>();
                heartBeat.clip = B.Sound("heart beat");
                // The heartbeat sound is not started automatically.
                heartBeat.playOnAwake = false;
                var highlight = B.Image("highlight", lifebarGo.transform);
                // The highlight starts hidden; the tutorial also receives this same image as its
                // lifebarHighlight.
                highlight.gameObject.SetActive(false);
                // The warning curve starts at 1, has fallen to 0 by 0.3 and stays at 0 up to 1.
                var warning = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 0), new Keyframe(1, 0));
                // The heart's looping beat clip (standing in for its animator's state) sends its beat events to its HeartAnimationTrigger,
                // and the lifebar sounds the heartbeat on them while its life is low.
                var heart = Anim("heart", lifebarGo.transform);
                Loop(heart.gameObject, "heart_beat", (0f, "OnBeat"), (0.5f, "OnBeatDown"));
                // LifebarAudio and Lifebar refer to each other, so the audio is created first and
                // gets its lifebar reference once the Lifebar exists.
                var lifebarAudio = B.Add<LifebarAudio>(lifebarGo, ("mainMixer", Common.mixer), ("heartBeat", heartBeat));
                // The amount-per-kill curve is linear from 0.3 at 0 down to 0.15 at 1; halfway, at
                // 0.5, it gives 0.225.
                var lifebar = B.Add<Lifebar>(lifebarGo, ("progressBar", Bar("life", lifebarGo.transform, 1f)), ("poisonedBackground", B.Image("poisoned", lifebarGo.transform)),
                    ("lifebarAudio", lifebarAudio), ("warningFlashGradient", new Gradient()), ("foreground", B.Image("foreground", lifebarGo.transform)),
                    ("heartAnimator", heart), ("warningFlashAnimator", Anim("warning flash", lifebarGo.transform, false)),
                    ("warningFlashImage", B.Image("warning flash image", lifebarGo.transform)), ("heartPopAnimator", Anim("heart pop", lifebarGo.transform, false)),
                    ("highlight", highlight), ("kickback", Clips(B.Obj("kickback", lifebarGo.transform), ("lifebar_kickback", 0.2f))),
                    ("amountPerKillCurve", AnimationCurve.Linear(0, 0.3f, 1, 0.15f)), ("amountPerKillDifficultyMax", 10f), ("warningCurve", warning));
                B.Set(lifebarAudio, "lifebar", lifebar);
                // Added only after the Lifebar exists, because the trigger needs a reference to
                // it.
                B.Add<HeartAnimationTrigger>(heart.gameObject, ("lifebar", lifebar));

                var chargeGo = B.Obj("charge bar", h);
                var bars = new ProgressBar[3];
                var glows = new Image[3];
                // Builds charge 0 to charge 2, each starting empty with its glow hidden.
                for (int i = 0; i < 3; i++) { bars[i] = Bar("charge " + i, chargeGo.transform, 0f); glows[i] = B.Image("glow " + i, chargeGo.transform); glows[i].gameObject.SetActive(false); }
                var chargeBar = B.Add<ChargeBar>(chargeGo, ("progressBars", bars), ("glows", glows), ("fillRate", 0.1f));

                // The six images are created in the order icon, icon disabled, highlight, outline,
                // shine, background, and are assigned by index in that order.
                ItemButton MakeButton(string name)
                {
                    var go = B.Obj(name, h);
                    go.AddComponent<Image>();
                    go.AddComponent<BetterButton>();
                    var im = Images(go.transform, "icon", "icon disabled", "highlight", "outline", "shine", "background");
                    return B.Add<ItemButton>(go, ("icon", im[0]), ("iconDisabled", im[1]), ("_highlight", im[2]), ("_outline", im[3]), ("_shine", im[4]),
                        ("background", im[5]), ("animator", go.AddComponent<Animator>()));
                }
                var weaponButton = MakeButton("weapon button");
                var specialButton = MakeButton("special button");
                // The inventory panel sits under a "level ui" object inside the HUD.
                var inventoryPanel = Add<InventoryPanel>("inventory panel", B.Obj("level ui", h).transform, ("weaponButton", weaponButton), ("specialButton", specialButton), ("chargeBar", chargeBar));

                // The buff template has no parent and no Root, and BuffsView receives its BuffView
                // as the template.
                var buffTemplate = B.Obj("buff view");
                var buffImages = Images(buffTemplate.transform, "foreground", "background");
                B.Add<BuffView>(buffTemplate, ("foreground", buffImages[0]), ("background", buffImages[1]), ("count", B.Text("count", buffTemplate.transform)),
                    ("pulser", buffTemplate.AddComponent<TransformPulser>()), ("canvasGroup", buffTemplate.AddComponent<CanvasGroup>()));
                var buffsGo = B.Obj("buffs", h);
                var buffsView = B.Add<BuffsView>(buffsGo, ("template", buffTemplate.GetComponent<BuffView>()), ("background", B.Image("background", buffsGo.transform)),
                    ("layoutGroup", buffsGo.AddComponent<HorizontalLayoutGroup>()));

                var scoreGo = B.Obj("score view", h);
                var streak = B.Text("kill streak", scoreGo.transform);
                // The kill streak text pulses to 1.3 over 0.3 seconds.
                var scoreView = B.Add<ScoreView>(scoreGo, ("text", B.Text("score", scoreGo.transform)), ("killStreakText", streak),
                    ("killStreakPulse", B.Add<TransformPulser>(streak.gameObject, ("amount", 1.3f), ("duration", 0.3f))));

                var pointsCanvas = B.Obj("points canvas", h).AddComponent<RectTransform>();
                var pointsEmitter = Emitter<PointsEmitter>("points emitter", h, pointsCanvas);
                var coinTextEmitter = Emitter<CoinTextEmitter>("coin text emitter", h, pointsCanvas);
                var keyTextEmitter = Emitter<KeyTextEmitter>("key text emitter", h, pointsCanvas);

                // Death screen: the breakdown, the best scores from the second run on, and the buttons.
                var stats = B.Obj("stats", h);
                // Here the order is score, distance, gold, kill streak; the high scores list below
                // uses score, gold, distance, kill streak, and each set of indices follows its own
                // list.
                var st = Texts(stats.transform, "score", "distance", "gold", "kill streak");
                var newBest = B.Text("new best", stats.transform, "NEW BEST").gameObject;
                newBest.SetActive(false);
                var statsBreakdown = B.Add<StatsBreakdown>(stats, ("scoreText", st[0]), ("distanceText", st[1]), ("goldText", st[2]), ("killStreakText", st[3]), ("newBest", newBest));
                var best = B.Obj("high scores", h);
                best.SetActive(false);
                var bt = Texts(best.transform, "score", "gold", "distance", "kill streak");
                var bi = Images(best.transform, "score icon", "gold icon", "distance icon", "kill streak icon");
                var highScores = B.Add<HighScoreBreakdown>(best, ("scoreText", bt[0]), ("goldText", bt[1]), ("distanceText", bt[2]), ("killStreakText", bt[3]),
                    ("scoreIcon", bi[0]), ("goldIcon", bi[1]), ("distanceIcon", bi[2]), ("killStreakIcon", bi[3]));
                // The XP bar is built against the stats breakdown just created.
                var boostPanel = Common.XpBar(statsBreakdown);
                var deathUi = B.Obj("death ui", h);
                // The death UI, its skip control and the dev mode panel all start hidden.
                deathUi.SetActive(false);
                B.Add<ClipShows>(hud, ("objects", new[] { deathUi }));
                var deathUiSkipper = B.Obj("skip", h);
                deathUiSkipper.SetActive(false);
                var devModePanel = B.Obj("dev mode", h);
                devModePanel.SetActive(false);

                // Controllers: keys, swipe, screen halves and item triggers, gamepad; the tutorial stands in for them at first.
                var controllers = Root("controllers").transform;
                var swipeGo = B.Obj("swipe", controllers);
                // All three swipe gestures sit on the same object and track finger id 0.
                SwipeGesture Swipe(SwipeGesture.Direction d) { return B.Add<SwipeGesture>(swipeGo, ("direction", d), ("fingerIds", new[] { 0 })); }
                B.Add<PlayerControllerSwipe>(swipeGo, ("swipeUp", Swipe(SwipeGesture.Direction.Up)), ("swipeRight", Swipe(SwipeGesture.Direction.Right)), ("swipeLeft", Swipe(SwipeGesture.Direction.Left)));
                // The tap targets are placed under the HUD, while the controller components live
                // under the controllers root.
                var touch = B.Obj("touch", h).transform;
                EventTrigger Tap(string name) { return B.Obj(name, touch).AddComponent<EventTrigger>(); }
                // The scene receives the controllers in this order: keys, swipe, tap, gamepad.
                var playerControllers = new PlayerController[] {
                    Add<PlayerControllerKeys>("keys", controllers), swipeGo.GetComponent<PlayerControllerSwipe>(),
                    Add<PlayerControllerTap>("tap", controllers, ("leftScreenTrigger", Tap("left screen")), ("rightScreenTrigger", Tap("right screen")),
                        ("weaponTrigger", Tap("weapon")), ("specialTrigger", Tap("special"))),
                    Add<PlayerControllerGamepad>("gamepad", controllers) };

                var tutorialGo = Root("tutorial");
                // The tutorial starts inactive, and TutorialPrompts on the same object sends
                // Complete to it.
                tutorialGo.SetActive(false);
                var tutorial = B.Add<Tutorial>(tutorialGo, ("animator", tutorialGo.AddComponent<Animator>()), ("lifebarHighlight", highlight));
                B.Add<TutorialPrompts>(tutorialGo, ("prompt", B.Text("prompt", tutorialGo.transform)));

                // The generator looks 10 rows ahead; its chest multiplier rises linearly from 0 to
                // 1, alongside a maxChestMinutes of 10.
                var levelGenerator = B.Add<LevelGenerator>(Root("level generator"), ("board", board), ("boardView", view), ("lookahead", 10), ("lifebar", lifebar),
                    ("chestProbabilityMultiplier", AnimationCurve.Linear(0, 0, 1, 1)), ("maxChestMinutes", 10f));
                var portal = B.Add<Portal>(Root("portal"), ("levelGenerator", levelGenerator));
                var destinations = Root("portal destinations");
                // ScenePieces receives the Root function, so the objects it creates also join the
                // roots list; it returns the object that later receives the mainScene reference.
                var whisps = ScenePieces(Root, view, rig.transform, destinations.transform, portal);

                // Created last, because nearly every field it takes refers to an object built
                // above.
                var scene = B.Add<global::MainScene>(Root("scene", "scene controller"), ("cameraAnimation", cameraAnimation), ("uiAnimation", uiAnimation),
                    ("ambienceAnimation", ambienceAnimation), ("juice", juice), ("chargeBar", chargeBar), ("gameBoardView", view), ("ambience", ambience), ("cameraFollow", follow), ("scoreView", scoreView), ("levelGenerator", levelGenerator),
                    ("lifebar", lifebar), ("pointsEmitter", pointsEmitter), ("coinTextEmitter", coinTextEmitter), ("keyTextEmitter", keyTextEmitter),
                    ("playerControllers", playerControllers), ("weaponButton", weaponButton), ("specialButton", specialButton), ("devModePanel", devModePanel),
                    ("buffsView", buffsView), ("cameraController", cameraController), ("statsBreakdown", statsBreakdown), ("highScores", highScores),
                    ("inventoryPanel", inventoryPanel), ("tutorial", tutorial), ("deathUiSkipper", deathUiSkipper), ("deathPillar", deathPillar),
                    ("deathBlood", deathBlood), ("dailyChallengeNotification", Common.DailyChallenge()), ("portal", portal),
                    ("portalDestinations", destinations.transform), ("boostPanel", boostPanel),
                    ("portalNotification", Common.Note<Notification>("portal notification")));
                // These references need the scene controller, so they can only be set after it
                // exists.
                B.Set(whisps, "mainScene", scene);
                Common.Prefabs(scene);
                B.Set(scoreView, "scene", scene);
                B.Button("skip button", deathUiSkipper.transform, scene, "SkipScoreAnimations");
                // Each death screen button is labelled with its name and, when clicked, calls the
                // paired method on the scene controller.
                foreach (var (name, method) in new[] { ("retry", "Reload"), ("characters", "LoadCharacterSelect"), ("shop", "LoadShopScene"), ("leaderboards", "ShowLeaderboards") })
                    B.Button(name, deathUi.transform, scene, method, name);
            }
            // Awakens every recorded root at once, after the prefab scope has closed.
            Engine.Awaken(roots.ToArray());
        }
    }

    // Stands in for the tutorial's animator controller: each step shows its prompt state, and the state after
    // the last step ends with the animation event that calls Tutorial.Complete.
    public class TutorialPrompts : MonoBehaviour
    {
        /// <summary>
        /// The array index is the animator's step value: step 0 has no state and an empty prompt,
        /// and step 5 ("complete") is the last.
        /// </summary>
        static readonly (string state, string prompt)[] states = { (null, ""), ("hop_right", "Press J to hop right"), ("hop_left", "Press F to hop left"),
            ("hop_right 2", "Hop right again"), ("backflip", "Press Space to use your weapon"), ("complete", "Go!") };
        public Text prompt;
        /// <summary>
        /// Starts at 0 to match step 0, so nothing is played until the step changes.
        /// </summary>
        int shown;
        float time;

        void Update()
        {
            var animator = GetComponent<Animator>();
            // Steps past the end are clamped to the last entry, so a step of 7 shows "complete".
            int step = Mathf.Min(animator.GetInteger("step"), states.Length - 1);
            // A step change resets the timer, plays that step's state and replaces the prompt.
            if (step != shown) { shown = step; time = 0; animator.Play(states[step].state); prompt.text = states[step].prompt; }
            time += Time.deltaTime;
            // Fires only in the frame where the timer crosses 1 second. With frames of 0.3 seconds
            // the timer reads 1.2, and 1.2 - 0.3 = 0.9 is below 1, so Complete is sent once; a
            // frame later 1.5 - 0.3 = 1.2 fails the check.
            if (step == states.Length - 1 && time >= 1f && time - Time.deltaTime < 1f) { prompt.text = ""; SendMessage("Complete"); }
        }
    }
}
