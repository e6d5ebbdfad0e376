/*
 * Gives a stop-motion look by pausing the particle system and stepping it by hand FPS times per
 * second. Start works out the step interval, and Play starts and then pauses the system so that
 * only Update's Simulate calls advance it.
 */
using UnityEngine;

public class ParticleStopMotion : MonoBehaviour {
    float timeTillFrame;
    float timePerFrame;
    public float FPS = 10f;

    void Start() {
        timePerFrame = 1 / FPS;
        Play();
    }

    void Update() {
        timeTillFrame -= Time.deltaTime;
        if(timeTillFrame <= 0) {
            // timeTillFrame is at or below 0 here, so the overshoot is added to the step. With 0.1
            // per frame and -0.02 left, the system is simulated for 0.12 seconds, with children
            // and without a restart.
            float correction = timePerFrame - timeTillFrame;
            GetComponent<ParticleSystem>().Simulate(correction, true, false);
            timeTillFrame = timePerFrame;
        }
    }

    void Play() {
        timeTillFrame = 0;
        GetComponent<ParticleSystem>().Play();
        GetComponent<ParticleSystem>().Pause();
    }
}
