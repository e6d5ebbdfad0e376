using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Common
    {
        // The chest manager and the chest notifications it shows.
        static void Chests(Transform parent)
        {
            Build.Add<ChestManager>(Build.Obj("chest manager", parent), ("durationCurve", AnimationCurve.Linear(0, 9, 1, 3)));
        }
    }
}
