/*
 * Reveals a string in a UI Text one character at a time, pausing longer after punctuation and
 * playing a typing sound at a limited rate. SetText stores the target string and clears the
 * display. Update then spends accumulated frame time on characters until the whole string shows,
 * and Finish jumps straight to the end. Both paths end in OnComplete, which marks the run done and
 * fires the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimator : MonoBehaviour {
  [SerializeField]
  private Text text;
  [SerializeField]
  private float letterRate = 36f;
  [SerializeField]
  private float punctuationRate = 10f;
  [SerializeField]
  private float soundRate = 10f;
  [SerializeField]
  private AudioSource sound;

  private string punctuation = ",.?!:;";
  private Action onComplete;
  private StringBuilder currentText = new StringBuilder();
  private HashSet<char> punctuationMap = new HashSet<char>();
  private float soundCooldown = 0f;
  private bool complete = false;
  private char[] fullText;
  /// <summary>
  /// Time carried between frames. It goes negative when the last character cost more than the time
  /// available, and that debt is paid from the next frame.
  /// </summary>
  private float remainder = 0;

  private void Awake() {
    foreach (var character in punctuation.ToCharArray()) punctuationMap.Add(character);
  }

  public string GetIntendedText() {
    return new string(fullText);
  }

  public void Reset() {
    onComplete = null;
    complete = false;
    currentText.Remove(0, currentText.Length);
    fullText = null;
    text.text = string.Empty;
  }

  public void SetText(string text, Action onComplete = null) {
    // Nothing starts here. Update picks up the new fullText on its next frame.
    Reset();
    this.onComplete = onComplete;
    this.fullText = text.ToCharArray();
  }

  public void Finish() {
    // This also works with no text set: it shows nothing and still completes.
    currentText.Remove(0,currentText.Length);
    if (fullText != null) currentText.Append(fullText);
    this.text.text = currentText.ToString();
    OnComplete();
  }

  private void Update() {
    // The cooldown keeps running even while nothing animates, so the sound is ready again after a
    // pause.
    soundCooldown -= Time.deltaTime;
    if (complete || fullText == null) return;
    remainder += Time.deltaTime;
    // Each character subtracts its own delay. With remainder 0.05 s and letterRate 36, each letter
    // costs 0.0278 s, so two letters show and -0.0056 s carries over.
    while (remainder > 0 && currentText.Length < fullText.Length) {
      remainder -= AddCharacter(fullText[currentText.Length]);
    }
    // Empty text also reaches this line on its first frame and completes with nothing shown.
    if (currentText.Length == fullText.Length) {
      OnComplete();
    }
  }

  private float AddCharacter(char character) {
    // The sound plays at most once per 1/soundRate seconds (0.1 s at the default rate), however
    // many characters are added in that time.
    if (sound != null && soundCooldown <= 0f) {
      sound.Play();
      soundCooldown = 1f/soundRate;
    }
    currentText.Append(character);
    text.text = currentText.ToString();
    return punctuationMap.Contains(character) ? 1f/punctuationRate : 1f/letterRate;
  }

  /// <summary>
  /// The callback is cleared before its one call, so Finish after natural completion does not fire
  /// it twice, and a callback that sets the next text keeps that text's callback.
  /// </summary>
  private void OnComplete() {
    complete = true;
    if (onComplete != null) {
      var callback = onComplete;
      onComplete = null;
      callback();
    }
  }
}
