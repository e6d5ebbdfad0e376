using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using B = Host.Build;
using Object = UnityEngine.Object;

namespace Host
{
    // The LevelEditor scene (index 4): the board and view as in a run with a player in the scene, the editor panel
    // (levels, environment and sections dropdowns, the section's fields, length slider and toggle, the level details),
    // the brush selector with a brush per cell type the environments have a piece for, the camera rig over the board
    // and the raycast surface under it, with the LevelEditorScene root.
    public static class EditorScene
    {
        static UnityAction<T> Call<T>(Object target, string method) { return (UnityAction<T>)Delegate.CreateDelegate(typeof(UnityAction<T>), target, method); }

        // A dropdown; its list's items are buttons "item i", each choosing option i.
        static Dropdown Drop(string name, Transform parent, int items)
        {
            var d = B.Obj(name, parent).AddComponent<Dropdown>();
            d.captionText = B.Text("caption", d.transform);
            for (int i = 0; i < items; i++) UnityEventTools.AddIntPersistentListener(B.Button("item " + i, d.transform).onClick, Call<int>(d, "set_value"), i);
            return d;
        }

        // An input field; each preset button types its text into it and presses Return.
        static InputField Field(string name, Transform parent, params string[] presets)
        {
            var f = B.Obj(name, parent).AddComponent<InputField>();
            f.textComponent = B.Text("text", f.transform);
            var keyboard = B.Add<Keyboard>(f.gameObject, ("field", f));
            foreach (var p in presets) UnityEventTools.AddStringPersistentListener(B.Button(p, f.transform).onClick, keyboard.Type, p);
            return f;
        }

        // A slider; a tap on the track at a step button sets its value.
        static Slider Slide(string name, Transform parent, float max, bool whole, params float[] steps)
        {
            var s = B.Obj(name, parent).AddComponent<Slider>();
            s.maxValue = max;
            s.wholeNumbers = whole;
            foreach (float v in steps) UnityEventTools.AddFloatPersistentListener(B.Button(v.ToString(), s.transform).onClick, Call<float>(s, "set_value"), v);
            return s;
        }

