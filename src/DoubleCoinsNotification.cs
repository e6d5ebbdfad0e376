/// <summary>
/// Notification type for double coins, adding a SetValues call that takes a character name and coin
/// count.
/// </summary>
public class DoubleCoinsNotification : Notification {
	public void SetValues (string characterName, int coins) {
	}
}
