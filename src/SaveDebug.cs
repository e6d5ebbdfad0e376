/*
 * Debug actions that change the shared save held by Storage.instance and then call Write to store
 * it, some also reloading or switching scenes afterward. The unlock actions walk every value of
 * the Character enum, revealing and adding each one, and UnlockAllSkins also grants every skin
 * found in that character's legend chest rewards resource folder.
 */
using UnityEngine;
using System;

public class SaveDebug : MonoBehaviour 
{
	[SerializeField]
	private ChestNotification chestNotification;

	public void AddCurrency (int amount)
	{
		Storage.instance.save.Deposit (amount, false, true);
		Storage.instance.Write ();
	}

	public void AddXp (int amount)
	{
		Storage.instance.save.GetCurrentCharacter ().AddXp (amount);
		Storage.instance.Write ();
	}

	/// <summary>
	/// Resets storage, marks the tutorial done, restores normal time scale and reloads the current
	/// scene.
	/// </summary>
	public void ResetSaveFile()
	{
		Storage.instance.Reset ();
		Storage.instance.save.completedTutorial = true;
		Storage.instance.Write ();

		Time.timeScale = 1;
		App.ReloadScene ();
	}

	public void Reload ()
	{
		App.LoadScene (BaseScene.Scene.CharacterSelect, false);
	}

	public void RevealAllCharacters ()
	{
		Save save = Storage.instance.save;

		var characters = Enum.GetValues(typeof( Character ));
		foreach (Character character in characters) {
			save.RevealCharacter (character);
		}

		Storage.instance.Write ();
	}

	public void UnlockAllCharacters ()
	{
		Save save = Storage.instance.save;

		var characters = Enum.GetValues(typeof( Character ));
		foreach (Character character in characters) {
			save.RevealCharacter (character);
			save.AddCharacter (character);
		}

		Storage.instance.Write ();
	}

	public void UnlockAllSkins() {
		Save save = Storage.instance.save;

		var characters = Enum.GetValues (typeof(Character));
		foreach (Character character in characters) {
			save.RevealCharacter (character);
			save.AddCharacter (character);
			var stats = save.GetCharacter (character);
			var skinPath = "legend chest rewards/skins/" + character;
			var rewards = Resources.LoadAll<ChestRewardSkinData> (skinPath);
			foreach (var reward in rewards) {
				stats.AddSkin(reward.skin.name);
			}
		}

		Storage.instance.Write ();
	}
		
	/// <summary>
	/// Sets previousPortalNotification to -1 and opens levels 0 through difficulty, then loads the
	/// Main scene.
	/// </summary>
	public void GrantPortals(int difficulty) {
		var save = Storage.instance.save;
		save.previousPortalNotification = -1;
		save.SetHighestPortalAccess (difficulty);
		Storage.instance.Write ();

		App.LoadScene (BaseScene.Scene.Main, false);
	}
		
	/// <summary>
	/// In the Main scene only the player's collected chest count rises, by one, whatever count is;
	/// elsewhere count legend chests are added, stored and shown through ChestManager.
	/// </summary>
	public void OpenChests(int count) {
		if (BaseScene.currentScene == BaseScene.Scene.Main) {
			var player = FindObjectOfType<Player> ();
			if (player != null) {
				player.chestsCollected = player.chestsCollected + 1;
			}
		} else {
			Storage.instance.save.AddLegendChests(count);
			Storage.instance.Write ();
			Singleton<ChestManager>.instance.StartShowingChests (true, null, false);
		}
	}
}
