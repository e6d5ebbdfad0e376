/*
 * Shows a minutes:seconds countdown for the longest of the XP boosts it is given, and plays a
 * sound when it starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostPanelSimple : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private Boost boost;

    private const string COUNTDOWN_FORMAT = "{0:0}:{1:00}";
       
    public void Initialize(List<Boost> xpBoosts)
    {
        boost = Boost.GetLongest(xpBoosts);
    }

    private void Start()
    {
        Singleton<SoundEffects>.instance.PlaySound("key", Camera.main.transform.position);
    }

    private void Update()
    {
        if(boost == null)
        {
            return;
        }
        
        if(boost.hasExpired)
        {
            text.text = string.Format(COUNTDOWN_FORMAT, 0, 0);
        }
        else
        {
            // Minutes are whole total minutes, not the minute field. For example, 1 h 5 min 3 s
            // left gives 65.05 minutes, which shows as "65:03".
            text.text = string.Format(COUNTDOWN_FORMAT, Mathf.FloorToInt((float)boost.timeRemaining.TotalMinutes), boost.timeRemaining.Seconds);
        }
    }
}
