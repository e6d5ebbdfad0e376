/// <summary>
/// Free-chest notification: showing it records in the save that the player was notified; clicking
/// opens the shop with chests shown; closing logs whether it was clicked or dismissed.
/// </summary>
public class FreeChestNotification : Notification {
	public override void OnShown () {
		base.OnShown();
		Storage.instance.save.notifiedOfFreeChest = true;
	}
	public override void Click () {
		base.Click();
		ShopScene.SHOW_CHESTS_ON_START = true;
		App.LoadScene(BaseScene.Scene.Shop, false);
	}
	public override void Close () {
		base.Close();
		Analytics.LogNotification("free_shop_chest", clicked ? "clicked" : "closed");
	}
}
