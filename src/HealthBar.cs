/*
 * Shows health as a row of tick images, one per point of maximum health. Start clones the template
 * tick to the right and widens the parent to fit; Update tints every tick with the color for the
 * current health, dims ticks above it, and hides the bar below 1 health.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public HasHealth hasHealth;
    public UnityEngine.UI.Image tick;

    public Color[] colors;
    System.Collections.Generic.List<UnityEngine.UI.Image> ticks;
    void Start()
    {
        ticks = new System.Collections.Generic.List<UnityEngine.UI.Image>();
        RectTransform rectTransform = tick.GetComponent<RectTransform>();

        RectTransform parentRect = transform.parent.GetComponent<RectTransform>();
        // One tick width per health point, e.g. maxHealth 5 with 20-wide ticks gives 100.
        float parentWidth = hasHealth.maxHealth * rectTransform.rect.width;
        parentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentWidth);

        ticks.Add(tick);
        
        for(int i = 1; i < hasHealth.maxHealth; i++)
        {
            var instance = UnityEngine.Object.Instantiate(tick);
            instance.rectTransform.SetParent(rectTransform.parent, false);
            
            Vector2 position = rectTransform.anchoredPosition;
            position.x += rectTransform.rect.width * i;
            instance.rectTransform.anchoredPosition = position;
            ticks.Add(instance);
        }
    }

    void Update()
    { 
        if(hasHealth.health < 1)
        {
            gameObject.SetActive(false);
            return;
        }

        for(int i = 0; i < hasHealth.maxHealth; i++)
        {
            Color color = colors[hasHealth.health - 1];
            // With health 3, ticks 0 to 2 are opaque and the rest get 0.2 alpha.
            if(hasHealth.health > i)
                color.a = 1;
            else
                color.a = 0.2f;

            ticks[i].color = color;
        }
    }
}