        public static void Build()
        {
            var roots = new List<GameObject>();
            GameObject Root(string name, string tag = null) { var go = B.Obj(name, (Transform)null, tag); roots.Add(go); return go; }
            GameObject Canvas(string name) { var go = Root(name); go.AddComponent<RectTransform>(); go.AddComponent<Canvas>(); return go; }
            // The raycast surface's layer: an unnamed one, touching no other layer (decor and pieces never take the brushes' ray).
            const int surfaceLayer = 20;
            LayerMask mask = 1 << surfaceLayer;
            for (int i = 0; i < 32; i++) Physics.IgnoreLayerCollision(surfaceLayer, i);

            using (Engine.Prefabs())
            {
                var view = MainScene.Board(Root("board", "board"), Root("board view"));
                var board = (GameBoardInfinite)view.gameBoard;
                var player = Object.Instantiate(Characters.Prefab(Character.Hero));
                roots.Add(player.gameObject);
                var surface = Root("board surface");
                surface.layer = surfaceLayer;
                surface.transform.position = new Vector3(0, -0.05f, 49.5f);
                B.Add<BoxCollider>(surface, ("size", new Vector3(3, 0.1f, 100)));
                var ambienceGo = Root("ambience");
                var ambience = B.Add<Ambience>(ambienceGo, ("boardView", view), ("sun", B.Obj("sun", ambienceGo).AddComponent<Light>()), ("fogStart", 5f), ("fogEnd", 20f));

                // The editor panel; its animator's "on" slides it in.
                var ui = Canvas("editor");
                ui.AddComponent<Animator>();
                var panel = B.Canvas("panel", ui.transform).AddComponent<CanvasGroup>();
                Transform p = panel.transform;
                var levels = Drop("levels", p, 4);
                var types = Drop("environment", p, view.environments.Count);
                var sections = Drop("sections", p, 8);
                var directory = Field("directory", p);
                var inputs = B.Obj("inputs", p).transform;
                var sectionName = Field("name", inputs, "boss");
                var weighting = Field("weighting", inputs, "0.5", "3");
                var probability = B.Add<FormattedText>(B.Obj("section probability", inputs), ("font", B.Font()));
                var length = Slide("length", inputs, 40, true, 4, 7, 8, 12);
                length.minValue = 2;
                var canShiftX = B.Obj("can shift x", inputs).AddComponent<Toggle>();
                B.Text("label", canShiftX.transform, "can shift x");
                var editor = B.Add<LevelEditor>(ui, ("toggleKey", KeyCode.T), ("collapseKey", KeyCode.C), ("previousSectionKey", KeyCode.Comma), ("nextSectionKey", KeyCode.Period),
                    ("levelsDropdown", levels), ("typeDropdown", types), ("sectionsDropdown", sections), ("directoryField", directory), ("sectionName", sectionName),
                    ("lengthSlider", length), ("weighting", weighting), ("probabilityLabel", probability), ("canShiftXToggle", canShiftX), ("board", board),
                    ("boardView", view), ("ambience", ambience), ("inputPanel", inputs), ("probabilityCanvas", Canvas("probability texts").GetComponent<Canvas>()),
                    ("probabilityTextPrefab", B.Add<FormattedText>(B.Obj("probability text"), ("font", B.Font()))), ("probabilityGradient", new Gradient()));
                Common.Listen(levels.onValueChanged, editor, "SelectLevel");
                Common.Listen(types.onValueChanged, editor, "SetEnvironmentType");
                Common.Listen(sections.onValueChanged, editor, "Load");
                Common.Listen(directory.onEndEdit, editor, "SaveEditorPath");
                Common.Listen(sectionName.onEndEdit, editor, "SetName");
                Common.Listen(weighting.onEndEdit, editor, "SetWeighting");
                UnityEventTools.AddVoidPersistentListener(weighting.onEndEdit, editor.OnWeightingEndEdit);
                Common.Listen(length.onValueChanged, editor, "SetLength");
                Common.Listen(canShiftX.onValueChanged, editor, "SetCanShiftX");
                foreach (var (label, method) in new[] { ("new section", "NewSection"), ("delete section", "DeleteSection"), ("save", "Save"), ("reload", "Reload"), ("refresh", "UpdateLevelList") })
                    B.Button(label, p, editor, method, label);

                // The level details (ContextMenu actions); preset buttons stand in for typing their inspector values.
                var details = B.Add<LevelDetailsEditor>(B.Obj("details", p), ("enemyProbabilityPerRow", 0.5f), ("coinProbabilityPerRow", 0.25f), ("levelEditor", editor));
                foreach (var (label, method) in new[] { ("new length", "SaveNewLength"), ("new environment", "SaveNewEnvironment"), ("enemy ppr", "SetEnemyPPR"), ("coin ppr", "SetCoinPPR") })
                    B.Button(label, details.transform, details, method, label);
                foreach (var (field, values) in new[] { ("length", new[] { 20, 60 }), ("environmentType", Enumerable.Range(0, view.environments.Count).ToArray()) })
                {
                    var inspector = B.Add<InspectorField>(B.Obj(field, details.transform), ("target", details), ("field", field));
                    foreach (int v in values) UnityEventTools.AddIntPersistentListener(B.Button(v.ToString(), inspector.transform).onClick, inspector.Set, v);
                }

                // Brushes: the eraser, then one per Cell subclass with a piece in the environments, each with its cursor "view"; keys 0-9, then F1...
                var holder = Root("brushes").transform;
                var selectorGo = Canvas("brush selector");
                var brushSettings = B.Obj("brush settings", selectorGo);
                var probabilitySlider = Slide("probability", brushSettings.transform, 1, false, 0.25f, 0.5f, 1);
                var pieceTypes = view.environments.SelectMany(e => e.pieces).Select(piece => piece.cellType).ToList();
                var cells = typeof(Cell).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Cell))).Select(t => (Cell)Activator.CreateInstance(t))
                    .Where(c => pieceTypes.Contains(c.type)).OrderBy(c => c.type).ToList();
                cells.Insert(0, null);
                for (int i = 0; i < cells.Count; i++)
                {
                    var go = B.Obj(cells[i]?.GetType().Name ?? "eraser", holder);
                    B.Model("view", go.transform);
                    var brushUi = B.Obj(go.name + " settings", brushSettings);
                    Toggle[] Toggles(params string[] names) { return names.Select(n => B.Obj(n, brushUi).AddComponent<Toggle>()).ToArray(); }
                    var brush = cells[i] == null ? go.AddComponent<EraserCellBrush>() : cells[i] is SlopeCell ? go.AddComponent<SlopeBrush>() : cells[i] is RhythmTrapCell ? go.AddComponent<RhythmTrapBrush>() : go.AddComponent<CellBrush>();
                    if (brush is SlopeBrush) foreach (var t in Toggles("left", "right", "forward", "back")) B.Set(brush, t.name, t);
                    if (brush is RhythmTrapBrush) B.Set(brush, "toggles", Toggles(Enumerable.Range(0, 8).Select(n => "beat " + n).ToArray()));
                    B.Set(brush, "ui", brushUi);
                    brush.cellClass = cells[i]?.GetType().Name ?? "";
                    brush.key = i < 10 ? KeyCode.Alpha0 + i : KeyCode.F1 + i - 10;
                }
                var template = B.Obj("template", selectorGo);
                template.SetActive(false);
                template.AddComponent<Toggle>().group = selectorGo.AddComponent<ToggleGroup>();
                B.Text("label", template.transform);
                var selector = B.Add<CellBrushSelector>(selectorGo, ("template", template), ("brushHolder", holder), ("board", board), ("boardView", view),
                    ("levelEditor", editor), ("mask", mask), ("probabilitySlider", probabilitySlider), ("brushSettingsUI", brushSettings), ("editorCanvas", ui.GetComponent<Canvas>()));
                UnityEventTools.AddVoidPersistentListener(p.Find("refresh").GetComponent<Button>().onClick, selector.ActivateAvailableBrushes);
                UnityEventTools.AddVoidPersistentListener(levels.onValueChanged, selector.ActivateAvailableBrushes);
                var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
                UnityEventTools.AddVoidPersistentListener(entry.callback, selector.OnClickBoard);
                surface.AddComponent<EventTrigger>().triggers.Add(entry);

