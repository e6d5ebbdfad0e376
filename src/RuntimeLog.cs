/*
 * Mirrors log messages into an on-screen list by cloning a template Text under its parent and
 * turning the canvas on. Messages are filtered by type flags and coloured by type, and each
 * distinct condition text is shown only once, with repeats counted in hashCounts until Clear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RuntimeLog : Singleton<RuntimeLog> {

    #region Serialized Fields

    public bool logInfo;
    public bool logWarnings;
    public bool logErrors;
    public Color warningColor;
    public Color errorColor;

    public GameObject canvas;
    public Text template;

    #endregion

    #region Member Variables

    //hash as the key, count of condition's occurrences as the value
    Dictionary<int, int> hashCounts;

    #endregion

    #region Initialization

    protected override void Awake() {
        base.Awake();

        hashCounts = new Dictionary<int, int>();
    }

    #endregion

    #region Public Methods

    void OnEnable() {
        // Unity calls the overload that takes a LogType, so engine messages are filtered and
        // coloured, and only while this object is enabled.
        Application.logMessageReceived += Log;
    }

    void OnDisable() {
        Application.logMessageReceived -= Log;
    }

    public void Log(string text) {
        Log(text, null);
    }

    public void Log(string condition, string stackTrace) {
        Log(condition, stackTrace, template.color);
    }

    public void Log(string condition, string stackTrace, LogType type) {
        // Exceptions and asserts pass this check whatever the flags; e.g. an exception with
        // logErrors off still shows if logInfo or logWarnings is on.
        if ((!logInfo && type == LogType.Log) || (!logWarnings && type == LogType.Warning) || (!logErrors && type == LogType.Error)) {
            return;
        }

        // With every flag off nothing is shown, exceptions included.
        if (!logInfo && !logWarnings && !logErrors) {
            return;
        }

        var color = template.color;
        switch (type) {
        case LogType.Warning:
            color = warningColor;
            break;
        case LogType.Error:
        // Exceptions share the error colour; asserts and plain logs keep the template colour.
        case LogType.Exception:
            color = errorColor;
            break;
        }

        Log(condition, stackTrace, color);
    }

    public void Log(string condition, string stackTrace, Color color) {
        //ignore conditions we've already displayed
        int hashCode = condition.GetHashCode();
        // The stack trace is not part of the key, so one message text raised from two call sites
        // is shown once.
        if (hashCounts.ContainsKey(hashCode)) {
            hashCounts[hashCode] = hashCounts[hashCode] + 1;
            return;
        }
        // 0 means shown with no repeats; a third identical message leaves the value at 2.
        hashCounts[hashCode] = 0;


        var text = Instantiate<Text>(template);
        text.gameObject.Activate();
        text.rectTransform.SetParent(template.transform.parent, false);
        text.text = string.IsNullOrEmpty(stackTrace) ? condition : condition + ": " + stackTrace;
        if (color != text.color) {
            text.color = color;
        }

        canvas.SetActive(true);
    }

    public void Clear() {
        hashCounts.Clear();

        var parent = template.transform.parent;
        var count = parent.childCount;
        // Stops before index 0, so the first child of the template's parent stays and every later
        // entry is removed.
        for (var i = count - 1; i > 0; i--) {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    #endregion
}
