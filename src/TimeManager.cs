/*
 * Singleton that fades Time.timeScale with a tween added to a serialized stepper, which the
 * stepper property exposes. Only one fade is kept: starting a new one stops the one still running.
 */
using UnityEngine;
using BelriNia;

public class TimeManager : Singleton<TimeManager>
{
    public Stepper stepper
    {
        get { return ignoreTimescaleStepper; }
    }

    #region Variables

    [SerializeField]
    Stepper ignoreTimescaleStepper;

    Tween timescaleFade;

    #endregion

    #region Public Methods

    public void TimescaleFromTo(float from, float to, float duration, Ease ease = null, System.Action onComplete = null, bool interruptFiresOnComplete=false)
    {
        // Stopping first keeps two tweens from writing Time.timeScale at once;
        // interruptFiresOnComplete is passed straight to Stop for the interrupted fade.
        if (timescaleFade != null && timescaleFade.isRunning) { timescaleFade.Stop(interruptFiresOnComplete); }

        timescaleFade = new Tween(new FloatValueUpdater(from, to, newValue => Time.timeScale = newValue), duration, ease, onComplete, false);
        ignoreTimescaleStepper.Add(timescaleFade);
        ignoreTimescaleStepper.RetainAfterComplete(timescaleFade);
    }

    public void TimescaleTo(float to, float duration, Ease ease=null, System.Action onComplete = null, bool interruptFiresOnComplete = false)
    {
        // Starts from the current Time.timeScale, so a fade begun mid-fade carries on from
        // wherever the interrupted one left it.
        TimescaleFromTo(Time.timeScale, to, duration, ease, onComplete, interruptFiresOnComplete);
    }
    #endregion
}
