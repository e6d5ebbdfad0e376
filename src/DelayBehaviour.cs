/*
 * A countdown timer. Action arms it with a duration and an optional callback. Update subtracts
 * deltaTime until the remaining time reaches zero, then marks it complete and invokes the callback
 * once.
 */
using System;
using UnityEngine;

public class DelayBehaviour : MonoBehaviour
{
    public bool isComplete { get { return complete; } }
    public bool running { get { return started && !complete; } }
    /// <summary>
    /// Remaining time as a fraction of the armed duration; for example, 3 of 4 seconds left reads
    /// 0.75.
    /// </summary>
    public float secondsNormalized { get { return seconds / initialSeconds; } set { seconds = value * initialSeconds; } }

    private Action action;
    private float seconds;
    private bool started;
    private bool complete;
    private float initialSeconds;

    public void Action(float seconds, Action action = null)
    {
        this.action = action;
        this.seconds = seconds;
        this.initialSeconds = seconds;
        this.started = true;
        this.complete = false;
    }

    void Update()
    {
        if (complete || !started)
            return;

        seconds -= Time.deltaTime;

        if (seconds <= 0)
        {
            complete = true;

            if (action != null)
                action();
        }
    }

    public void Reset(float seconds = -1f)
    {
        complete = false;

        // Zero or negative values, including the default -1, fall back to the originally armed
        // duration. The callback is kept.
        if (seconds > 0f)
            this.seconds = seconds;
        else
            this.seconds = initialSeconds;
    }

    public void Stop()
    {
        // Ends the countdown without invoking the callback.
        complete = true;
    }

    public void Finish()
    {
        // Sets the remaining time to zero, so the callback fires on the next Update, but only once
        // the timer has been started.
        seconds = 0f;
    }
}
