/*
 * Displays one portal choice with its cost and switches a highlight when it is selected;
 * difficulty and name are public data for other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalDestination : MonoBehaviour {
    public int difficulty;
    public int cost;
    public string name;

    [SerializeField]
    private Text costText;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image highlight;
    [SerializeField]
    private Color highlightColor;

    #region System Cycles

    void Start() {
        // Cost is written once at start, so later changes to cost do not appear in the text.
        costText.text = cost.ToString();
    }

    #endregion

    #region Public Methods

    public void PulseCostText() {
        costText.GetComponent<TransformPulser>().Pulse();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Write-only; true sets the highlight colour and shows the highlight image, false turns the
    /// background black and hides it.
    /// </summary>
    public bool selected {
        set {
            background.color = value ? highlightColor : Color.black;
            highlight.enabled = value;
        }
    }

    #endregion
}
