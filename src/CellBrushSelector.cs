/*
 * Builds one toggle per child CellBrush from a template and keeps only the chosen brush's
 * GameObject active. Start hands each brush the shared board, editor, mask and probability slider.
 * It wires each toggle to SelectBrush and labels it with the brush name and key.
 * ActivateAvailableBrushes hides toggles whose cell type the level's environment has no piece for.
 * OnClickBoard right-click picks the brush matching the clicked cell and copies its settings. A
 * left-click writes that brush's cell into the section and regenerates. Number keys map to toggles
 * unless a field has focus or Shift is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CellBrushSelector : MonoBehaviour {

	[SerializeField] private GameObject template;
	/// <summary>
	/// Replaced in Start, so toggles[i] always belongs to brushes[i].
	/// </summary>
	[SerializeField] private List<Toggle> toggles;
	[SerializeField] private GameObject brushHolder;
	[SerializeField] private GameBoard board;
	[SerializeField] private GameBoardView boardView;
	[SerializeField] private LevelEditor levelEditor;
	[SerializeField] private LayerMask mask;
	[SerializeField] private UnityEngine.UI.Slider probabilitySlider;
	[SerializeField] private GameObject brushSettingsUI;
	[SerializeField] private Canvas editorCanvas;

	private UnityEngine.UI.InputField[] inputFields;

	private CellBrush[] brushes;
	/// <summary>
	/// Start turns on toggle 1, so there must be at least two brushes. Slot 0 is where a null cell
	/// maps and is never hidden while a level is loaded.
	/// </summary>
	private int brushIndex = 1;

	private CellBrush selectedBrush {
		get { return brushes[brushIndex]; }
	}

	private void Start() {
		inputFields = editorCanvas.GetComponentsInChildren<UnityEngine.UI.InputField>(true);
		toggles = new List<Toggle>();
		brushes = brushHolder.GetComponentsInChildren<CellBrush>();
		for (int i = 0; i < brushes.Length; i++) {
			brushes[i].Initialize(board, levelEditor, mask, probabilitySlider);
			var buttonClone = Instantiate<GameObject>(template);
			var toggle = buttonClone.GetComponent<Toggle>();
			// Copies the loop variable so each listener keeps its own index.
			int capturedIndex = i;
			toggle.onValueChanged.AddListener((toggled) => {
				if (toggled)
					SelectBrush(capturedIndex);
			});
			toggles.Add(toggle);
			buttonClone.SetActive(true);
			// worldPositionStays false keeps the template's layout values under the new parent.
			buttonClone.transform.SetParent(transform, false);
			var extension = string.Empty;
			if (brushes[i].key != KeyCode.None)
				extension = string.Format(" ({0})", brushes[i].key);
			foreach (var text in buttonClone.GetComponentsInChildren<Text>(true))
				text.text = brushes[i].name + extension;
			// The listener is already attached, so turning this toggle on calls SelectBrush during
			// Start.
			if (i == brushIndex)
				toggle.isOn = true;
		}
		ActivateAvailableBrushes();
	}

	public void ActivateAvailableBrushes() {
		for (int i = 0; i < brushes.Length; i++) {
			// Nothing is shown without a level. Slot 0 always is. Other brushes create a throwaway
			// Cell by reflection only to read its type for the environment check.
			bool activate = levelEditor.level != null && (i == 0
				|| boardView.EnvironmentHasPieceForType(levelEditor.level.environmentType, ((Cell)System.Activator.CreateInstance(System.Type.GetType(brushes[i].cellClass))).type));
			toggles[i].gameObject.SetActive(activate);
		}
	}

	public void SelectBrush(int brushIndex) {
		this.brushIndex = brushIndex;
		// Probability settings are hidden for the eraser and when no level is loaded.
		brushSettingsUI.SetActive(levelEditor.level != null && brushes[brushIndex].GetType() != typeof(EraserCellBrush));
		probabilitySlider.value = brushes[brushIndex].probability;
		for (int i = 0; i < brushes.Length; i++)
			brushes[i].gameObject.SetActive(i == brushIndex);
	}

	/// <summary>
	/// Matches on the exact runtime type of the clicked cell and takes the first brush whose
	/// cellClass resolves to it. If none matches, the current brush stays. Setting isOn already
	/// calls SelectBrush through the listener.
	/// </summary>
	private int SelectBrushButton(Cell cell) {
		if (cell == null) {
			toggles[0].isOn = true;
			return 0;
		}

		for (int i = 0; i < brushes.Length; i++) {
			if (cell.GetType() == System.Type.GetType(brushes[i].cellClass)) {
				toggles[i].isOn = true;
				return i;
			}
		}
		return brushIndex;
	}

	public void OnClickBoard() {
		var index = Index2.ZERO;
		if (Input.GetMouseButtonUp(1)) {
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit rayHit;
			if (Physics.Raycast(ray, out rayHit, float.MaxValue, mask)) {
				index = board.AsZeroIndex(board.GetPositionCell(rayHit.point));
				int selected = SelectBrushButton(board[index]);
				SelectBrush(selected);
				selectedBrush.SetValues(levelEditor.section[index]);
			}
		}

		// Checked after the right-click branch, so a brush chosen there is already active.
		if (!selectedBrush.isActiveAndEnabled)
			return;

		if (Input.GetMouseButtonUp(0)) {
			var cell = selectedBrush.GenerateCell();
			// Uses the brush's clamped hover index rather than a new raycast. A null from the
			// eraser clears the cell.
			levelEditor.section[board.AsZeroIndex(selectedBrush.index)] = cell;
			levelEditor.Generate();
		}
	}

	private void Update() {
		for (int i = 0; i < inputFields.Length; i++) {
			if (inputFields[i].isFocused)
				return;
		}

		if (!InputUtils.ShiftHeld()) {
			for (int i = 0; i < brushes.Length; i++) {
				// Toggles hidden by ActivateAvailableBrushes can't be picked by key.
				if (Input.GetKeyDown(brushes[i].key) && toggles[i].gameObject.activeSelf)
					toggles[i].isOn = true;
			}
		}
	}
}
