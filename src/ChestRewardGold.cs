/*
 * Displays and grants a gold chest reward. UpdateText formats the amount, with the tier name in
 * front for non-Common tiers, and picks the icon sprite. ApplyToSave deposits the amount into the
 * save.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardGold : ChestReward {
	[SerializeField] private Image image;
	[SerializeField] private Sprite[] icons;

	private const string GOLD_REWARD_COMMON_FORMAT = "{0} {1}!";
	private const string GOLD_REWARD_FORMAT = "{0} {1} {2}!";

	protected override void UpdateText () {
		base.UpdateText();

		if (data == null) {
			return;
		}

		// Assumes data is a ChestRewardGoldData; any other type makes d null.
		var d = data as ChestRewardGoldData;
		var gold = d.goldAmount.ToString();
		if (data.tier == ChestReward.Tier.Common) {
			text.text = string.Format(GOLD_REWARD_COMMON_FORMAT, gold, i18n.GetString("gold"));
		} else {
			text.text = string.Format(GOLD_REWARD_FORMAT, data.tier.ToString(), gold, i18n.GetString("gold"));
		}

		// iconIndex must be a valid index into icons, or this throws.
		image.sprite = icons[d.iconIndex];
	}

	protected override void ApplyToSave (Save save) {
		save.Deposit((data as ChestRewardGoldData).goldAmount, true, false);
	}
}
