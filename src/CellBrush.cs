/*
 * Paints one kind of cell onto the section being edited. Initialize must run before Update does
 * anything. Update then raycasts the mouse against the mask, turns the hit into a board cell,
 * clamps it to the board's columns and the section's rows, and moves the "view" child there.
 * GenerateCell makes a new Cell of the type named in cellClass, carrying the probability from the
 * shared slider. Enabling or disabling the brush shows or hides its own UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CellBrush : MonoBehaviour {

	[SerializeField] private GameObject ui;

	public KeyCode key;
	public string cellClass;

	private GameBoard board;
	private LevelEditor levelEditor;
	private LayerMask mask;
	private Transform view;
	private UnityEngine.UI.Slider probabilitySlider;

	public Index2 index { get; private set; }
	public float probability = 1;

	private void Awake() {
		// Transform.Find with a plain name only looks at direct children.
		view = transform.Find("view");
	}

	private void Update() {
		if (board == null || levelEditor.section == null)
			return;

		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit rayHit;
		// On a miss, index keeps its last value, so a click still paints the last hovered cell.
		if (Physics.Raycast(ray, out rayHit, float.MaxValue, mask)) {
			index = board.GetPositionCell(rayHit.point);
			// Columns run from -halfWidth to halfWidth and rows from 0 to the section's last row.
			// With 8 rows, a hit on row 11 becomes row 7.
			var clampedX = Mathf.Clamp(index.x, -board.halfWidth, board.halfWidth);
			var clampedY = Mathf.Clamp(index.y, 0, levelEditor.section.size.y - 1);
			index = new Index2(clampedX, clampedY);
			view.position = board.GetCellPosition(index);
		}
	}

	public void Initialize(GameBoard board, LevelEditor levelEditor, LayerMask mask, UnityEngine.UI.Slider probabilitySlider) {
		this.board = board;
		this.levelEditor = levelEditor;
		this.mask = mask;
		this.probabilitySlider = probabilitySlider;
	}

	public virtual void SetValues(Cell fromCell) {
		if (fromCell == null)
			return;

		probability = fromCell.probability;
		// This also moves the slider that every brush shares.
		probabilitySlider.value = fromCell.probability;
	}

	public virtual Cell GenerateCell() {
		// Type.GetType needs a name it can resolve: a plain name for types in the calling
		// assembly, otherwise an assembly-qualified one.
		var type = Type.GetType(cellClass);
		if (type == null) {
			Debug.LogError("No type found for class \"" + cellClass + "\"");
			return null;
		}

		// The slider is read at paint time, and the value is remembered for the next SetValues or
		// SelectBrush.
		probability = probabilitySlider.value;

		// The type needs a public parameterless constructor, and the cast throws if it isn't a
		// Cell.
		var cell = (Cell)Activator.CreateInstance(type);
		cell.probability = probability;

		return cell;
	}

	private void OnEnable() {
		if (ui != null)
			ui.SetActive(true);
	}
	private void OnDisable() {
		if (ui != null)
			ui.SetActive(false);
	}
}
