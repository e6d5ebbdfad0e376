/*
 * Varies a light's intensity around its starting value with Perlin noise. A random offset per
 * instance keeps several lights from flickering together.
 */
using UnityEngine;

public class FlickerLight : MonoBehaviour {
    [SerializeField]
    private float intensity;
    [SerializeField]
    private float frequency;
    [SerializeField]
    private new Light light;

	private float baseIntensity;
    private float offset;

    void Awake() {
        if (light == null) {
            light = GetComponent<Light>();
        }

		baseIntensity = light.intensity;
		offset = Random.value * 1000;
    }

    void Update() {
        // The noise is shifted to roughly -0.5..0.5. For example, base 2 with intensity 1 varies
        // between about 1.5 and 2.5.
        float amp = Mathf.PerlinNoise((offset + Time.time) * frequency, 0) - 0.5f;
        light.intensity = baseIntensity + amp * intensity;
    }
}
