/*
 * Wraps any value in a rich-text color tag of a fixed blue, green or gold. string.Format inserts
 * the value's text form into the tag.
 */
using UnityEngine;

public static class Colors {
    private const string RICH_TEXT_BLUE_FORMAT = "<color='#66bbff'>{0}</color>";
    private const string RICH_TEXT_GREEN_FORMAT = "<color='#44ee44'>{0}</color>";
    private const string RICH_TEXT_GOLD_FORMAT = "<color='#ffea00'>{0}</color>";

    public static string RichTextBlue(object value) {
        return string.Format(RICH_TEXT_BLUE_FORMAT, value);
    }
    public static string RichTextGreen(object value) {
        return string.Format(RICH_TEXT_GREEN_FORMAT, value);
    }
    public static string RichTextGold(object value) {
        return string.Format(RICH_TEXT_GOLD_FORMAT, value);
    }
}
