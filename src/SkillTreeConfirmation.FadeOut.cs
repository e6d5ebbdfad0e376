// The second part of SkillTreeConfirmation: fading the panel out hides it, so Hide's activeSelf
// check and the next Show's fade-in start from a hidden panel.
public partial class SkillTreeConfirmation {
	public void FadeOut (float duration) {
		// A fade cut short by a new Show stops above 0 and leaves the panel up.
		Fade(canvasGroup.alpha, 0f, duration, () => {
			if (canvasGroup.alpha <= 0f) XGameObject.Deactivate(gameObject);
		});
	}
}
