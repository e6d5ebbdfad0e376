/*
 * Shows a boost reward, or an existing boost, as a percentage and a ticket. The shown multiplier
 * starts at 1 and adds the reward's multiplier, then adds each other active boost of that type as
 * a ticket is stacked for it. Once a boost is set, it counts down, and the component destroys
 * itself when that boost or any stacked boost expires.
 */
using System.Collections.Generic;
using BelriNia;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/**
 * Boost Reward from a treasure chest
 **/
public class ChestRewardBoost : ChestReward
{
    [SerializeField]
    private TextLocalizer countdownText;
    [SerializeField]
    private Boost.Type boostType;
    [SerializeField]
    private Image ticketImage;
    [SerializeField]
    private float stackAnimationDuration = 1;
    private const string DESCRIPTION_FORMAT = "{0}%";
    private Boost boost;
    private float multiplier = 1;
    private List<Boost> previousBoosts;
    private ChestRewardBoostData boostData;
		
    public override void Initialize(Save save)
    {
        base.Initialize(save);

        this.text.color = Color.black;
        
        if(this.data != null)
        {
            // Only data assigned from a chest is loaded here; BoostNotification calls SetBoostData
            // itself.
            this.SetBoostData((ChestRewardBoostData) this.data);
        }
    }

    public void SetBoostData(ChestRewardBoostData boostData)
    {
        this.boostData = boostData;
        // Any boost removed later by SetBoost comes out of this list, so SetBoostData must run
        // before SetBoost.
        this.previousBoosts = Storage.instance.save.GetActiveBoosts (boostData.type);
        // The multiplier adds on each call. For example, a multiplier of 0.5 gives 1 + 0.5 = 1.5,
        // which shows as "150%".
        this.multiplier += boostData.multiplier;
        this.UpdateText();
    }

    protected override void UpdateText()
    {
        base.UpdateText();
        // The cast to int cuts off the fraction. For example, 1.255 gives 125.
        var percent = (int) (this.multiplier * 100);
        this.text.text = string.Format (DESCRIPTION_FORMAT, percent);
    }

    protected override void ApplyToSave(Save save)
    {
        // The boost is built from the data's type, its duration in hours and its multiplier.
        // SetBoost takes it out of previousBoosts before it is saved, so it is not stacked as a
        // ticket.
        this.SetBoost (new Boost (this.boostData.type, System.TimeSpan.FromHours (this.boostData.durationHours), this.boostData.multiplier));
        save.AddBoost (this.boost);
        this.AnimateTicketStack ();
    }

    public void SetBoost(Boost boost)
    {
        this.boost = boost;
        this.previousBoosts.Remove (boost);
    }

    public void AnimateTicketStack()
    {
        PlayTicketSound ();
        // The stack animation is split evenly across the previous boosts. For example, 1 s and 4
        // boosts give ticket delays of 0.25, 0.5, 0.75 and 1 s. With no boosts the loop never
        // runs.
        var animationDuration = this.stackAnimationDuration / this.previousBoosts.Count;
        for(int i = 0; i < this.previousBoosts.Count; i++)
        {
            var offsetIndex = i + 1;
            var previousBoost = this.previousBoosts[i];
            new Delay(offsetIndex * animationDuration, () => {
                if(this.ticketImage == null)
                {
                    return;
                }
                // Each extra ticket sits 2 units further left and up and is darkened 25% more. The
                // fourth ticket is lerped all the way to black.
                var newPosition = this.ticketImage.rectTransform.anchoredPosition + new Vector2(-2, 2) * offsetIndex;
                var newColor = Color.Lerp (this.ticketImage.color, Color.black, .25f * offsetIndex);
                // SetAsFirstSibling draws the copy behind the original ticket.
                var newTicket = Instantiate (this.ticketImage, this.ticketImage.rectTransform.parent);
                newTicket.rectTransform.SetAsFirstSibling (); 
                newTicket.rectTransform.anchoredPosition = newPosition;
                newTicket.color = newColor;
                PlayTicketSound ();
                // Each stacked boost adds its multiplier to the shown percentage when its ticket
                // appears.
                this.multiplier += previousBoost.multiplier;
                this.UpdateText ();
            });
        }
    }

    private void PlayTicketSound()
    {
        Singleton<SoundEffects>.instance.PlaySound("key", Camera.main.transform.position);
    }

    private void Update()
    {
        this.countdownText.gameObject.SetActive (this.boost != null);
        
        if(this.boost == null)
        {
            return;
        }

        var timeRemaining = this.boost.timeRemaining;
        var hours = Mathf.FloorToInt ((float) timeRemaining.TotalHours);
        this.countdownText.SetParameters (hours, timeRemaining.Minutes, timeRemaining.Seconds);

        if(this.boost.hasExpired)
        {
            // Destroying this component makes its reference compare equal to null, which is what
            // closes the chest and boost notifications.
            Destroy (this);
            return;
        }
        
        foreach(var previousBoost in this.previousBoosts)
        {
            if(previousBoost.hasExpired)
            {
                Destroy(this);
                return;
            }
        }
    }
}
