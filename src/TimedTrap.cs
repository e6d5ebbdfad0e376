/*
 * A closing-walls trap. Any trigger contact enables the countdown, and each tick plays a sound and
 * moves both walls by the same x increment. On completion it snaps the walls to minus and plus
 * triggeredX, plays the shut sound and activates shutPiece.
 */
using UnityEngine;

public class TimedTrap : TimedComponent
{
    public Transform wallLeft;
    public Transform wallRight;
    public float increment;
    public float triggeredX;
    public string tickSound;
    public string shutSound;
    public GameObject shutPiece;

    private void OnTriggerEnter(Collider collider)
    {
        enabled = true;
    }

    protected override void OnCountdownTick()
    {
        Singleton<SoundEffects>.instance.PlaySound(tickSound, transform.position);
        wallLeft.Translate(increment, 0f, 0f);
        wallRight.Translate(increment, 0f, 0f);
    }

    protected override void OnCountdownComplete()
    {
        base.OnCountdownComplete();
        Vector3 leftPosition = wallLeft.localPosition;
        Vector3 rightPosition = wallRight.localPosition;
        // In local space the left wall goes to -triggeredX and the right to +triggeredX, so a
        // triggeredX of 0.5 leaves them 1 unit apart.
        leftPosition.x = -triggeredX;
        rightPosition.x = triggeredX;
        wallLeft.localPosition = leftPosition;
        wallRight.localPosition = rightPosition;
        Singleton<SoundEffects>.instance.PlaySound(shutSound, transform.position);
        shutPiece.SetActive(true);
    }
}
