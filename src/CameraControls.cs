/*
 * Drives the editor camera. Scroll moves a 0–1 zoom target, and each frame eases the actual zoom
 * toward it and maps it through zoomCurve to a local position between the zoomed-in and zoomed-out
 * points. Arrow keys step the follow target by one cell or turn the camera holder in fixed
 * intervals, with smoothing. Key input is skipped while any editor input field has focus or Shift
 * is held. Selecting a section in the level editor returns the follow target to its starting
 * position.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour {

	public float zoomSpeed = 1;
	public float zoomSmooth = 1;
	public Vector3 zoomedInPosition;
	public Vector3 zoomedOutPosition;
	public AnimationCurve zoomCurve;
	/// <summary>
	/// Degrees added or removed from the desired yaw per arrow press.
	/// </summary>
	[SerializeField] private float rotateInterval = 20;
	[SerializeField] private float rotationSpeed = 5;

	[SerializeField] private Transform cameraHolder;
	public Transform followTarget;
	public GameBoard board;

	[SerializeField] private Canvas editorCanvas;
	[SerializeField] private LevelEditor levelEditor;
	private UnityEngine.UI.InputField[] inputFields;

	private float zoomAmount;
	/// <summary>
	/// Eased value between zoomAmount's history and target. With zoomSmooth 1 at 60 fps it closes
	/// about 1/60 of the gap per frame.
	/// </summary>
	private float intermediateZoomAmount;
	private Vector3 targetStartPosition;
	private float rotation;
	private float desiredRotation;

	private void Start() {
		// Passing true also finds fields under inactive objects.
		inputFields = editorCanvas.GetComponentsInChildren<UnityEngine.UI.InputField>(true);
		targetStartPosition = followTarget.transform.position;
		// Removed in OnDestroy so the editor's event never calls a destroyed component.
		levelEditor.onSectionSelect += OnSectionSelect;
	}

	private void OnDestroy() {
		levelEditor.onSectionSelect -= OnSectionSelect;
	}

	private void OnSectionSelect(BoardSectionV2 section) {
		followTarget.transform.position = targetStartPosition;
	}

	private void Update() {
		intermediateZoomAmount = Mathf.Lerp(intermediateZoomAmount, zoomAmount, Time.deltaTime * zoomSmooth);
		float t = zoomCurve.Evaluate(intermediateZoomAmount);
		// Zoom is applied before the focus check, so it keeps easing while the user types.
		transform.localPosition = Vector3.Lerp(zoomedInPosition, zoomedOutPosition, t);

		for (int i = 0; i < inputFields.Length; i++) {
			// Returning here also skips the rotation easing, so a turn in progress pauses while a
			// field has focus.
			if (inputFields[i].isFocused)
				return;
		}


		if (!Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)) {
			// Translate works in local space, so the target moves one cell along its own forward
			// axis.
			if (Input.GetKeyDown(KeyCode.UpArrow))
				followTarget.Translate(0, 0, board.cellSize);
			else if (Input.GetKeyDown(KeyCode.DownArrow))
				followTarget.Translate(0, 0, -board.cellSize);

			if (Input.GetKeyDown(KeyCode.LeftArrow))
				desiredRotation -= rotateInterval;
			else if (Input.GetKeyDown(KeyCode.RightArrow))
				desiredRotation += rotateInterval;

			// desiredRotation is never wrapped. Three right presses at 20 give 60, and the holder
			// eases toward it.
			rotation = Mathf.Lerp(rotation, desiredRotation, rotationSpeed * Time.deltaTime);
			cameraHolder.eulerAngles = new Vector3(0, rotation, 0);
		}
	}

	public void Scroll() {
		// Scaled by deltaTime, so the zoom per scroll tick depends on frame time.
		zoomAmount += Input.mouseScrollDelta.y * zoomSpeed * Time.deltaTime;
		zoomAmount = Mathf.Clamp01(zoomAmount);
	}
}
