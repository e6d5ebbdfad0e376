// Stand-in for the publisher's NoodleAdManager (Heyzap wrapper): turns Heyzap's incentivized listener states into one IncentivizedAdResult per ad shown.
using System;
using Heyzap;
using UnityEngine;

public static class NoodleAdManager
{
    public enum IncentivizedAdResult
    {
        Failed = 0,
        Skipped = 1,
        Viewed = 2,
        Complete = Viewed
    }

    public static HZIncentivizedAd.AdDisplayListener _heyzapIncentivzedListener = OnIncentivizedAdState;

    static Action<IncentivizedAdResult> pendingResult;

    public static bool IsIncentivizedAdReady()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public static void ShowIncentivizedAd(string tag, Action<IncentivizedAdResult> onComplete)
    {
        Debug.Log("[NoodleAdManager] ShowIncentivizedAd " + tag);
        if (!IsIncentivizedAdReady())
        {
            if (onComplete != null) onComplete(IncentivizedAdResult.Failed);
            return;
        }
        pendingResult = onComplete;
        HZIncentivizedAd.SetDisplayListener(_heyzapIncentivzedListener);
        HZIncentivizedAd.Show();
    }

    static void OnIncentivizedAdState(string state, string tag)
    {
        Debug.Log("[NoodleAdManager] incentivized ad " + state + " (" + tag + ")");
        switch (state)
        {
            case "incentivized_result_complete": Report(IncentivizedAdResult.Viewed); break;
            case "incentivized_result_incomplete": Report(IncentivizedAdResult.Skipped); break;
            case "failed": Report(IncentivizedAdResult.Failed); break;
        }
    }

    static void Report(IncentivizedAdResult result)
    {
        Action<IncentivizedAdResult> callback = pendingResult;
        pendingResult = null;
        if (callback != null) callback(result);
    }
}
