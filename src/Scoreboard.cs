/*
 * Rebuilds the high-score list from scratch each time it receives new scores, one Text row per
 * positive score.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Scoreboard : MonoBehaviour {
    public Text scorePrefab;
    public Text highScorePrefab;
    public RectTransform scoresPanel;

    #region Public Methods

    public void UpdateHighScores(List<long> highScores, int highlightIndex) {
        foreach (Transform score in scoresPanel) {
            Destroy(score.gameObject);
        }

        for (int i = 0; i < highScores.Count; i++) {
            // Skipped entries keep their index, so highlightIndex is a position in highScores;
            // e.g. [500, 0, 300] with index 2 gives two rows, the 300 highlighted.
            if (highScores[i] <= 0) {
                continue;
            }
            var prefab = scorePrefab;
            //IF the score is the highlighted score, Highlight instead
            if (i == highlightIndex) {
                prefab = highScorePrefab;
            }
            var scoreView = Instantiate<Text>(prefab);
            scoreView.text = highScores[i].ToString();
            scoreView.rectTransform.SetParent(scoresPanel, false);
            // Every row is set to full size whatever the prefab's own scale.
            scoreView.rectTransform.localScale = Vector3.one;
        }
    }

    #endregion
}
