/*
 * Summarizes a save as its version and lifetime currency collected and spent, packed into a
 * description string of the form version_collected_spent, e.g. 3_1200_400. One constructor reads
 * that string back from Google Play Games saved-game metadata, the other copies the totals from a
 * Save, and CompareTo ranks by version, then collected, then spent, with null ranking lowest.
 */
using System;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class SaveMeta : IComparable<SaveMeta>
{
	public const string LOCAL_SAVE_ID = null;

	private const char SEPARATOR = '_';

	private int version;
	private long lifetimeCurrencyCollected, lifetimeCurrencySpent;

	public SaveMeta(ISavedGameMetadata googleSaveMeta)
	{
		id = googleSaveMeta.Filename;
		string description = googleSaveMeta.Description;
		// An empty or "(null)" description leaves the version and both totals at zero.
		if (string.IsNullOrEmpty (description) || description == "(null)" || description == null) {
			return;
		}
		// Parsing stops at the first bad component and logs it; components parsed before it keep
		// their values, and missing trailing components stay zero.
		try {
			string[] components = description.Split (SEPARATOR);
			if (components.Length > 0) {
				version = int.Parse (components [0]);
			}
			if (components.Length > 1) {
				lifetimeCurrencyCollected = long.Parse (components [1]);
			}
			if (components.Length > 2) {
				lifetimeCurrencySpent = long.Parse (components [2]);
			}
		} catch (Exception e) {
			Debug.LogError ("Unable to parse googleSaveMeta: " + description + ", " + e);
		}

	}

	public SaveMeta(int version, Save save)
	{
		this.version = version;
		lifetimeCurrencyCollected = save.lifetimeCurrencyCollected;
		lifetimeCurrencySpent = save.lifetimeCurrencySpent;
	}

	public string id { get; private set; }

	public string description {
		get {
			return String.Format ("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}", version, lifetimeCurrencyCollected, lifetimeCurrencySpent);
		}
	}

	public int CompareTo (SaveMeta other)
	{
		int result = 0;
		if (other == null) {
			result = 1;
		} else {

			result = version.CompareTo (other.version);

			if (result == 0)
				result = lifetimeCurrencyCollected.CompareTo (other.lifetimeCurrencyCollected);

			if (result == 0)
				result = lifetimeCurrencySpent.CompareTo (other.lifetimeCurrencySpent);
		}

		return result;
	}

	public override string ToString ()
	{
		return string.Format ("[SaveMeta: version={0}, id={1}, description={2}, lifetimeCurrencyCollected={3}, lifetimeCurrencySpent={4}]", version, id, description, lifetimeCurrencyCollected, lifetimeCurrencySpent);
	}
}
