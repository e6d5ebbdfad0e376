/*
 * A Toggle that copies isOn into its animator's IsOn bool on Awake, on Start and every frame, so
 * the animation follows any state change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : Toggle {
  private static int is_on = Animator.StringToHash("IsOn");

  protected override void Awake() {
    base.Awake();
    animator.SetBool(is_on, isOn);
  }

  protected override void Start() {
    base.Start();
    animator.SetBool(is_on, isOn);
  }

  private void Update() {
    animator.SetBool(is_on, isOn);
  }
}
