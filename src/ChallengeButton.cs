/*
 * Queues a fresh challenge notification if the daily challenge has started, and a countdown
 * notification otherwise.
 */
using UnityEngine;

public class ChallengeButton : MonoBehaviour {
    [SerializeField] private Notification challengePrefab;
    [SerializeField] private Notification challengeCountdownPrefab;

    public void OnClick() {
        if(Storage.instance.save.dailyChallenge.hasStarted) {
            Singleton<NotificationPanel>.instance.QueueNotification(Instantiate(challengePrefab));
        }
        else {
            Singleton<NotificationPanel>.instance.QueueNotification(Instantiate(challengeCountdownPrefab));
        }
    }
}
