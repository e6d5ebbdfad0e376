using UnityEngine;
using UnityEngine.UI;

// A Text that shows a number through its format (the level editor's percentages).
public class FormattedText : Text {
	[SerializeField] private string format = "{0:0.#}%";

	public void SetNumber (float number) {
		text = string.Format(format, number);
	}
}
