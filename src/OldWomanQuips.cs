/*
 * Picks the shop keeper's spoken lines for shop visits, purchases and watched adverts. In English
 * it loads newline-separated text assets from Resources under "old woman quips/", chosen by visit
 * type or a random roll, and steps through each asset's lines in order. Other languages cycle
 * fixed lists of localisation keys instead. Rotation positions are held in static state, so they
 * carry over between shop instances for as long as the app runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class OldWomanQuips : MonoBehaviour
{
	private const string quipsPathFormat = "old woman quips/{0}";
	private static Dictionary<string, int> englishPathIndices = new Dictionary<string, int>();

	/// <summary>
	/// Each list keeps its own position, so the three general keys come out 1, 2, 3, 1 and so on.
	/// </summary>
	private static i18nQuipList i18nQuipsGeneral = new i18nQuipList(new string[]
	{
		"shop_quip_general1",
		"shop_quip_general2",
		"shop_quip_general3",
	});

	private static i18nQuipList i18nQuipsFirstVisit = new i18nQuipList(new string[]
	{
		"shop_quip_first_visit1",
		"shop_quip_first_visit2",
	});

	private static i18nQuipList i18nQuipsQuickReturn = new i18nQuipList(new string[]
	{
		"shop_quip_quick_return1",
		"shop_quip_quick_return2",
		"shop_quip_quick_return3",
		"shop_quip_quick_return4",
	});

	private static i18nQuipList i18nQuipsPurchase = new i18nQuipList(new string[]
	{
		"shop_quip_purchase1",
		"shop_quip_purchase2",
		"shop_quip_purchase3",
	});

	private static i18nQuipList i18nQuipsAdWatch = new i18nQuipList(new string[]
	{
		"shop_quip_advert_watch1",
		"shop_quip_advert_watch2",
		"shop_quip_advert_watch3",
	});

    private const char newLine = '\n';

    [SerializeField]
    private float characterQuipProbability = 0.3f;
    [SerializeField]
    private float genderQuipProbability = 0.1f;
	[SerializeField]
	private float weaponQuipProbability = 0.2f;

	private bool english
	{
		get
		{
			return i18n.instance.language == SystemLanguage.English;
		}
	}

    public string GetQuip(Player player, ShopScene.VisitType visitType)
    {
        if (english)
        {
            return GetQuipEnglish(player, visitType);
        }

        return GetQuipI18n(player, visitType);
    }

	/// <summary>
	/// Only Normal visits reach the random roll; the other visit types take their fixed asset
	/// first.
	/// </summary>
	private string GetQuipEnglish(Player player, ShopScene.VisitType visitType)
    {
		string quipsPath = "all";

		// The order of checks represents the order of the quip's precedence.
		if (visitType == ShopScene.VisitType.FirstTime)
		{
			quipsPath = "first_visit";
		}
		else if (visitType == ShopScene.VisitType.AdvertAvailable)
		{
			quipsPath = "advert_available";
		}
		else if (visitType == ShopScene.VisitType.QuickReturn)
		{
			quipsPath = "quick_return";
		}
		else
		{
	        // Time for a bit of lootery.
	        float rand = UnityEngine.Random.value;

			// With the defaults 0.3 and 0.1, a roll below 0.3 picks the character's own asset, 0.3
			// up to 0.4 the gender asset, and anything higher keeps "all".
			if (rand < characterQuipProbability)
			{
				quipsPath = "characters/" + player.characterName.ToLower();
			}
			else if (rand >= characterQuipProbability && rand < characterQuipProbability + genderQuipProbability)
			{
				// A gender other than Male or Female leaves the path at "all".
				switch (player.gender)
				{
				  	case Player.Gender.Male:
						quipsPath = "all_male";
						break;
				  	case Player.Gender.Female:
						quipsPath = "all_female";
						break;
				}
			}
		}

		return GetQuipEnglish(quipsPath);
	}
	
	public string GetPurchaseQuip(bool weapon)
	{
		if (english)
	    {
			string quipsPath = "purchase_quips";
			// A weapon purchase uses the weapon asset only when a second roll falls below
			// weaponQuipProbability (0.2 by default); non-weapon purchases stay on
			// "purchase_quips".
			if (weapon)
			{
		        float rand = UnityEngine.Random.value;
				if (rand < weaponQuipProbability)
				{
					quipsPath = "purchase_weapon_quips";
				}
			}

			return GetQuipEnglish(quipsPath);
		}
		
		return i18nQuipsPurchase.NextQuip();
	}
	
	public string GetAdWatchedQuip()
	{
		if (english)
		{
			return GetQuipEnglish("advert_watched");
		}
		
		return i18nQuipsAdWatch.NextQuip();
	}

	private string GetQuipEnglish(string quipsPath)
	{
		int index = -1;
		if (englishPathIndices.ContainsKey(quipsPath))
		{
			index = englishPathIndices[quipsPath];
		}

		string path = string.Format(quipsPathFormat, quipsPath);
		string allQuipsString = (Resources.Load(path) as TextAsset).text;
		// Splitting on '\n' alone leaves other whitespace, such as a trailing '\r', on each line;
		// the blank test trims, but kept lines are returned untrimmed.
		string[] allQuips = allQuipsString.Split(newLine);
		// Filter out any blank quips.
		List<string> validQuips = new List<string>();
		for (var i = 0; (i < allQuips.Length); i++)
		{
			if (!string.IsNullOrEmpty(allQuips[i].Trim()))
			{
	          	validQuips.Add(allQuips[i]);
			}
		}

		if (validQuips.Count > 0)
		{
	        // The same quip wouldn't be selected twice in a row
			index = (index + 1) % validQuips.Count;
			// Example: with three valid lines, successive calls store and return 0, 1, 2, 0. If
			// the asset shrinks, the modulo keeps the stored index in range.
			englishPathIndices[quipsPath] = index;
			return validQuips[index];
		}

		// An asset with no non-blank lines yields null and leaves the stored index unchanged.
		return null;
	}

	/// <summary>
	/// AdvertAvailable and Normal both fall through to the general list; only the first-visit quip
	/// gets the closing string appended after a space.
	/// </summary>
	private string GetQuipI18n(Player Player, ShopScene.VisitType visitType)
    {
		switch (visitType)
		{
			case ShopScene.VisitType.FirstTime:
				return i18nQuipsFirstVisit.NextQuip() + " " + i18n.GetString("shop_quip_first_visit_end");
			case ShopScene.VisitType.QuickReturn:
				return i18nQuipsQuickReturn.NextQuip();
		}

		return i18nQuipsGeneral.NextQuip();
    }

	private class i18nQuipList
	{
		public i18nQuipList(string[] quipKeys)
		{
			this.quipKeys = quipKeys;
		}

		public string NextQuip()
		{
			// The key at the current index is read before the index advances, so the first call
			// returns the first key.
			string quipKey = quipKeys[MathUtils.Mod(index, quipKeys.Length)];
			index = MathUtils.Mod(index + 1, quipKeys.Length);
			return i18n.GetString(quipKey);
		}

		private int index { get; set; }
		public string[] quipKeys { get; private set; }
	}
}
