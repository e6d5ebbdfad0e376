/*
 * Builds the two persistent prefabs that scene roots receive, along with helpers the scene
 * builders share. Scenes call Prefabs, and its getters build the app or singletons prefab on first
 * use, or again once the cached object has been destroyed. BuildSingletons runs RegisterResources
 * before anything else, so the skin textures and a GDPR popup are registered before its children
 * are assembled. Both builders work inside Engine.Prefabs(). The static fields app, singletons and
 * skins are the only state kept between calls. Listen, MainCamera and Note are called directly by
 * the scene files to wire events, cameras and notification prefabs.
 */
using System;
using System.Linq;
using Noodle.Gdpr.Localization;
using Noodle.Gdpr.UI;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // The app and singletons prefabs that every scene root's BaseScene instantiates once (both kept across loads),
    // and the Resources they load: skins and the GDPR popup.
    public static partial class Common
    {
        // Every sound the game plays by name (PlaySound/GetSoundEffect in src), plus the prefabs' own sound names.
        static readonly string[] sounds = {
            "charge complete3", "arrow shoot", "bat swarm", "big sword hit", "bubble pop", "button click", "chest notification tick",
            "chest open", "click", "cloth", "coin crit", "coins animated", "coins", "credit check fail", "fire missile fire",
            "gremlin", "heart pop", "hit", "key", "lvl up", "rope snap", "shield hit", "shop door close", "shop door open",
            "step", "stuck jump", "sword grab", "time dilation reverse", "upgrade purchase", "upgrade view", "whip loud",
            "whip", "wood gate break", "death", "special" };

        /// <summary>
        /// These hold the cached prefab roots. A destroyed Unity object tests false, so the getters
        /// rebuild a root after it has been destroyed rather than returning a dead reference.
        /// </summary>
        static GameObject app, singletons;
        /// <summary>
        /// This flag is set on the first RegisterResources call and is never cleared. Skin textures
        /// are therefore registered once, while each new singletons prefab gets a fresh popup.
        /// </summary>
        static bool skins;

        // Built once; Engine.Reset destroys them, and then they are built again.
        public static GameObject appPrefab { get { return app ? app : (app = BuildApp()); } }
        public static GameObject singletonsPrefab { get { return singletons ? singletons : (singletons = BuildSingletons()); } }

        /// <summary>
        /// The scene builders call this inside their Engine.Prefabs block and before Engine.Awaken,
        /// so the root already holds both prefabs when it wakes.
        /// </summary>
        public static void Prefabs(BaseScene root)
        {
            root.appPrefab = appPrefab;
            root.singletonsPrefab = singletonsPrefab;
        }

        // A persistent listener with an argument (toggles, event triggers), as the inspector wires it.
        public static void Listen<T>(UnityEvent<T> e, Object target, string method)
        {
            // CreateDelegate binds by name and throws if target lacks an instance method taking
            // one T. The result is added as a persistent listener, the kind a serialized event
            // stores, not a runtime AddListener.
            UnityEventTools.AddPersistentListener(e, (UnityAction<T>)Delegate.CreateDelegate(typeof(UnityAction<T>), target, method));
        }

        static GameObject BuildApp()
        {
            using (Engine.Prefabs())
            {
                var go = Build.Obj("app");
                go.AddComponent<App>();
                go.AddComponent<DontDestroyOnLoad>();
                return go;
            }
        }

        static GameObject BuildSingletons()
        {
            using (Engine.Prefabs())
            {
                RegisterResources();
                var root = Build.Obj("singletons");
                root.AddComponent<DontDestroyOnLoad>();
                Transform r = root.transform;
                var storage = Build.Obj("storage", r);
                storage.AddComponent<Storage>();
                storage.AddComponent<AutoSave>();
                Build.Obj("default stepper", r, "default stepper").AddComponent<Stepper>();
                // The realtime stepper is passed to Settings below. The time manager gets its own
                // extra Stepper, flagged to ignore the global timescale.
                var realtime = Build.Obj("realtime stepper", r).AddComponent<RealtimeStepper>();
                var time = Build.Obj("time manager", r);
                Build.Add<TimeManager>(time, ("ignoreTimescaleStepper", Build.Add<Stepper>(time, ("ignoreGlobalTimescale", true))));
                Build.Obj("os notifications", r).AddComponent<OSNotificationManager>();
                // The i18n component reads the "localization" text asset from Resources. It gets a
                // fallback font plus the per-language font table.
                Build.Add<i18n>(Build.Obj("i18n", r), ("csvFile", Resources.Load<TextAsset>("localization")), ("fallbackFont", Build.Font()), ("languageFonts", LanguageFonts()));
                Settings(r, realtime);
                var fx = Build.Obj("sound effects", r);
                // The audio source is built as its own root object rather than under fx, and it
                // serves only as the pool's prefab.
                var source = Build.Obj("audio source").AddComponent<AudioSource>();
                // This makes one SoundEffect per name in sounds, each with exactly one clip from
                // Build.Sound. A name absent from the array gets no entry.
                Build.Add<SoundEffects>(fx, ("sounds", sounds.Select(n => new SoundEffects.SoundEffect { name = n, clips = new[] { Build.Sound(n) } })),
                    ("audioSourcePool", Build.Add<AudioSourcePool>(Build.Obj("audio sources", fx.transform), ("prefabs", new[] { source }))));
                Notifications(r);
                Chests(r);
                Build.Obj("iap", r).AddComponent<IAPManager>();
                // There is one requirements entry per Character value, in enum order. Each pairs
                // the cached or newly built Characters.Prefab with Characters.Cost; for example,
                // Amazon gets cost 500 and Hero gets 0.
                Build.Add<CharacterPrefabs>(Build.Obj("character prefabs", r), ("_characters", Enum.GetValues<Character>().Select(c => {
                    var entry = new CharacterPrefabs.CharacterRequirements();
                    Build.Set(entry, "_prefab", Characters.Prefab(c));
                    Build.Set(entry, "_cost", Characters.Cost(c));
                    return entry;
                })));
                var shadows = Build.Obj("blob shadows", r);
                shadows.AddComponent<BlobShadowRenderer>();
                shadows.AddComponent<FollowMulti>();
                Build.Obj("generic input", r).AddComponent<GenericInput>();
                Build.Add<VoxelColors>(Build.Obj("voxel colors", r), ("fromTexture", Build.Texture("palette", 64)));
                var music = Build.Obj("music", r, "music");
                music.AddComponent<SimpleMusicStepper>();
                // This creates nineteen parts, "music 0" through "music 18", each an AudioPlayer
                // set to loop once.
                for (int i = 0; i < 19; i++)
                    Build.Add<AudioPlayer>(Build.Obj("part " + i, music.transform), ("loops", 1)).audioSource.clip = Build.Sound("music " + i, 8);
                return root;
            }
        }

        // A scene's own main camera (tagged MainCamera, with the audio listener), as each Unity scene holds one.
        public static GameObject MainCamera(string name, Transform parent = null)
        {
            // The MainCamera tag is what Camera.main looks up, and PhysicsPointer relies on
            // Camera.main for its rays.
            var go = Build.Obj(name, parent, "MainCamera");
            go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            return go;
        }

        // A notification prefab: its text, an action button (Click, then Close) and a close button (CloseClick).
        public static T Note<T>(string name) where T : Notification
        {
            var go = Build.Obj(name);
            var n = Build.Add<T>(go, ("text", Build.Text("text", go.transform)));
            // Click is wired first, so the notification's action runs before the Close listener
            // added next.
            var ok = Build.Button("ok", go.transform, n, "Click", "OK");
            // Ok answers a message and closes it; a chest's ok spins it instead.
            if (!(n is ChestNotification)) Build.OnClick(ok.onClick, n, "Close");
            Build.Button("close", go.transform, n, "CloseClick", "X");
            return n;
        }

        // Skins (blank textures, "default" first; the Hero has a second one) once per process, as assets outlive
        // Engine.Reset; the GDPR popup prefab with each new singletons prefab.
        static void RegisterResources()
        {
            if (!skins)
            {
                skins = true;
                // Every Character value gets the same kind of path; for example, Amazon's is
                // skins/Amazon/default.
                foreach (Character c in Enum.GetValues<Character>())
                    Resources.Register("skins/" + c + "/default", Build.Texture("default"));
                Resources.Register("skins/Hero/gold", Build.Texture("gold"));
            }
            // The popup canvas is rebuilt on every call. Its labels and buttons are wired first,
            // and it is registered only at the end.
            var go = Build.Canvas("GdprConsentPopupWindow");
            var popup = go.AddComponent<GdprConsentPopupWindow>();
            popup.Localization = Build.Add<LocalizationSettings>(go, ("LocalizationCsv", Resources.Load<TextAsset>("Noodle/GdprLocalization")));
            Build.Set(popup, "TitleLabel", Build.Text("title", go.transform));
            Build.Set(popup, "MessageLabel", Build.Text("message", go.transform));
            Build.Set(popup, "AgeLabel", Build.Text("age", go.transform));
            // The buttons are created with empty text. The popup stores only their child Text
            // labels, while clicks go to its named handler methods.
            Build.Set(popup, "PrivacyButtonLabel", Build.Button("privacy", go.transform, popup, "PrivacyButtonClicked", "").GetComponentInChildren<Text>());
            Build.Set(popup, "YesButtonLabel", Build.Button("yes", go.transform, popup, "YesButtonClicked", "").GetComponentInChildren<Text>());
            Build.Set(popup, "NoButtonLabel", Build.Button("no", go.transform, popup, "NoButtonClicked", "").GetComponentInChildren<Text>());
            Resources.Register("Noodle/GdprConsentPopupWindow", go);
        }
    }
}
