/*
 * Takes animation events and clicks for the character select tutorial. After the slide-in it shows
 * the screen buttons, and it fires the click trigger once. On slide-out it plays the locked UI
 * animation and raises onComplete. When the tutorial ends it marks itself complete and hides.
 */
using System;
using UnityEngine;

public class CharacterSelectTutorialEvents : MonoBehaviour 
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Animation uiAnimation;
    [SerializeField]
    private GameObject screenButtonLeft;
    [SerializeField]
    private GameObject screenButtonRight;

    private bool hasClicked;

    public event Action onComplete;
        
    public bool isComplete { get; private set; }

    /// <summary>
    /// Called by an animation event. The screen buttons stay hidden until the slide-in has
    /// ended.
    /// </summary>
    private void OnSlideInComplete()
    {
        XGameObject.Activate(screenButtonLeft);
        XGameObject.Activate(screenButtonRight);
    }

    public void OnClick()
    {
        if(!hasClicked && isActiveAndEnabled)
        {
            this.animator.SetTrigger("click");
        }
        // The flag is set even when the trigger was skipped, so a click made while disabled still
        // uses up the single click.
        hasClicked = true;
    }

    private void OnSlideOutStart()
    {
        uiAnimation.Play ("char_select_ui_locked_slide_in");
        if(onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Called at the tutorial's end. It sets isComplete before deactivating the object.
    /// </summary>
    private void OnComplete()
    {
        isComplete = true;
        XGameObject.Deactivate(gameObject);
    }
}
