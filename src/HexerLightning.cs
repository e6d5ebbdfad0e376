/*
 * Draws a lightning bolt of a given length by stretching a trigger box backward along local z and
 * emitting a jittery line of particles. It then releases the particle system and enables the
 * lifetime. A player who touches the trigger receives a fresh hex debuff.
 */
using UnityEngine;

public class HexerLightning : MonoBehaviour
{
    [SerializeField] private string castSound;
    [SerializeField] private ParticleSystem particles;
    [SerializeField] private BoxCollider collider;
    [SerializeField] private AnimationCurve noiseCurve;
    [SerializeField] private float noiseFrequency = 1f;
    [SerializeField] private float noiseAmountX = 1f;
    [SerializeField] private float noiseAmountY = 1f;
    [SerializeField] private Lifetime lifetime;

    [SerializeField] private HexDebuff hexPrefab;

    public void Cast(float distance)
    {
        Singleton<SoundEffects>.instance.PlaySound(castSound, transform.position);
        Vector3 size = collider.size;
        Vector3 center = collider.center;
        size.z = distance;
        // Size and center change together so the box runs from the object back to minus distance
        // on z: for distance 4 the box is 4 deep, centred at z minus 2.
        center.z = -distance / 2f;
        collider.size = size;
        collider.center = center;
        // One particle is placed every 0.1 units, so distance 4 gives 40 particles at z 0, -0.1
        // and so on down to -3.9.
        int particleCount = Mathf.CeilToInt(distance / 0.1f);
        // A random offset into the noise field, added to Time.time, gives each cast a different
        // path.
        float offset = Random.value * 1000f;
        for (int i = 0; i < particleCount; i++)
        {
            float progress = (float) i / (float) particleCount;
            // The curve is sampled at the distance along the bolt in world units, not at the 0 to
            // 1 progress.
            float noiseAmountScale = noiseCurve.Evaluate(progress * distance);
            float pValue = (progress + (Time.time + offset)) / noiseFrequency;
            // Perlin output in 0..1 is remapped to -1..1 and then scaled; the y channel also rises
            // by up to 0.3 toward the far end.
            float noiseX = (Mathf.PerlinNoise(pValue, 0f) * 2f - 1f) * noiseAmountX * noiseAmountScale;
            float noiseY = (Mathf.PerlinNoise(0f, pValue) * 2f - 1f) * noiseAmountY * noiseAmountScale + 0.3f * progress;
            // Snapping both offsets to 0.1 steps gives the bolt a stepped outline on a 0.1 grid.
            noiseX = Mathf.Round(noiseX / 0.1f) * 0.1f;
            noiseY = Mathf.Round(noiseY / 0.1f) * 0.1f;
            var emitParam = new ParticleSystem.EmitParams();
            emitParam.position = new Vector3(noiseX, noiseY, i * -0.1f);
            particles.Emit(emitParam, 1);
        }
        XParticleSystem.Release(particles);
        lifetime.enabled = true;
    }

    private void OnTriggerEnter(Collider collider)
    {
        Player player = collider.GetComponent<Player>();
        if (player != null)
        {
            HexDebuff hex = Instantiate(hexPrefab);
            player.UseBuff(hex);
            lifetime.enabled = true;
        }
    }
}
