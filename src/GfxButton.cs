/*
 * Button that steps through graphics quality levels, showing the current level's icon each frame.
 * It either wraps around or ping-pongs between the lowest and highest icon. Choosing High first
 * queues a warning notification and applies the level only if that notification is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GfxButton : MonoBehaviour {
	[SerializeField] private Image image;
	[SerializeField] private Sprite[] icons;

	[SerializeField] private Notification highGfxWarningNotification;

	[SerializeField] private bool pingPong = true;
	private bool reverse = true;

	private void Next () {
		var currLevel = SettingsPanel.GetGFXLevel();
		var nextLevel = 0;

		if (pingPong) {
			// With three icons and ping-pong, repeated presses go 0,1,2,1,0,1. Because reverse
			// starts true, the first press at level 0 flips it and steps up.
			if (!reverse && currLevel + 1 >= icons.Length) {
				reverse = true;
			} else if (reverse && currLevel - 1 < 0) {
				reverse = false;
			}
			nextLevel = reverse ? currLevel - 1 : currLevel + 1;
		} else {
			nextLevel = MathUtils.Mod(currLevel + 1, icons.Length);
		}

		// Dismissing the warning sets reverse, so the next press steps back down instead of
		// offering High again.
		if (nextLevel == (int)QualityLevel.High) {
			var notif = Object.Instantiate(highGfxWarningNotification);
			notif.SetTextKey("notification_high_graphics_warning");
			notif.onClick += delegate {
				Singleton<SettingsPanel>.instance.SetGFXLevel(nextLevel);
			};
			notif.onCloseClick += delegate {
				reverse = true;
			};
			Singleton<NotificationPanel>.instance.QueueNotification(notif);
		} else {
			Singleton<SettingsPanel>.instance.SetGFXLevel(nextLevel);
		}
	}

	private void Update () {
		// The saved graphics level must be a valid index into icons.
		image.sprite = icons[SettingsPanel.GetGFXLevel()];
	}

	public void OnClick () {
		Next();
	}
}
