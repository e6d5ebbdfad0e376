// Stand-in for the publisher's NoodleNewsClient (cross-promotion): no creatives are pending; each call is logged.
using UnityEngine;

public static class NoodleNewsClient
{
    public static void StartSession(string store, bool optOut)
    {
        Debug.Log("[NoodleNews] StartSession store " + store + " optOut " + optOut);
    }

    public static bool HasPendingCreative()
    {
        return false;
    }

    public static void ShowCreative()
    {
        Debug.Log("[NoodleNews] ShowCreative: none pending");
    }

    public static void ShowMoreGames()
    {
        Debug.Log("[NoodleNews] ShowMoreGames");
    }
}
