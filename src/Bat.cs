/*
 * Moves a bat forward along its own z axis at a fixed speed and makes it flap by swapping between
 * two meshes from a looping Delay built with minDelay and maxDelay. Each frame it also turns the
 * shaker child to face the way it moved since the last frame.
 */
using UnityEngine;
using BelriNia;

public class Bat : MonoBehaviour
{
    [SerializeField]
    private float speed;

    [SerializeField] 
    private float minDelay;

    [SerializeField]
    private float maxDelay;

    [SerializeField] 
    private MeshFilter meshFilter;

    [SerializeField]
    private Mesh batUp;
    [SerializeField]
    private Mesh batDown;

    [SerializeField]
    private Shaker shaker;

    private Delay delay;
    private Toggler toggle;

    private Vector3 previousShakerPosition;

    private void Start()
    {
        // Random start pose; each Delay tick flips the toggle, which swaps batUp and batDown.
        toggle = new Toggler((bool toggled) =>
        {
            meshFilter.mesh = toggled ? batUp : batDown;
        }, Random.value > 0.5f);

        delay = new Delay(minDelay, maxDelay, () =>
        {
            toggle.Toggle(false);
        }, LoopType.Loop, -1, true);

        // A random noise offset gives each bat's shake a different pattern.
        shaker.perlinOffset = UnityEngine.Random.Range(-1000f, 1000f);
        previousShakerPosition = shaker.transform.position;
    }

    private void Update()
    {
        transform.Translate(0, 0, speed * Time.deltaTime, Space.Self);

        Vector3 diff = shaker.transform.position - previousShakerPosition;

        // Looking at the current position plus last frame's movement points the shaker along its
        // path.
        shaker.transform.LookAt(shaker.transform.position + diff);

        previousShakerPosition = shaker.transform.position;
    }

    private void OnDestroy()
    {
        delay.Stop(false);
    }
}
