/*
 * Fills a panel with the saved high scores for score, gold, distance and kill streak. Each entry
 * shows its amount and the small icon of the character who set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreBreakdown : MonoBehaviour {
	[SerializeField] private Text scoreText;
	[SerializeField] private Text goldText;
	[SerializeField] private Text distanceText;
	[SerializeField] private Text killStreakText;
	[SerializeField] private Image scoreIcon;
	[SerializeField] private Image goldIcon;
	[SerializeField] private Image distanceIcon;
	[SerializeField] private Image killStreakIcon;

	public void Initialize (Save save) {
		// Each high-score record carries both the amount and the character who set it.
		var s = save.GetHighScore(Save.ScoreType.Score);
		var g = save.GetHighScore(Save.ScoreType.Gold);
		var d = save.GetHighScore(Save.ScoreType.Distance);
		var k = save.GetHighScore(Save.ScoreType.KillStreak);

		scoreText.text = s.amount.ToString();
		goldText.text = g.amount.ToString();
		distanceText.text = d.amount.ToString();
		killStreakText.text = k.amount.ToString();

		// Each icon comes from the PlayerView on the recording character's prefab; the character
		// must resolve to a prefab that has a PlayerView child, or this throws.
		scoreIcon.sprite = CharacterPrefabs.GetCharacter(s.character).prefab.GetComponentInChildren<PlayerView>().smallIcon;
		goldIcon.sprite = CharacterPrefabs.GetCharacter(g.character).prefab.GetComponentInChildren<PlayerView>().smallIcon;
		distanceIcon.sprite = CharacterPrefabs.GetCharacter(d.character).prefab.GetComponentInChildren<PlayerView>().smallIcon;
		killStreakIcon.sprite = CharacterPrefabs.GetCharacter(k.character).prefab.GetComponentInChildren<PlayerView>().smallIcon;

		// Resizes each image to its sprite, since characters' small icons can differ in pixel
		// size.
		scoreIcon.SetNativeSize();
		goldIcon.SetNativeSize();
		distanceIcon.SetNativeSize();
		killStreakIcon.SetNativeSize();
	}
}
