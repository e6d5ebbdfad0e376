/*
 * Base for steppable tweens. It holds begin and completion flags and leftover time, and raises its
 * callback events through the Fire methods. Then chains one tween after another.
 */
using System;

namespace BelriNia {
	public abstract class BaseTween : Steppable
	{
		protected bool hasBegun = false;
		protected bool complete = false;
		protected float _leftOverTime = 0f;

		public abstract void Step(float time);
		public Boolean dontRemoveOnLoad{ get; set; }
		public event Action OnBegin;
		public event Action OnComplete;
		public event Action OnLoop;
		public event Action OnFullLoop;

		public float leftOverTime { get { return _leftOverTime; } }

		public Boolean IsComplete()
		{
			return complete;
		}


		public void FireOnBegin() {
			if( OnBegin != null )
				OnBegin();
		}

		public void FireOnLoop() {
			if( OnLoop != null )
				OnLoop();
		}

		public void FireOnFullLoop() {
			if( OnFullLoop != null )
				OnFullLoop();
		}

		public void FireOnComplete() {
			if( OnComplete != null )
				OnComplete();
		}

		/// <summary>
		/// Takes the given tween out of the default stepper so it waits, then adds it back when
		/// this tween completes. It returns that tween so calls can be chained.
		/// </summary>
		public BaseTween Then( BaseTween tween )
		{
			Stepper.defaultStepper.RemoveImmediately( tween );

			OnComplete += () => {
				Stepper.defaultStepper.Add( tween );
			};

			return tween;
		}
	}
}
