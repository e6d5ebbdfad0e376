/*
 * Shows the longest-running active XP boost in a notification. When shown, it builds throwaway
 * reward data from that boost's remaining time and multiplier. It then hands both the data and the
 * boost to the boost view, and a second later stacks the other active XP boosts.
 */
using System;
using UnityEngine;

public class BoostNotification : Notification
{
    [SerializeField]
    private ChestRewardBoost boost;
    
    public override void OnShown()
    {
        base.OnShown();
        
        var save = Storage.instance.save;
        var xpBoost = Boost.GetLongest(save.GetActiveBoosts (Boost.Type.XP));

        if(xpBoost == null)
        {
            return;
        }
        
        var rewardData = ScriptableObject.CreateInstance<ChestRewardBoostData>();
        rewardData.durationHours = (float) (xpBoost.expirationTime - DateTime.Now).TotalHours;
        rewardData.multiplier = xpBoost.multiplier;
        rewardData.type = xpBoost.type;
        // SetBoostData must come first, because it loads the active boost list that SetBoost then
        // removes this boost from.
        boost.SetBoostData (rewardData);
        boost.SetBoost (xpBoost);

        new BelriNia.Delay (1f, () => {
            if(boost != null)
            {
                boost.AnimateTicketStack ();
            }
        });
    }

    private void Update()
    {
        // The boost view destroys itself when a boost expires, and Unity then compares it equal to
        // null, so the notification closes.
        if(boost == null)
        {
            this.Close();
        }
    }
}
