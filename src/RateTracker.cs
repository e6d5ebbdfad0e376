/*
 * Keeps the times of the last maxTicks Tick calls and reports how many fall within the past
 * rateTime seconds. With rateTime 2, maxTicks 10 and 4 recent ticks, rate is 2 per second and
 * rateAmount is 0.4.
 */
using UnityEngine;

	public class RateTracker {
		float rateTime;
		int maxTicks;
		float[] ticks;

		public RateTracker (float rateTime, int maxTicks) {
			this.rateTime = rateTime;
			this.maxTicks = maxTicks;

			ticks = new float[maxTicks];

			for (int i = 0; i < maxTicks; i++) {
				// float.MinValue makes unused slots the oldest, so they are never counted as
				// recent.
				ticks[i] = float.MinValue;
			}
		}

		public float rate{
			get{
				int c = 0;
				float thenTime = Time.time - rateTime;
				for (int i = 0; i < ticks.Length; i++) {
					if(ticks[i] > thenTime){
						c++;
					}
				}
				return c / rateTime;
			}
		}

		public float rateAmount{
			get {
				// This normalizes against the rate when every slot holds a recent tick.
				float maxRate = maxTicks / rateTime;
				return rate / maxRate;
			}
		}

		public virtual void Tick(){
			int n = 0;

			for (int i = 0; i < ticks.Length; i++) {
				// Tick finds the oldest slot and overwrites it with the current time.
				if(ticks[i] < ticks[n]){
					n = i;
				}
			}

			ticks[n] = Time.time;
		}
	}
