/*
 * Drives one skill-tree node's look from its State. SetState records the state, shows the icon
 * unless Unavailable, paints the outline, branch line and icon with that state's color, then
 * starts or stops a pulse. The pulse is a looping BelriNia tween that feeds each color back
 * through SetColor, so outline alpha and icon opacity fade together. OnDestroy calls StopPulse.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button representing a node in the skill tree
/// </summary>
public class SkillTreeButton : MonoBehaviour
{
    [SerializeField]
    private Color _unavailableColor;

    [SerializeField]
    private Color _availableColor;

    [SerializeField]
    private Color lockedInColor;

    [SerializeField]
    private State state;

    [SerializeField]
    private Image outline;

    [SerializeField]
    private Image branchLine;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Image iconGray;

    [SerializeField]
    private Text text;

    /// <summary>
    /// Lowest outline alpha the pulse reaches; SetColor maps this alpha to a fully transparent
    /// icon.
    /// </summary>
    private const float highlightMinAlpha = 0.3f;

    private BelriNia.Tween tween;

    public enum State
    {
        Unavailable,
        Available,
        LockedIn
    }

    public Color availableColor
    {
        get { return _availableColor; }
    }

    public Color unavailableColor
    {
        get { return _unavailableColor; }
    }

    public void SetState(State state)
    {
        this.state = state;
        icon.gameObject.SetActive(state != State.Unavailable);

        switch (state)
        {
            case State.Unavailable:
                SetColor(_unavailableColor);
                StopPulse();
                break;
            case State.Available:
                // SetColor runs before Pulse because Pulse reads its start color off the outline.
                SetColor(_availableColor);
                Pulse();
                break;
            case State.LockedIn:
                SetColor(lockedInColor);
                StopPulse();
                break;
            default:
                break;
        }
    }

    public State GetState()
    {
        return state;
    }

    public void SetIcons(Sprite sprite, Sprite spriteGray)
    {
        icon.sprite = sprite;
        iconGray.sprite = spriteGray;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public void Pulse()
    {
        Color from = outline.color;
        Color to = from;
        to.a = highlightMinAlpha;

        // A tween that is still running is kept, so repeated calls don't stack loops.
        if (tween == null || !tween.isRunning)
        {
            // Fades over 3 seconds from the current outline color to the same RGB at alpha 0.3,
            // ping-ponging, with every step going through SetColor.
            tween = new BelriNia.Tween(new BelriNia.ColorValueUpdater(from, to, SetColor), 3f, EaseFunctions.easeOutSine, null, true);
            tween.Loop(BelriNia.LoopType.PingPongEase);
        }
    }

    private void SetColor(Color color)
    {
        outline.color = color;
        branchLine.color = color;

        Color iconColor = Color.white;
        // Rescales the outline alpha from 0.3–1 to 0–1; for example, 0.65 gives 0.5. InverseLerp
        // clamps, so anything at or below 0.3 gives 0.
        iconColor.a = Mathf.InverseLerp(highlightMinAlpha, 1f, color.a);
        icon.color = iconColor;
    }

    public void StopPulse()
    {
        // Without a running tween, nothing is reverted.
        if (tween != null && tween.isRunning)
        {
            tween.Revert(false);
        }
    }

    public void SetBranchLineActive(bool active)
    {
        branchLine.gameObject.SetActive(active);
    }

    private void OnDestroy()
    {
        StopPulse();
    }
}
