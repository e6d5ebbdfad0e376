using System;

// Offers found chests for an advert (Click) or for the remove-ads purchase (RemoveAdsClick).
public class UnlockChestNotification : Notification {
	public event Action onRemoveAdsClick;

	// Watching the advert answers the prompt, so it closes and the unlocked chests can follow.
	public override void Click () {
		base.Click();
		Close();
	}

	public void RemoveAdsClick () {
		if (onRemoveAdsClick != null) onRemoveAdsClick();
	}
}
