using System;

// Offers found chests for an advert (Click) or for the remove-ads purchase (RemoveAdsClick).
public class UnlockChestNotification : Notification {
	public event Action onRemoveAdsClick;

	public void RemoveAdsClick () {
		if (onRemoveAdsClick != null) onRemoveAdsClick();
	}
}
