/*
 * Sets a Toggle's isOn. When silently is true, it swaps in a listener-free event during the change
 * so no onValueChanged listeners run, then restores the original event.
 */
using UnityEngine.UI;

public static class XToggle {
  public static void SetValue(this Toggle instance, bool value, bool silently) {
    if (silently) {
      var temp = instance.onValueChanged;
      instance.onValueChanged = emptyToggleEvent;
      instance.isOn = value;
      instance.onValueChanged = temp;
    } else {
      instance.isOn = value;
    }
  }
  private static Toggle.ToggleEvent emptyToggleEvent = new Toggle.ToggleEvent();
}
