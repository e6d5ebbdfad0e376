/*
 * Scrolls the material's main texture offset by uvIncrement every secondsPerIncrement seconds, and
 * zeroes the offset when destroyed.
 */
using UnityEngine;

public class UvAnimator : MonoBehaviour
{
    [SerializeField]
    Material material;
    [SerializeField]
    float secondsPerIncrement = .1f;
    [SerializeField]
    Vector2 uvIncrement = new Vector2(.1f, .1f);
    float time;
    
    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            // time starts at 0, so the first increment happens on the first frame.
            time = secondsPerIncrement;
            Increment();
        }
    }

    void Increment()
    {
        material.mainTextureOffset += uvIncrement;
    }

    void OnDestroy()
    {
        if (material != null) { material.mainTextureOffset = Vector2.zero; }
    }
}
