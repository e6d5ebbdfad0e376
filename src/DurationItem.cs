using UnityEngine;
using BelriNia;

public class DurationItem : RetainedItem
{
    [SerializeField]
    protected float duration = 10;
    [SerializeField]
    private string stopSound; 

    private Delay timer;
	private Stepper _stepper;

    public override void Use(Player player)
    {
        base.Use(player);
        // Parents to the player so the item follows it and goes with it.
        transform.SetParent(player.transform, true);

		_stepper = stepper;
		// The timer is created from duration as it is at this moment, so subclasses must set
		// duration before calling this. It steps on that stepper only (autoStep off).
		timer = new Delay(duration, OnComplete, false);
        _stepper.Add(timer);

        // Player death finishes the timer, which ends the effect early through OnComplete.
        player.hasHealth.onKilled += OnPlayerKilled;

        //Hide view
        if (view != null)
        {
            Destroy(view.gameObject);
        }
    }

	/// <summary>
	/// Subclasses can override this to run the timer on another stepper.
	/// </summary>
	protected virtual Stepper stepper
	{
		get
		{
			return Stepper.defaultStepper;
		}
	}

	public override void Reset()
	{
		base.Reset();
		if (timer != null)
		{
			timer.Reset();
		}
	}

    protected virtual void OnPlayerKilled(HealthEffector effector)
    {
        if (timer != null)
        {
            timer.Finish();
        }
    }
	
    protected virtual void OnDestroy()
    {
        if (player != null)
        {
            player.hasHealth.onKilled -= OnPlayerKilled;
        }
		if (_stepper != null)
		{
			// Removal is scheduled rather than immediate, which avoids changing the stepper's list
			// while it is stepping.
			_stepper.ScheduleRemoval(timer);
		}
    }
}
