using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

// Owns the one Save: a BinaryFormatter file under persistentDataPath, with a copy in the signed-in
// player's cloud saved games.
public class Storage : Singleton<Storage> {
	private const string FILE_NAME = "save.dat";
	private const string CLOUD_SAVE_NAME = "save";
	private const int SAVE_VERSION = 1;

	private Save _save;
	public Save save { get { return _save; } }
	public static event Action onSaveRestoreComplete;

	private static string path { get { return Path.Combine(Application.persistentDataPath, FILE_NAME); } }

	protected override void Awake () {
		base.Awake();
		_save = File.Exists(path) ? Deserialize(File.ReadAllBytes(path)) : null;
		if (_save == null) {
			_save = NewSave();
		}
	}

	// The flags are cleared before serializing, so a loaded save has nothing left to write.
	public void Write () {
		_save.OnPersist();
		byte[] data;
		using (var stream = new MemoryStream()) {
			new BinaryFormatter().Serialize(stream, _save);
			data = stream.ToArray();
		}
		File.WriteAllBytes(path, data);
		if (Social.localUser.authenticated) {
			var update = new SavedGameMetadataUpdate.Builder().WithUpdatedDescription(new SaveMeta(SAVE_VERSION, _save).description).Build();
			OpenCloudSave(meta => PlayGamesPlatform.Instance.SavedGame.CommitUpdate(meta, update, data, delegate { }));
		}
	}

	public void Reset () {
		_save = NewSave();
		Write();
	}

	// Keeps the better copy and writes it, so the local file and the cloud copy agree; a missing or
	// unreadable cloud copy counts as the worse one.
	public void RestoreFromCloud () {
		if (!Social.localUser.authenticated) {
			return;
		}
		OpenCloudSave(meta => PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(meta, (status, data) =>
			Restore(status == SavedGameRequestStatus.Success && data.Length > 0 ? Deserialize(data) : null, meta)));
	}

	private void Restore (Save cloudSave, ISavedGameMetadata meta) {
		// Save.CompareTo ranks adsRemoved first, which the cloud description does not carry; on a
		// tie the description's version decides.
		int result = cloudSave == null ? -1 : cloudSave.CompareTo(_save);
		if (result == 0) {
			result = new SaveMeta(meta).CompareTo(new SaveMeta(SAVE_VERSION, _save));
		}
		if (result > 0) {
			Debug.Log("[Storage] Restoring the cloud save " + cloudSave + " over " + _save);
			cloudSave.UpdateTo1_1();
			_save = cloudSave;
		}
		if (result != 0) {
			Write();
		}
		if (result > 0 && onSaveRestoreComplete != null) onSaveRestoreComplete();
	}

	// Opens the player's cloud saved game and hands it on; one that does not open is left alone.
	private static void OpenCloudSave (Action<ISavedGameMetadata> opened) {
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(CLOUD_SAVE_NAME, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseMostRecentlySaved, (status, meta) => {
				if (status == SavedGameRequestStatus.Success) {
					opened(meta);
				}
			});
	}

	private static Save Deserialize (byte[] data) {
		try {
			using (var stream = new MemoryStream(data)) {
				return (Save)new BinaryFormatter().Deserialize(stream);
			}
		} catch (Exception e) {
			Debug.LogError("[Storage] Unable to read a save: " + e);
			return null;
		}
	}

	// A new save holds the starting challenges and reveals every character that none of them
	// rewards, so a new player can unlock a first character.
	private static Save NewSave () {
		var newSave = new Save();
		var rewarded = new List<Character>();
		foreach (Challenge challenge in Challenges.STARTING_CHALLENGES) {
			newSave.AddChallenge(challenge);
			if (challenge.reward is CharacterReward) {
				rewarded.Add(((CharacterReward)challenge.reward).character);
			}
		}
		foreach (Character character in Enum.GetValues(typeof(Character))) {
			if (!rewarded.Contains(character)) {
				newSave.RevealCharacter(character);
			}
		}
		return newSave;
	}
}
