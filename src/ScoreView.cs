/*
 * Shows the player's points and current kill streak, polling points each frame and rewriting the
 * streak text when the player raises its change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreView : MonoBehaviour {


    #region Serialized Fields

    public MainScene scene;
    public Text text;
    public Text killStreakText;
    public TransformPulser killStreakPulse;

    #endregion

    #region Member Variables

    private long score;

    #endregion

    #region System Cycles

    void Start() {
        text.text = "0";
        killStreakText.text = "0";
        scene.player.onKillStreakChange += OnKillStreakChange;
    }

    void OnDestroy() {
        if (scene.player != null) {
            scene.player.onKillStreakChange -= OnKillStreakChange;
        }
    }

    #endregion

    #region EventHandlers

    private void OnKillStreakChange() {
        // Pulses only when the streak has dropped to 0, then writes the new value.
        if (scene.player.currentKillStreak == 0) {
            killStreakPulse.Pulse();
        }
        killStreakText.text = scene.player.currentKillStreak.ToString();
    }

    #endregion

    #region Event Handlers

    void Update() {
        // Text is rebuilt only when points differ from the cached value; score starts at 0,
        // matching the initial "0" text.
        if (scene.player.points != score) {
            score = scene.player.points;
            text.text = score.ToString();
        }
    }

    #endregion
}
