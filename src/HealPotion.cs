/*
 * Heals the player by a fraction of the lifebar, then shows the lifebar highlight and fades it
 * from highlightColor to transparent over highlightDuration before hiding it, and completes the
 * buff at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealPotion : Buff {

	[SerializeField]
	[Range(0f, 1f)]
	private float amount;

	[SerializeField]
	private Color highlightColor = Color.green;

	[SerializeField]
	private float highlightDuration = 2f;

	public override void Use(Player player) {
		base.Use(player);
		player.lifebar.AddAmount(amount);

		Image highlight = player.lifebar.highlight;
		XGameObject.Activate(highlight.gameObject);
		new BelriNia.Tween(new BelriNia.ColorValueUpdater(highlightColor, XColor.GetTransparent(highlightColor), color => {
			// The null checks cover a highlight destroyed while the tween still runs.
			if (highlight != null) highlight.color = color;
		}), highlightDuration, null, () => {
			if (highlight != null) XGameObject.Deactivate(highlight.gameObject);
		});

		OnComplete();
	}

}
