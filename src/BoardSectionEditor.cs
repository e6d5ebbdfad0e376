/*
 * Runs an editor panel for one board section, with its files kept as .txt files in a directory
 * typed into an input field. SetPath writes that field and creates the directory if it is missing.
 * It then refills the sections dropdown with file paths relative to the directory and loads the
 * first one. The length slider is rounded to an even row count that resizes both the view and the
 * section before regenerating. Generate clears the board and view and applies the environment
 * picked in the type dropdown. The panel's visibility is the Animator bool "on", which the toggle
 * key flips.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BoardSectionEditor : MonoBehaviour {

	/// <summary>
	/// NewSection appends this extension, but UpdateSectionsList searches for the literal pattern
	/// "*.txt".
	/// </summary>
	public const string EXTENSION = ".txt";

	public KeyCode toggleKey;
	public GameBoardInfinite board;
	public GameBoardView boardView;
	public UnityEngine.UI.InputField directoryField;
	public CellBrush clicker;
	public UnityEngine.UI.Slider lengthSlider;
	public UnityEngine.UI.InputField weightingField;
	public UnityEngine.UI.Dropdown sectionsDropdown;
	public UnityEngine.UI.Dropdown typeDropdown;
	public Ambience ambience;

	/// <summary>
	/// Created in Awake, so it already exists when Start or any UI callback runs.
	/// </summary>
	public BoardSectionV2 section { get; private set; }

	private Animator animator;

	/// <summary>
	/// Visibility lives only in the Animator parameter, so TogglePanel works by reading it back and
	/// inverting it.
	/// </summary>
	private bool isOn {
		get { return animator.GetBool("on"); }
	}

	private string directory {
		get { return directoryField.text; }
	}
	/// <summary>
	/// Plain concatenation with no separator added: the directory text must end with a separator to
	/// match the relative names that UpdateSectionsList stored. With an empty dropdown it is just
	/// the directory.
	/// </summary>
	private string fullPath {
		get {
			if (sectionsDropdown.options.Count > 0)
				return directory + sectionsDropdown.options[sectionsDropdown.value].text;
			return directory;
		}
	}

	private void Awake() {
		animator = GetComponent<Animator>();
		section = new BoardSectionV2("temp", 4);
	}

	private void Start() {
		// Flips whatever "on" value the Animator starts with.
		TogglePanel();
	}

	private void Update() {
		// The key only works while the board's GameObject is active.
		if (board.gameObject.IsActiveAndNotNull() && Input.GetKeyDown(toggleKey))
			TogglePanel();
	}

	public void NewSection(string name) {
		if (string.IsNullOrEmpty(name))
			return;

		// The extension check is case-sensitive, so "a.TXT" becomes "a.TXT.txt".
		if (!Path.GetExtension(name).Equals(EXTENSION))
			name += EXTENSION;

		foreach (var option in sectionsDropdown.options) {
			if (option.text.Equals(name)) {
				Debug.LogError("Section name already taken");
				return;
			}
		}
	}

	public void UpdateSectionsList() {
		sectionsDropdown.ClearOptions();
		// AllDirectories includes subfolders. Replace strips the directory prefix, so with
		// directory "levels/" the file "levels/sub/a.txt" is listed as "sub/a.txt".
		string[] files = Directory.GetFiles(directory, "*.txt", SearchOption.AllDirectories);
		for (int i = 0; i < files.Length; i++) {
			files[i] = files[i].Replace(directory, string.Empty);
		}
		sectionsDropdown.AddOptions(new List<string>(files));
		// Selection is reset to the first entry, and Load runs only when at least one file was
		// found.
		sectionsDropdown.value = 0;
		if (sectionsDropdown.options.Count <= 0)
			return;
		Load();
	}

	public void TogglePanel() {
		animator.SetBool("on", !isOn);
	}

	public void Load() {
		if (!File.Exists(fullPath))
			return;
	}

	public void SetLength(float length) {
		// Halving, rounding and doubling gives an even count. For 7 it gives 3.5, then 4, then 8.
		// For 5 it gives 2.5, which Mathf.RoundToInt rounds to the even 2, so the result is 4.
		int even = Mathf.RoundToInt(length / 2) * 2;
		// Slider events that don't change the row count skip the rebuild. `even` is an int, so
		// this calls the int overload rather than recursing.
		if (even != boardView.numRows)
			SetLength(even);
	}

	public void SetLength(int length) {
		boardView.numRows = length;
		// Section width always follows the board. Only the row count comes from the slider.
		section.SetSize(board.width, length);
		Generate();
	}

	public void SetPath(string path) {
		if (string.IsNullOrEmpty(path))
			return;
		// `directory` reads this field, so it must be written before the existence check and the
		// listing.
		directoryField.text = path;
		// automagically create it if its not there
		if (!Directory.Exists(directory))
			Directory.CreateDirectory(directory);
		UpdateSectionsList();
	}

	public void SetEnvironmentType(int environmentType) {
		// Generate takes the environment from typeDropdown, not from this argument.
		Generate();
	}

	public void SetWeighting(string weighting) {
		float newWeighting = 0;
		// Text that fails to parse leaves 0, so an invalid entry sets the weighting to 0. Parsing
		// follows the current culture.
		float.TryParse(weighting, out newWeighting);
		section.weighting = newWeighting;
	}

	public void Save() {
		if (!Directory.Exists(directory))
			Directory.CreateDirectory(directory);
	}

	public void Generate() {
		// The null test must come first, because reading board.gameObject on a missing board would
		// throw.
		if (board == null || !board.gameObject.IsActiveAndNotNull())
			return;

		if (Stepper.stepperExists)
			Stepper.defaultStepper.RemoveNonPersistentSteppables();
		board.Clear();
		boardView.Clear();
		// The dropdown index is used straight into boardView.environments, so the two must list
		// environments in the same order.
		ambience.ChangeEnvironment(boardView.environments[typeDropdown.value]);
	}
}
