using UnityEngine;

public static class XParticleSystem {
  // Unparents the particles so they outlive their owner, lets them finish and then destroys them.
  // play: start them (or, for VoxelParticles, emit toward direction) when they are not already running;
  // false when the caller starts them itself (Gremlin.cs). Running ones stop emitting and fade out.
  public static void Release(this ParticleSystem particles, bool play = true) {
    if (particles == null) return;
    particles.transform.SetParent(null, true);
    if (particles.isPlaying) {
      particles.Stop();
    } else if (play) {
      particles.Play();
    }
    DestroyWhenFinished(particles, particles.gameObject);
  }

  public static void Release(VoxelParticles voxelParticles, Vector3 direction, bool play = true) {
    if (voxelParticles == null) return;
    voxelParticles.transform.SetParent(null, true);
    if (play) voxelParticles.Emit(direction);
    DestroyWhenFinished(voxelParticles.particles, voxelParticles.gameObject);
  }

  static void DestroyWhenFinished(ParticleSystem particles, GameObject gameObject) {
    ParticleSystem.MainModule main = particles.main;
    main.loop = false;
    Object.Destroy(gameObject, main.duration + main.startLifetime.constantMax);
  }
}
