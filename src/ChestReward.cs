/*
 * Base for one chest reward view. It maps the reward data's tier to a color, and it tints and
 * localizes its text, refreshing it on language change until the view is destroyed. Subclasses
 * write the reward to the save through ApplyToSave, which Apply calls at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class ChestReward : MonoBehaviour
{
    public static Color DUD_COLOR = new Color(.3f, .3f, .3f);
    public static Color COMMON_COLOR = new Color(0, 1, 0);
    public static Color RARE_COLOR = new Color(0, .8f, 1);
    public static Color LEGEND_COLOR = new Color(.87f, .18f, 1);
    public static Color EPIC_COLOR = new Color(0f, 1f, 0f);

    [SerializeField]
    protected Text text;

    public ChestRewardData data { get; set; }
    public Color tierColor
    {
        get
        {
            // Dud and any tier not listed fall back to the gray DUD_COLOR.
            switch(this.data.tier)
            {
                case Tier.Common:
                    return COMMON_COLOR;
                case Tier.Rare:
                    return RARE_COLOR;
                case Tier.Legend:
                    return LEGEND_COLOR;
                case Tier.Epic:
                    return EPIC_COLOR;
                default:
                    return DUD_COLOR;
            }
        }
    }

    private bool applied;    
    
    public virtual void Initialize(Save save)
    {
        // The text color is the tier color moved 22% toward white.
        this.text.color = Color.Lerp(this.tierColor, Color .white, .22f);
        this.UpdateText();
        // This subscription is paired with the unsubscribe in OnDestroy, so destroyed rewards get
        // no more language callbacks.
        Singleton<i18n>.instance.onLanguageChange += this.UpdateText;
    }

    protected virtual void OnDestroy()
    {
        Singleton<i18n>.instance.onLanguageChange -= this.UpdateText;
    }

    public void Apply(Save save)
    {
        if(applied)
        {
            return;
        }
        ApplyToSave(save);
        // applied is set only after ApplyToSave returns, so a call that throws does not mark the
        // reward as applied.
        applied = true;
    }

    protected abstract void ApplyToSave(Save save);
    
    /// <summary>
    /// By default this reports an empty string to the callback.
    /// </summary>
    public virtual void Share(Action<string> onComplete)
    {
        if(onComplete != null)
        {
            onComplete(String.Empty);
        }
    }

    protected virtual void UpdateText()
    {
        this.text.font = i18n.font;
    }

    public enum Tier
    {
        Common,
        Rare,
        Legend,
        Dud,
        Epic
    }
}
