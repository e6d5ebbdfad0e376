/*
 * Shows a fading description panel in three modes. The first is a plain message that hides after a
 * delay and has no buttons. The second is a reset warning with a confirm action. The third
 * describes a purchasable item with its cost. Each Show cancels a pending auto-hide. Showing the
 * same reset warning or the same item again only finishes the text animation. Confirm either pays
 * for the item and then runs the stored action, or runs the stored action directly when no item is
 * set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BelriNia;

/**
 * Displays the description of a Purchasable
 **/
public partial class SkillTreeConfirmation : MonoBehaviour 
{
	[SerializeField]
	private Button cancelButton;
	[SerializeField]
	private Button confirmButton;
	[SerializeField]
	private GameObject buttonContainer;
	[SerializeField]
	private TextAnimator description;
	[SerializeField]
	private Text cost;
	[SerializeField]
	private Transform soundPosition;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private GameObject costPanel;
	[SerializeField]
	private GameObject checkImage;
	
	private Save save;
	private Purchasable purchasable;
	private Action onConfirm;
	private Tween fade;
	private Delay hideDelay;


	/// <summary>
	/// The hide timer starts only once the text animation ends. Any negative hideAfter keeps the
	/// message up until Hide is called.
	/// </summary>
	public void Show(string text, float hideAfter = 5) 
	{
		if(text == null)
		{
			return;
		}

		XGameObject.Deactivate(buttonContainer);
		
		if(hideDelay != null && hideDelay.isRunning)
		{
			hideDelay.Stop (false);
		}

		description.SetText(text, () => {
			if(hideAfter >= 0)
			{
				hideDelay = new Delay(hideAfter, () => {
					this.Hide ();
				});
			}
		});
		// Clearing the item makes a later Show of the same item run in full, and makes Confirm
		// take the action-only path.
		save = null;
		purchasable = null;
		XGameObject.Activate(gameObject);
		Fade(0, 1);
	}

	public void ShowReset(Action onConfirm)
	{
		XGameObject.Activate(buttonContainer);
		
		if(hideDelay != null && hideDelay.isRunning)
		{
			hideDelay.Stop (false);
		}

		var text = i18n.GetString("shop_reset_warning");
		// A second request while the warning is already showing just finishes the animation and
		// keeps the earlier onConfirm.
		if (description.GetIntendedText().Equals(text)) 
		{
			this.FinishAnimatedText();
			return;
		}

		save = null;
		purchasable = null;
		this.onConfirm = onConfirm;

		XGameObject.Activate(cancelButton.gameObject);
		XGameObject.Activate(confirmButton.gameObject);

		XGameObject.Activate(checkImage);
		XGameObject.Deactivate(costPanel);

		Singleton<SoundEffects>.instance.PlaySound("upgrade view", this.soundPosition.position);

		description.SetText(text);
		// The reset shows a cost of 50, but Confirm deducts nothing on this path; the callback
		// runs as is.
		this.cost.text = 50.ToString();
		XGameObject.Activate(gameObject);
		Fade(0, 1);
	}
	
	
	/**
	 * Displays a Purchasable's description
	 * @param save - the save the purchasable is for
	 * @param purchasable - the purchasable to describe
	 **/
	public void Show(Save save, Purchasable purchasable, Action onConfirm, bool showConfirmButton = true) 
	{
		XGameObject.Activate(buttonContainer);
		
		if(hideDelay != null && hideDelay.isRunning)
		{
			hideDelay.Stop (false);
		}

		// Repeating a request for the same save and item only finishes the text, and the new
		// onConfirm is not stored.
		if(this.save == save && this.purchasable == purchasable) 
		{
			this.FinishAnimatedText();
			return;
		}
		
		this.save = save;
		this.purchasable = purchasable;
		this.onConfirm = onConfirm;

		XGameObject.Activate(cancelButton.gameObject);
		confirmButton.gameObject.SetActive(showConfirmButton);

		XGameObject.Deactivate(checkImage);
		XGameObject.Activate(costPanel);

		Singleton<SoundEffects>.instance.PlaySound("upgrade view", this.soundPosition.position);
		
		description.SetText(purchasable.description);
		this.cost.text = purchasable.purchaseCost.ToString();

		XGameObject.Activate(gameObject);
		Fade(0, 1);
	}


	
	public void Hide()
	{
		if(this.gameObject.activeSelf)
		{
			this.FadeOut(0.2f);
		}
		// The state is cleared even when the panel was already inactive, so a later Confirm has no
		// action to run.
		save = null;
		purchasable = null;
		onConfirm = null;
		description.Reset();
		Singleton<SoundEffects>.instance.PlaySound("upgrade view", this.soundPosition.position);
	}


	private void Fade(float fromAlpha, float toAlpha, float duration = 1, Action onComplete = null) 
	{
		// A running fade is stopped first so two tweens do not both set the canvas alpha.
		if(fade != null && fade.isRunning)
		{
			fade.Stop ();
		}

		fade = new Tween(new FloatValueUpdater(fromAlpha, toAlpha, (alpha) => {
			this.canvasGroup.alpha = alpha;
		}), duration, onComplete: onComplete);
	}

	public void Confirm()
	{
		if(purchasable != null)
		{
			// Nothing happens if the save cannot afford the cost. The sound, the deduction, the
			// logging and onConfirm then all wait for a later call.
			if(!this.save.CanAfford(this.purchasable.purchaseCost))
			{
				return;
			}

			Singleton<SoundEffects>.instance.PlaySound("upgrade purchase", this.soundPosition.position);

			save.Deduct(purchasable.purchaseCost);
            Analytics.LogCoinsSpent(purchasable);
            onConfirm();
		}
		else
		{
			onConfirm();
		}
	}
	
	public void FinishAnimatedText()
	{
		this.description.Finish();
	}
}
