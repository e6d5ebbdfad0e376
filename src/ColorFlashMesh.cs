/*
 * Makes a mesh blink a set number of times by swapping the MeshFilter's mesh between the original
 * and null. Two chained delays alternate the visible and hidden phases, and Flash calls itself
 * once per remaining blink. Stop cancels both delays and shows the mesh again.
 */
using System;
using UnityEngine;

public class ColorFlashMesh : MonoBehaviour {
    [SerializeField]
    private Vector2 flashUV;

    [SerializeField]
    private MeshFilter meshFilter;

    private Mesh mesh;
    private Mesh flashMesh;

    private BelriNia.Delay delay1;
    private BelriNia.Delay delay2;

    void Awake() {
        // Caches the original mesh, which SetFlashing restores when flashing is off.
        mesh = meshFilter.mesh;
    }

    void OnDestroy() {
        Stop();
    }

    public void Stop() {
        if (delay1 != null) {
            delay1.Stop(false);
        }

        if (delay2 != null) {
            delay2.Stop(false);
        }

        SetFlashing(false);
    }

    /// <summary>
    /// Each blink shows the mesh for durationOn, then hides it. For example, with times 2 the mesh
    /// is shown, then hidden for durationOff, then shown, then hidden, and onComplete runs. The
    /// mesh stays hidden after the last blink.
    /// </summary>
    public void Flash(int times, float durationOn, float durationOff, Action onComplete = null) {
        if (times < 1) {
            return;
        }

        Stop();
        SetFlashing(false);

        delay1 = new BelriNia.Delay(durationOn, () => {
            SetFlashing(true);
            if (times > 1) {
                delay2 = new BelriNia.Delay(durationOff, () => {
                    // This recurses with one fewer blink. Its Stop call makes the mesh visible
                    // again.
                    Flash(times - 1, durationOn, durationOff, onComplete);
                }, true);
            }
            else if (onComplete != null) {
                onComplete();
            }
        }, true);
    }

    private void SetFlashing(bool flashing) {
        if (meshFilter == null) {
            return;
        }

        meshFilter.mesh = flashing ? null : mesh;
    }
}
