/*
 * Value updaters turn a tween's eased progress into a concrete value and hand it to a setter.
 * BaseUpdater keeps the from and to values plus the last progress it was given, so changing either
 * end reapplies the value at that same point. The typed subclasses interpolate with the matching
 * Unity Lerp, and ColorRangeUpdater picks both ends from colour ranges using its own progress.
 */
using System;
using UnityEngine;

namespace BelriNia {
	public abstract class BaseUpdater<T> : ValueUpdater {
		protected T fromValue;
		protected T toValue;
		
		protected Action<T> valueSetter;
		
		
		public BaseUpdater(T fromValue, T toValue, Action<T> valueSetter) {
			this.fromValue = fromValue;
			this.toValue = toValue;
			this.valueSetter = valueSetter;
		}
		
		
		/// <summary>
		/// Assigning to or from reapplies the value at once, because setToValue and setFromValue
		/// run with update true.
		/// </summary>
		public T to { get { return toValue; } set { setToValue(value); } }
		
		public T from { get { return fromValue; } set { setFromValue(value); } }
		
		/// <summary>
		/// Holds the last percent passed in, and starts at 0. Subclasses call base.updateValue
		/// first so that setFromValue, setToValue and Recalculate reapply at this point.
		/// </summary>
		float previousPercent;
		public virtual void updateValue(float percent) {
			previousPercent = percent;
		}
		
		
		
		
		public void setFromValue(T fromValue, bool update = true) {
			this.fromValue = fromValue;
			if (update) {
				updateValue(previousPercent);
			}
		}
		
		public void setToValue(T toValue, bool update = true) {
			this.toValue = toValue;
			if (update) {
				updateValue(previousPercent);
			}
		}
		
		
		public void setFromToValues(T fromValue, T toValue, bool update = true) {
			// From is set without updating, so the setter runs at most once for both changes.
			setFromValue(fromValue, false);
			setToValue(toValue, update);
		}
		
		
		public T GetFromValue() {
			return this.fromValue;
		}
		
		public T GetToValue() {
			return this.toValue;
		}
		
		/// <summary>
		/// Recalculate the values, typically used after a from or to has been set externally (ie. using a delegate or direct access to the from/to values)
		/// </summary>
		public void Recalculate() {
			updateValue(previousPercent);
		}
		
		
		public override string ToString () {
			return string.Format("[BaseUpdater] {0}-{1}", fromValue, toValue);
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// Ignores every percent it receives.
	/// </summary>
	public class EmptyValueUpdater : ValueUpdater {
		
		public void updateValue(float percent) {
		}
	}
	
	
	public class IntValueUpdater : BaseUpdater<int> {
		
		public IntValueUpdater(int fromValue, int toValue, Action<int> valueSetter) : base(fromValue, toValue, valueSetter) {
		}
		
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			// Mathf.Lerp clamps percent to 0..1, and the cast truncates toward zero. For example,
			// 0 to 10 at 0.55 gives 5.5, which is set as 5.
			valueSetter((int)Mathf.Lerp(fromValue, toValue, percent));
		}
	}
	
	
	public class LongValueUpdater : BaseUpdater<long> {
		
		public LongValueUpdater(long fromValue, long toValue, Action<long> valueSetter) : base(fromValue, toValue, valueSetter) {
		}
		
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			// The interpolation runs in float, so values larger than 2^24 in magnitude are rounded
			// before the cast.
			valueSetter((long)Mathf.Lerp(fromValue, toValue, percent));
		}
	}
	
	public class FloatValueUpdater : BaseUpdater<float> {
		
		public FloatValueUpdater(float fromValue, float toValue, Action<float> valueSetter) : base(fromValue, toValue, valueSetter) {
		}
		
		/// <summary>
		/// Defaults to 0 to 1, so the setter receives the eased percent itself.
		/// </summary>
		public FloatValueUpdater(Action<float> valueSetter) : base(0, 1, valueSetter) {
		}

		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			valueSetter(Mathf.Lerp(fromValue, toValue, percent));
		}
		
	}
	
	public class Vector3ValueUpdater : BaseUpdater<Vector3> {
		
		public Vector3ValueUpdater(Vector3 fromValue, Vector3 toValue, Action<Vector3> valueSetter) : base(fromValue, toValue, valueSetter) {
			
		}
		
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			valueSetter(Vector3.Lerp(fromValue, toValue, percent));
		}
	}
	
	public class QuaternionValueUpdater : BaseUpdater<Quaternion> {
		
		
		public QuaternionValueUpdater(Quaternion fromValue, Quaternion toValue, Action<Quaternion> valueSetter) : base(fromValue, toValue, valueSetter) {
			
		}
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			// Quaternion.Lerp clamps percent and normalizes the result.
			valueSetter(Quaternion.Lerp(fromValue, toValue, percent));
		}
	}
	
	public class ColorValueUpdater : BaseUpdater<Color> {
		
		
		public ColorValueUpdater(Color fromValue, Color toValue, Action<Color> valueSetter) : base(fromValue, toValue, valueSetter) {
			
		}
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			valueSetter(Color.Lerp(fromValue, toValue, percent));
		}
	}
	
	public class ColorRangeUpdater : BaseUpdater<Color> {
		
		
		Color fromMin, fromMax, toMin, toMax;
		
		public ColorRangeUpdater(Color fromMin, Color fromMax, Color toMin, Color toMax, Action<Color> valueSetter) : base(fromMin, toMin, valueSetter) {
			this.fromMin = fromMin;
			this.fromMax = fromMax;
			this.toMin = toMin;
			this.toMax = toMax;
		}
		
		/// <summary>
		/// Chooses where both ends fall within their ranges: 0 picks the minimums and 1 the
		/// maximums.
		/// </summary>
		public float progress { get; set; }
		
		public override void updateValue(float percent) {
			base.updateValue(percent);
			// With progress 0.5, the start is halfway between fromMin and fromMax and the end
			// halfway between toMin and toMax. Percent then blends those two colours.
			valueSetter(
				Color.Lerp(
				           Color.Lerp(fromMin, fromMax, progress),
				            Color.Lerp(toMin, toMax, progress),
				            percent));
		}
		
	}// class
}