                // The camera rig: arrows move the camera target a row or turn the holder; the camera looks down on the board.
                var target = Root("camera target");
                target.transform.position = new Vector3(0, 0, 5.5f);
                var cameraHolder = B.Obj("camera holder", target).transform;
                var cam = Common.MainCamera("camera", cameraHolder);
                cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
                B.Add<CameraControls>(cam, ("zoomedInPosition", new Vector3(0, 12, 0)), ("zoomedOutPosition", new Vector3(0, 30, 0)), ("zoomCurve", AnimationCurve.Linear(0, 0, 1, 1)),
                    ("cameraHolder", cameraHolder), ("followTarget", target.transform), ("board", board), ("editorCanvas", ui.GetComponent<Canvas>()), ("levelEditor", editor));
                B.Add<EditorView>(ui, ("editor", editor), ("panel", panel), ("brushes", holder), ("view", view), ("probability", probabilitySlider), ("status", B.Text("status", ui.transform)));

                // The root wakes after the rest, then the brush selector (its Start shows the brushes for the level the root's Start
                // opened) and the pointer input, which reads the clicks after the brushes have followed the mouse.
                var scene = B.Add<LevelEditorScene>(Root("scene"), ("player", player), ("gameBoardView", view), ("editor", editor));
                Common.Prefabs(scene);
                roots.Remove(selectorGo);
                roots.Add(selectorGo);
                B.Add<PhysicsPointer>(Root("event system"), ("eventMask", mask));
            }
            Engine.Awaken(roots.ToArray());
        }
    }

    // Stands in for the event system's input module with a physics raycaster on the main camera: a mouse button
    // released over a collider on eventMask sends pointer up to its event trigger.
    public class PhysicsPointer : MonoBehaviour
    {
        public LayerMask eventMask;

        void Update()
        {
            for (int b = 0; b < 2; b++)
                if (Input.GetMouseButtonUp(b) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.MaxValue, eventMask))
                    ExecuteEvents.ExecuteHierarchy(hit.collider.gameObject, new PointerEventData(EventSystem.current) { button = (PointerEventData.InputButton)b, position = Input.mousePosition },
                        ExecuteEvents.pointerUpHandler);
        }
    }

    // Stands in for the keyboard: types a text into the field (if it takes input) and presses Return, ending the edit.
    public class Keyboard : MonoBehaviour
    {
        public InputField field;

        public void Type(string text)
        {
            field.ActivateInputField();
            if (!field.isFocused) return;
            field.text = text;
            field.DeactivateInputField();
        }
    }

    // Stands in for the inspector, where a value is typed into a component's field.
    public class InspectorField : MonoBehaviour
    {
        public Object target;
        public string field;

        public void Set(int value) { Build.Set(target, field, value); }
    }

    // Stands in for the editor's animator controller (the "on" bool slides the panel in) and for what the screen draws
    // but `show` can't read: the open level, the selected brush and the cell under the mouse, the section's cells row by row from the
    // start (. empty, E enemy, C coin, SE shield enemy..., with the probability in % when below 1) and the pieces shown.
    public class EditorView : MonoBehaviour
    {
        public LevelEditor editor;
        public CanvasGroup panel;
        public Transform brushes;
        public GameBoardView view;
        public Slider probability;
        public Text status;

        void LateUpdate()
        {
            panel.alpha = GetComponent<Animator>().GetBool("on") ? 1 : 0;
            panel.interactable = panel.blocksRaycasts = panel.alpha > 0;
            var s = editor.section;
            var l = editor.level;
            var brush = brushes.GetComponentsInChildren<CellBrush>().FirstOrDefault();
            string Code(Cell c) { return c == null ? "." : string.Concat(c.type.ToString().Where(char.IsUpper)) + (c.probability < 1 ? (c.probability * 100).ToString("0") : ""); }
            string cells = s == null ? "" : string.Join(" | ", Enumerable.Range(0, s.size.y).Select(y => string.Join(" ", Enumerable.Range(0, s.size.x).Select(x => Code(s[x, y])))));
            status.text = (l == null ? "" : $"level {l.name} (length {l.length}, environment {l.environmentType}); ") + $"brush {(brush ? brush.name + " at " + brush.index : "none")}, probability {probability.value:0.00}; " +
                (s == null ? "no section" : $"section {s.name}: {s.size.y} rows, weighting {s.weighting}, can shift x {s.canShiftX}, cells {cells}") +
                $"; {view.GetComponentsInChildren<Piece>().Count(pc => !pc.transform.parent.GetComponentInParent<Piece>())} pieces shown";
        }
    }
}
