/*
 * Shows pop-up notifications as children of one singleton panel, which fades in when something is
 * shown and fades out when the last one closes. AddNotification parents a notification under the
 * panel at once, while QueueNotification holds it back whenever a notification is already visible.
 * Each shown notification reports its closing to OnNotificationClose, which moves the next queued
 * one in or starts Close. Open and Close share the fade field, and FinishFade completes any
 * running fade first so two tweens never drive the canvas alpha together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BelriNia;

public class NotificationPanel : Singleton<NotificationPanel> {

    #region Constants and Statics

    /// <summary>
    /// Created on first access, so queueing and dequeueing work without Awake having set it up.
    /// </summary>
    private Queue<Notification> queue {
        get {
            if (_queue == null) {
                _queue = new Queue<Notification>();
            }
            return _queue;
        }
    }

    #endregion

    #region Serialized Fields

    [SerializeField]
    private Image background;
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private float fadeInDuration = 1.0f;
    [SerializeField]
    private float fadeOutDuration = 1.0f;
    [SerializeField]
    private Notification defaultNotification;
    [SerializeField]
    private Notification successNotification;
    [SerializeField]
    private Notification errorNotification;
    [SerializeField]
    private Notification dailyChallengeCompleteNotification;
    [SerializeField]
    private Notification dailyChallengeNotification;

    #endregion

    #region Member Variables

    private Queue<Notification> _queue;
    private Tween fade;

    #endregion

    #region Initialization

    protected override void Awake() {
        base.Awake();

        // The event is static, so the handler is removed again in OnDestroy.
        OSNotificationManager.OnNotificationReceived += OnOSNotificationReceived;
    }

    #endregion

    #region System Cycles

    void Start() {
        // An empty panel starts hidden; Open activates it when the first notification arrives.
        if (this.transform.childCount == 0) {
            this.gameObject.Deactivate();
        }
    }

    #endregion

    #region Properties

    public int count {
        get {
            // Recounted on every read; the default overload skips inactive objects, and queued
            // notifications are not children yet, so neither counts.
            var notifications = this.GetComponentsInChildren<Notification>();
            return notifications.Length;
        }
    }

    #endregion

    #region Tween Wrappers

    public void Open() {
        FinishFade();

        // The fade-in runs only when the panel was hidden; on a visible panel Open just completes
        // any running fade.
        if (!this.gameObject.activeSelf) {
            this.gameObject.Activate();
            canvasGroup.interactable = true;
            fade = new Tween(new FloatValueUpdater((alpha) => {
                canvasGroup.alpha = alpha;
            }), fadeInDuration, null, null, false);
            RealtimeStepper.instance.Add(fade);
            fade.dontRemoveOnLoad = true;
        }
    }

    public void QueueNotification(Notification notification) {
        if (notification == null) {
            return;
        }
        // Shows at once when nothing is visible; e.g. with one notification showing, count is 1
        // and the new one waits in the queue.
        if (count <= 0) {
            AddNotification(notification);
        } else {
            // A queued notification has no parent yet, so it is kept alive across scene loads
            // while it waits.
            DontDestroyOnLoad(notification.gameObject);
            queue.Enqueue(notification);
        }
    }

    public void AddNotification(Notification notification) {
        if (notification == null) {
            return;
        }

        Open();
        notification.gameObject.Activate();
        // Passing false keeps the prefab's local layout under the panel, and SetAsFirstSibling
        // puts the newest first in the child order.
        notification.transform.SetParent(transform, false);
        notification.transform.SetAsFirstSibling();
        // This subscription is how closing this notification pulls in the next queued one or
        // closes the panel.
        notification.onClose += OnNotificationClose;
        notification.OnShown();
    }

    /// <summary>
    /// ShowError, ShowSuccess and ShowMessage differ only in prefab; each shows its instance at
    /// once, bypassing the queue.
    /// </summary>
    public Notification ShowError(string messageKey) {
        var notification = Object.Instantiate(errorNotification);
        notification.SetTextKey(messageKey);
        AddNotification(notification);
        return notification;
    }

    public Notification ShowSuccess(string messageKey) {
        var notification = Object.Instantiate(successNotification);
        notification.SetTextKey(messageKey);
        AddNotification(notification);
        return notification;
    }

    public Notification ShowMessage(string messageKey) {
        var notification = Object.Instantiate(defaultNotification);
        notification.SetTextKey(messageKey);
        AddNotification(notification);
        return notification;
    }

    /// <summary>
    /// Shows the daily challenge complete message and starts a new daily challenge.
    /// </summary>
    public Notification ShowDailyChallengeComplete() {
        var notification = Object.Instantiate(dailyChallengeCompleteNotification);
        // Clears both parameters of the completion text before the notification is shown.
        notification.transform.Find("view").Find("challenge complete text").GetComponent<TextLocalizer>().SetParameters("", "");
        var save = Storage.instance.save;
        // Description and reward are read here, before NewDailyChallenge replaces the challenge in
        // the save.
        notification.SetTextKey(save.dailyChallenge.descriptionKey, save.dailyChallenge.descriptionParams);
        // Keeps the finished challenge's reward, since the save holds a new challenge by the click.
        var reward = save.dailyChallenge.reward;
        notification.onClick += () => {
            if (reward is ChallengeRewardChest) {
                var rewardChest = (ChallengeRewardChest)reward;
                ChestManager.instance.StartShowingChests(rewardChest.type == Chest.Type.Legend, null, autoSpin: true);
            }
        };
        // Queued, so it waits behind any visible notification.
        Singleton<NotificationPanel>.instance.QueueNotification(notification);

        // Must follow the reads above; done earlier, the notification would describe and reward
        // the new challenge.
        save.NewDailyChallenge();

        return notification;
    }

    public void Close() {
        FinishFade();

        canvasGroup.interactable = false;
        // Fades alpha from 1 to 0; input is disabled first so nothing is clicked during the fade.
        fade = new Tween(new FloatValueUpdater(1.0f, 0.0f, (alpha) => {
            canvasGroup.alpha = alpha;
        }), fadeOutDuration, null, () => {
            // On completion every active child notification is destroyed and the panel hidden;
            // queued ones stay in the queue.
            Notification[] notifications = GetComponentsInChildren<Notification>();
            foreach (Notification notification in notifications) {
                Destroy(notification.gameObject);
            }
            this.gameObject.Deactivate();
        }, false);
        RealtimeStepper.instance.Add(fade);
        fade.dontRemoveOnLoad = true;
    }

    private void FinishFade() {
        // Finishing rather than dropping the tween lets its end step run, e.g. Close's cleanup
        // before a new Open begins.
        if (fade != null && fade.isRunning) {
            fade.Finish();
        }
    }

    #endregion

    #region Events

    private void OnNotificationClose() {
        // Moves in one queued notification only when none is still visible; e.g. two queued and
        // none shown: one is dequeued, count becomes 1, and Close is skipped.
        if (queue.Count > 0 && count == 0) {
            AddNotification(queue.Dequeue());
        }

        // Count is still 0 here only when the queue was empty too.
        if (count <= 0) {
            Close();
        }
    }

    #endregion

    void OnDestroy() {
        // Each child is unsubscribed before it is destroyed, so its close event no longer calls
        // back into this panel.
        FinishFade();
        if (transform != null) {
            var notifications = transform.GetComponentsInChildren<Notification>();
            foreach (Notification notification in notifications) {
                notification.onClose -= OnNotificationClose;
                Destroy(notification.gameObject);
            }
        }

        OSNotificationManager.OnNotificationReceived -= OnOSNotificationReceived;
    }

    void OnOSNotificationReceived(OSNotificationManager.OSNotification osNotification) {
        if (osNotification.notificationType == OSNotificationManager.OSNotificationType.DailyChallenge) {
            // Shown at once rather than queued; other OS notification types are ignored.
            AddNotification(Instantiate(dailyChallengeNotification));
        }
    }
}
