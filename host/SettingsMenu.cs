using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Common
    {
        // The settings menu: its toggles call the panel's setters, as wired in the inspector.
        static void Settings(Transform parent, Stepper realtime)
        {
            var go = Build.Canvas("settings", parent);
            go.AddComponent<Animator>();
            var panel = go.AddComponent<SettingsPanel>();
            Toggle T(string name, string method, bool on)
            {
                var t = Build.Obj(name, go.transform).AddComponent<Toggle>();
                t.SetIsOnWithoutNotify(on);
                Listen(t.onValueChanged, panel, method);
                return t;
            }
            Build.Set(panel, "toggle", T("menu", "TogglePanel", false));
            Build.Set(panel, "musicToggle", T("music", "SetMusic", true));
            Build.Set(panel, "notificationsToggle", T("notifications", "SetNotifications", false));
            Build.Set(panel, "useEditorSectionsToggle", T("use editor sections", "SetUseEditorSections", false));
            Build.Set(panel, "realtimeStepper", realtime);
            panel.privacyButton = Build.Button("privacy", go.transform, panel, "showGdprPopup").gameObject;
            Build.Set(panel, "menuButton", Build.Obj("menu button", go.transform).AddComponent<RectTransform>());
            Build.Set(panel, "outline", Build.Obj("outline", go.transform).AddComponent<RectTransform>());
        }
    }
}
