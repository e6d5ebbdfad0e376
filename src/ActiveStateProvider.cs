/*
 * Each frame, Update checks whether the watched behaviour's object is active in the hierarchy and
 * whether the behaviour is enabled, and passes the combined result to a Toggler. The Toggler's
 * callback raises onActivate for true and onDeactivate for false.
 */
using System;
using UnityEngine;

public class ActiveStateProvider : MonoBehaviour
{
    public Behaviour behaviour;
    public bool checkActive = true;
    public bool checkEnabled = true;

    private Toggler toggler; 

    public event Action onActivate;
    public event Action onDeactivate;

    void Start ()
    {
        toggler = new Toggler(delegate(bool toggled) {
        
            if (toggled && onActivate != null)
                onActivate();

            else if (!toggled && onDeactivate != null)
                onDeactivate();
        
        }, true);
    }

	void Update ()
	{
        // A check that is switched off counts as passed, so with both flags false the value sent
        // is always true.
        bool active = !checkActive || behaviour.gameObject.activeInHierarchy;
        bool enabled = !checkEnabled || behaviour.enabled;

        toggler.SetToggled(active && enabled);
	}
}
