using System;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Common
    {
        // The game's one mixer: the master volume (VolumeSlider), and the scenes' music and sound groups.
        public static readonly AudioMixer mixer = new AudioMixer { name = "mixer" };

        static readonly (SystemLanguage language, string name)[] languages = {
            (SystemLanguage.English, "English"), (SystemLanguage.French, "Français"), (SystemLanguage.German, "Deutsch"), (SystemLanguage.Japanese, "日本語") };

        // i18n's languages (NextLanguage cycles through them): a Latin font, and a Japanese one.
        static i18n.LanguageFont[] LanguageFonts()
        {
            Font latin = Build.Font("latin font"), japanese = Build.Font("japanese font");
            return languages.Select(l => new i18n.LanguageFont { language = l.language, font = l.language == SystemLanguage.Japanese ? japanese : latin }).ToArray();
        }

        // The settings menu: the menu toggle (always on screen) slides the panel in; the panel's toggles, buttons and
        // slider call the SettingsPanel's (and their own components') public methods, as wired in the inspector.
        static void Settings(Transform parent, Stepper realtime)
        {
            var go = Build.Canvas("settings", parent);
            go.AddComponent<Animator>();
            var panel = go.AddComponent<SettingsPanel>();
            var menu = Build.Obj("menu", go.transform).AddComponent<RectTransform>();
            var group = Build.Canvas("panel", go.transform).AddComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            Transform p = group.transform;
            Toggle T(GameObject at, string label, Object target, string method, bool on, string key = null)
            {
                var t = at.GetComponent<Toggle>() ?? at.AddComponent<Toggle>();
                t.SetIsOnWithoutNotify(on);
                if (label != null) { var text = Build.Text("label", at.transform, label); if (key != null) Build.Add<TextLocalizer>(text.gameObject, ("key", key)); }
                Listen(t.onValueChanged, target, method);
                return t;
            }
            Button B(string name, string method = null, Transform at = null) { return Build.Button(name, at ?? p, method == null ? null : panel, method, name); }

            Build.Add<TextLocalizer>(Build.Text("title", p).gameObject, ("key", "menu_settings"));
            Build.Add<SettingsView>(go, ("panel", group), ("status", Build.Text("status", p)));
            Build.Set(panel, "toggleKey", KeyCode.Tab);
            Build.Set(panel, "toggle", T(menu.gameObject, null, panel, "TogglePanel", false));
            Build.Set(panel, "musicToggle", T(Build.Obj("music", p), "", panel, "SetMusic", true, "menu_music"));
            Build.Set(panel, "notificationsToggle", T(Build.Obj("notifications", p), "reminders", panel, "SetNotifications", true));
            Build.Set(panel, "useEditorSectionsToggle", T(Build.Obj("use editor sections", p), "use editor sections", panel, "SetUseEditorSections", false));
            Build.Set(panel, "realtimeStepper", realtime);
            Build.Set(panel, "menuButton", menu);
            Build.Set(panel, "outline", Build.Obj("outline", p).AddComponent<RectTransform>());

            // Master volume: steps 0-4; a tap on the track at step n sets the slider's value to n.
            var slider = Build.Obj("volume", p).AddComponent<Slider>();
            slider.maxValue = 4;
            slider.wholeNumbers = true;
            Listen(slider.onValueChanged, Build.Add<VolumeSlider>(slider.gameObject, ("mixer", mixer), ("slider", slider)), "OnValueChange");
            for (int i = 0; i <= 4; i++)
                UnityEventTools.AddFloatPersistentListener(Build.Button(i.ToString(), slider.transform).onClick, (UnityAction<float>)Delegate.CreateDelegate(typeof(UnityAction<float>), slider, "set_value"), i);

            // Graphics level: one button stepping Low, Medium, High and back (High asks first).
            var gfx = B("graphics");
            Build.OnClick(gfx.onClick, Build.Add<GfxButton>(gfx.gameObject, ("image", gfx.GetComponent<Image>()),
                ("icons", new[] { Build.Sprite("gfx low"), Build.Sprite("gfx medium"), Build.Sprite("gfx high") }),
                ("highGfxWarningNotification", Note<Notification>("high graphics warning"))), "OnClick");

            // Language: the next-language button, and a toggle per language, each label in its language's font.
            B("language", "NextLanguage");
            var toggles = Build.Obj("languages", p).transform;
            foreach (var (language, name) in languages)
            {
                var at = Build.Obj(language.ToString(), toggles);
                at.AddComponent<Animator>();
                at.AddComponent<ToggleButton>();
                T(at, name, Build.Add<LanguageToggle>(at, ("language", language)), "OnToggle", false);
            }

            panel.privacyButton = B("privacy", "showGdprPopup").gameObject;
            B("leaderboards", "ShowLeaderboards");
            B("more games", "ShowZalmevelGames");
            B("reset", "Reset");
            B("reload", "ReloadScene");
            var scenes = Build.Obj("scenes", p).transform;
            foreach (var (name, index) in new[] { ("character select", 1), ("main", 2), ("shop", 3), ("level editor", 4) })
                UnityEventTools.AddIntPersistentListener(B(name, null, scenes).onClick, panel.LoadScene, index);
            Build.Set(panel, "characterDependentUi", new[] { scenes.Find("main").gameObject, scenes.Find("shop").gameObject });
        }
    }

    // Stands in for the settings animator controller (the "on" bool slides the panel in) and for what the screen draws
    // but `show` can't read (the toggles' checkmarks, the slider's handle, the graphics icon): a status line of what the
    // panel has set.
    public class SettingsView : MonoBehaviour
    {
        public CanvasGroup panel;
        public Text status;

        void LateUpdate()
        {
            bool on = GetComponent<Animator>().GetBool("on");
            panel.alpha = on ? 1 : 0;
            panel.interactable = panel.blocksRaycasts = on;
            var music = GameObject.FindGameObjectWithTag("music")?.GetComponent<SimpleMusicStepper>()?.currentAudio;
            Common.mixer.GetFloat("master volume", out float db);
            status.text = $"music {(music ? "at volume " + music.audioSource.volume.ToString("0.00") : "off")}, master volume {db} dB, " +
                $"graphics level {SettingsPanel.GetGFXLevel()} (quality {QualitySettings.GetQualityLevel()}, {Screen.width}x{Screen.height}), " +
                $"{i18n.instance.language} in {i18n.font.name}, reminder {(OSNotificationManager.instance.HasScheduledNotificationOfType(OSNotificationManager.OSNotificationType.DailyChallenge) ? "scheduled" : "none")}, " +
                $"editor sections {(SettingsPanel.GetUseEditorSections() ? "on" : "off")}, paused {App.IsPaused()} (time scale {Time.timeScale:0.00})";
        }
    }
}
