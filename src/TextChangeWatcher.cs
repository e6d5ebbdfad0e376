/*
 * Polls a Text after each frame's updates and raises onChange when its string differs from the
 * last one seen. When no Text is assigned, it uses the Text on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextChangeWatcher : MonoBehaviour, ValueChangeWatcher {
  public Text text;

  [SerializeField]
  private bool ignoreInactive = true;
  public event Action onChange;

  private string previousText;

  public Text textField { get { return text; } }

  private void Awake() {
    if (text == null) text = GetComponent<Text>();
  }

  private void Start() {
    previousText = text.text;
  }

  private void LateUpdate() {
    // While the text is skipped, previousText is not updated, so a change made while inactive is
    // reported once the text is active again.
    if (ignoreInactive && !text.gameObject.activeInHierarchy) return;

    if (!text.text.Equals(previousText)) {
      OnChange();
      previousText = text.text;
    }
  }

  protected virtual void OnChange() {
    if (onChange != null) onChange();
  }
}
