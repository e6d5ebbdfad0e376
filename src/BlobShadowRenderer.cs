/*
 * Draws every registered BlobShadow as one particle of the required ParticleSystem. Registering,
 * unregistering and any shadow's onChange set a dirty flag. Update rebuilds the particles only on
 * frames when that flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class BlobShadowRenderer : Singleton<BlobShadowRenderer>
{
    public int bufferSize = 1000;
    public List<BlobShadow> shadows;
    private ParticleSystem particles;
    private ParticleSystem.Particle[] particleBuffer;
    private bool changed;

    protected override void Awake()
    {
        base.Awake();

        particles = GetComponent<ParticleSystem>();
        // The buffer is sized once here, so GetParticles can read back at most bufferSize
        // particles.
        particleBuffer = new ParticleSystem.Particle[bufferSize];
    }

    void Update()
    {
        if (changed)
            UpdateParticles();
    }

    private void UpdateParticles()
    {        
        changed = false;

        // Emits only the shortfall. For example, 5 shadows and 3 live particles gives change 2, so
        // 2 are emitted; a surplus gives a negative change and emits nothing.
        int change = shadows.Count - particles.particleCount;
        if (change > 0)
            particles.Emit(change);

        int particlesCount = particles.GetParticles(particleBuffer);

        // Shadow i drives particle i, copying its colour, size and world position.
        for (int i = 0; i < shadows.Count; i++)
        {
            particleBuffer[i].startColor = shadows[i].color;
            particleBuffer[i].startSize = shadows[i].size;
            particleBuffer[i].position = shadows[i].transform.position;
        }

        // Particles beyond the shadow count get zero lifetime, so the system removes them.
        for (int i = shadows.Count; i < particlesCount; i++)
            particleBuffer[i].remainingLifetime = 0f;

        particles.SetParticles(particleBuffer, particlesCount);
    }

    public void RegisterShadow(BlobShadow shadow)
    {
        if (shadows == null)
            shadows = new List<BlobShadow>(bufferSize);

        shadows.Add(shadow);
        shadow.onChange += OnShadowChange;
        changed = true;
    }

    public void UnregisterShadow(BlobShadow shadow)
    {
        shadows.Remove(shadow);
        shadow.onChange -= OnShadowChange;
        changed = true;
    }

    private void OnShadowChange(BlobShadow shadow) 
    {
        changed = true;
    }
}
