/*
 * Opens and closes an unlock confirmation panel through two named clips on one Animation. An open
 * flag makes repeated open or close calls do nothing, and the panel also shows a cost text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterUnlockPanel : MonoBehaviour 
{
    public Animation revealAnimation;
    public Text costText;

    private bool open;

    public bool isOpen
    {
        get { return open; }
    }

    private void OnEnable()
    {
        // Jumping the close clip to its end makes the panel start each enable in the fully closed
        // pose.
        revealAnimation.Play("unlock_panel_confirm_close");
        revealAnimation["unlock_panel_confirm_close"].normalizedTime = 1;
    }

    public void OpenConfirm()
    {
        if(open)
        {
            return;
        }
        
        open = true;
        XGameObject.Activate(gameObject);
        revealAnimation.Play ("unlock_panel_confirm_open");
    }

    public void CloseConfirm()
    {
        if(!open)
        {
            return;
        }
        open = false;
        // Closing only plays the clip; the object stays active, and OnEnable does not run again
        // until it is re-enabled.
        revealAnimation.Play ("unlock_panel_confirm_close");
    }

    public void SetCost(int cost)
    {
        costText.text = cost.ToString();
    }
}
