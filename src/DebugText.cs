/*
 * A singleton that exposes the required UI Text component's string as a settable text property.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugText : Singleton<DebugText>
{
    private Text uiText;

    protected override void Awake()
    {
        base.Awake();

        this.uiText = GetComponent<Text>();
    }

    public string text
    {
        get { return uiText.text; }
        set { uiText.text = value; }
    }
}
