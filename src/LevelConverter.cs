/*
 * Converts every .txt level in the top level of oldDirectory into a LevelV2 with the same name,
 * length and environment type, and saves it under newDirectory. Files that Level.Load returns null
 * for are reported through the notification panel and skipped.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Converts Level binaries from old format to new format
/// </summary>
public class LevelConverter : MonoBehaviour
{
	[SerializeField] private string oldDirectory = string.Empty;
	[SerializeField] private string newDirectory = string.Empty;

	void Start()
	{
		// Defaults are applied in Start, so they hold only after the component has started; for
		// example, oldDirectory levels gives newDirectory levels_new.
		if (string.IsNullOrEmpty(oldDirectory))
			oldDirectory = SettingsPanel.GetEditorSectionsPath();

		if (string.IsNullOrEmpty(newDirectory))
			newDirectory = oldDirectory + "_new";
	}

	[ContextMenu("Convert")]
	public void Convert()
	{
		string[] paths = Directory.GetFiles(oldDirectory, "*.txt", SearchOption.TopDirectoryOnly);

		foreach (var path in paths)
		{
			Level level = Level.Load(path);

			if (level == null)
			{
				Singleton<NotificationPanel>.instance.ShowError("Bad level file.  Skipping: " + path);
				continue;
			}

			LevelV2 converted = new LevelV2(level.name, level.length, level.environmentType);

			converted.startSection = ConvertSection(level.startSection);

			for (int i = 0; i < level.sections.Count; ++i)
				converted.sections.Add(ConvertSection(level.sections[i]));

			converted.Save(newDirectory);
		}
	}

	private BoardSectionV2 ConvertSection(BoardSection oldSection)
	{
		BoardSectionV2 converted = new BoardSectionV2(oldSection.name, oldSection.size.y);
		// v1 sections carry no weighting, so every converted section gets an equal weight of 1.
		converted.weighting = 1; // No weighting in v1

		// Copy the shift allowance
		converted.canShiftX = oldSection.canShiftX;

		// Copy the cell order
		converted.SetCells(oldSection.GetCells());

		return converted;
	}
}
