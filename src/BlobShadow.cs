/*
 * Registers with the BlobShadowRenderer singleton while enabled. Each frame it compares position,
 * colour and size with stored copies, but only for properties whose dynamic flag is set, and
 * raises onChange when one differs. Properties without the flag never trigger a change after
 * registration.
 */
using UnityEngine;
using System;

public class BlobShadow : MonoBehaviour
{
    public Color color = Color.black;
    public float size = 1f;

    public bool dynamicPosition;
    public bool dynamicColor;
    public bool dynamicSize;

    public event Action<BlobShadow> onChange;

    private Vector3 previousPosition;
    private Color previousColor;
    private float previousSize;

    void OnEnable()
    {
        Singleton<BlobShadowRenderer>.instance.RegisterShadow(this);
        CheckForChange();
    }

    void OnDisable()
    {
        // Unregistering is skipped while App.quiting is set or no renderer instance exists.
        if (!App.quiting && Singleton<BlobShadowRenderer>.instanceExists)
            Singleton<BlobShadowRenderer>.instance.UnregisterShadow(this);
    }

    void Update()
    {
        CheckForChange();
    }

    private void CheckForChange()
    {
        bool changed = false;

        // Because of the else-if chain, at most one property is recorded per call, in the order
        // position, colour, size; other differences are caught on later frames.
        if (dynamicPosition && transform.position != previousPosition)
        {
            previousPosition = transform.position;
            changed = true;
        }
        else if (dynamicColor && color != previousColor)
        {
            previousColor = color;
            changed = true;
        }
        else if (dynamicSize && size != previousSize)
        {
            previousSize = size;
            changed = true;
        }
            
        if (changed)
            OnChange();
    }

    private void OnChange()
    {
        if (onChange != null)
            onChange(this);       
    }
}
