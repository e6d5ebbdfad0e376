using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Common
    {
        // The notification panel (hidden while empty) and the notifications it and the game show.
        static void Notifications(Transform parent)
        {
            var go = Build.Canvas("notifications", parent);
            var panel = Build.Add<NotificationPanel>(go, ("background", go.AddComponent<Image>()), ("canvasGroup", go.AddComponent<CanvasGroup>()));
            // Its header ("Challenge complete!", parameters cleared) over the finished challenge's description; ok opens its chest.
            var complete = Note<Notification>("daily challenge complete notification");
            Build.Add<TextLocalizer>(Build.Text("challenge complete text", Build.Obj("view", complete.gameObject).transform).gameObject, ("key", "notification_challenge_complete"));
            Build.Set(panel, "defaultNotification", Note<Notification>("notification"));
            Build.Set(panel, "successNotification", Note<Notification>("success notification"));
            Build.Set(panel, "errorNotification", Note<Notification>("error notification"));
            Build.Set(panel, "dailyChallengeCompleteNotification", complete);
            Build.Set(panel, "dailyChallengeNotification", DailyChallenge());
        }

        // The daily challenge: its title (new, or the time remaining once viewed) over its description and progress.
        public static DailyChallengeNotification DailyChallenge()
        {
            var daily = Note<DailyChallengeNotification>("daily challenge notification");
            Build.Set(daily, "titleText", Build.Text("title", daily.transform).gameObject.AddComponent<TextLocalizer>());
            return daily;
        }

        // Character select's daily challenge button (shown from the second daily challenge on): the challenge, or the
        // countdown to its start with the reminders toggle (ToggleButton, on a toggle the game hides).
        public static Animator ChallengeButton(Transform parent)
        {
            var countdown = Note<DailyChallengeCountdownNotification>("daily challenge countdown notification");
            var toggle = Build.Obj("reminders", countdown.transform);
            toggle.AddComponent<Animator>();
            Build.Text("label", toggle.transform, "reminders");
            Listen(toggle.AddComponent<ToggleButton>().onValueChanged, countdown, "OnToggleChange");
            Build.Set(countdown, "toggle", toggle.GetComponent<ToggleButton>());
            var button = Build.Button("daily challenge", Build.Obj("daily challenge holder", parent).transform, null, null, "daily challenge");
            Build.OnClick(button.onClick, Build.Add<global::ChallengeButton>(button.gameObject, ("challengePrefab", DailyChallenge()), ("challengeCountdownPrefab", countdown)), "OnClick");
            return button.gameObject.AddComponent<Animator>();
        }

        // The death screen's XP bar (the breakdown plays it after its counts): the run's XP on the main bar, then the
        // XP boosts' on the bonus bar, while the boost panel (its time left) shows. Returns the boost panel.
        // A tick sounds as the XP text changes.
        public static BoostPanelSimple XpBar(StatsBreakdown breakdown)
        {
            var go = Build.Obj("xp bar", breakdown.transform);
            Transform t = go.transform;
            ProgressBar2 Bar(string name) { return Build.Add<ProgressBar2>(Build.Obj(name, t), ("progressPanel", Build.Image(name + " fill", t))); }
            var lvl = Build.Text("lvl", t);
            Build.Add<TransformPulser>(lvl.gameObject, ("amount", 1.3f), ("duration", 0.3f));
            var xp = Build.Text("xp", t);
            var tick = go.AddComponent<AudioSource>();
            tick.clip = Build.Sound("xp tick");
            tick.playOnAwake = false;
            Build.Animation(go, Build.Clip("xp_bar_lvl_up", 0.5f)).clip = go.GetComponent<Animation>().GetClip("xp_bar_lvl_up");
            var panel = Build.Obj("boost panel", t);
            panel.SetActive(false);
            var boostPanel = Build.Add<BoostPanelSimple>(panel, ("text", Build.Text("boost time", panel.transform)));
            ProgressBar2 bar = Bar("bar"), bonus = Bar("bonus bar");
            Build.Set(breakdown, "xpBar", Build.Add<XpBar>(go, ("progressBar", bar), ("progressBarBonus", bonus), ("lvlText", lvl), ("xpText", xp),
                ("xpCapText", Build.Text("xp cap", t)), ("sound", tick), ("soundTextChangeWatcher", Build.Add<TextChangeWatcher>(xp.gameObject, ("text", xp))),
                ("foreground", bar.progressPanel), ("foregroundBonus", bonus.progressPanel), ("characterIcon", Build.Image("icon", t)), ("boostPanel", boostPanel)));
            return boostPanel;
        }
    }
}
