/*
 * Drives a day–night cycle from a single cycle value in 0..1. It runs in edit mode too. Each frame
 * the cycle picks the skybox and which light is on, and it sets sun and moon color and intensity
 * from curves. It also sets ambient light and fog, and rotates this transform around z. Daytime is
 * below 0.25 or above 0.75.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DayCycle : MonoBehaviour {
	public float speed = 0.1f;
	public float updateInterval = 1;

	[Range(0, 1)]
	public float cycle = 0.2f;

	public AnimationCurve cycleSpeed;

	public Gradient sunColor;
	public Gradient moonColor;

	public Gradient fogColor;

	public Gradient ambientColor;

	public AnimationCurve sunIntensity;
	public AnimationCurve moonIntensity;
	public AnimationCurve ambientIntensity;

	public Light sun;
	public Light moon;

	public Material skyboxDay;
	public Material skyboxNight;

	private float timeUntilUpdate;

	public bool daytime {
		get {
			return cycle < 0.25f || cycle > 0.75f;
		}
	}

	/// <summary>
	/// Rises from 0 at cycle 0 to 1 at cycle 0.5, then falls back to 0. For example, cycle 0.6
	/// gives 0.8.
	/// </summary>
	public float simpleCycle {
		get {
			if (cycle > 0.5f) {
				return (1 - cycle) * 2;
			}

			return cycle * 2;
		}
	}

	/// <summary>
	/// Strongest (1) at cycle 0 and 1, fading to 0 at 0.25 and 0.75. For example, cycle 0.9 gives
	/// 0.6.
	/// </summary>
	public float sunAmount {
		get {
			if (cycle < 0.25f) {
				return (0.25f - cycle) * 4;
			}

			if (cycle > 0.75f) {
				return (cycle - 0.75f) * 4;
			}

			return 0;
		}
	}

	/// <summary>
	/// Strongest (1) at cycle 0.5, fading to 0 at 0.25 and 0.75. It is zero throughout daytime.
	/// </summary>
	public float moonAmount {
		get {
			if (cycle >= 0.25f && cycle < 0.5f) {
				return (cycle - 0.25f) * 4;
			}

			if (cycle >= 0.5f && cycle <= 0.75f) {
				return (0.75f - cycle) * 4;
			}

			return 0;
		}
	}

	// Update is called once per frame
	void Update () {
		timeUntilUpdate -= Time.deltaTime;
		// The cycle only advances once per updateInterval. Lighting is still refreshed every
		// frame.
		if (timeUntilUpdate < 0) {
			UpdateCycle();
			timeUntilUpdate = updateInterval;
		}

		if (daytime) {
			RenderSettings.skybox = skyboxDay;
		} else {
			RenderSettings.skybox = skyboxNight;
		}

		sun.enabled = daytime;
		moon.enabled = !daytime;

		sun.color = sunColor.Evaluate(sunAmount);
		sun.intensity = sunIntensity.Evaluate(sunAmount);

		moon.color = moonColor.Evaluate(moonAmount);
		moon.intensity = moonIntensity.Evaluate(moonAmount);

		RenderSettings.ambientIntensity = ambientIntensity.Evaluate(simpleCycle);
		RenderSettings.ambientLight = ambientColor.Evaluate(simpleCycle);

		RenderSettings.fogColor = fogColor.Evaluate(simpleCycle);

		// Maps a full cycle to almost one full turn, so cycle 0.5 gives about 180 degrees.
		float zRot = Mathf.Lerp(0, 359.9f, cycle);

		Vector3 rot = transform.eulerAngles;
		rot.z = zRot;
		transform.eulerAngles = rot;
	}

	private void UpdateCycle() {
		if (speed > 0) {
			// The step is this frame's deltaTime times speed, scaled by cycleSpeed sampled at
			// simpleCycle.
			float amount = cycleSpeed.Evaluate(simpleCycle) * speed;
			cycle += Time.deltaTime * amount;

			if (cycle > 1) {
				// Wraps back into 0..1 while keeping the overshoot.
				cycle = cycle - 1;
			}
		}
	}

	public void SetCycle(float cycle) {
		this.cycle = cycle;
	}
}
