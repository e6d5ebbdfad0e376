/*
 * Loads every level file from a chosen folder into the level, environment and section dropdowns,
 * and shows the selected section on the board. UI callbacks change the level or section and set
 * needsRegenerate, and Update then calls Generate once to rebuild the board, switch the ambience
 * and redraw probability labels. The section dropdown lists the start section at index 0 followed
 * by level.sections in sorted order, so an index into level.sections is the dropdown value minus
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System;

public class LevelEditor : MonoBehaviour
{
    public const string EXTENSION = ".txt";
    [SerializeField] KeyCode toggleKey;
    [SerializeField] KeyCode collapseKey;
    [SerializeField] KeyCode previousSectionKey;
    [SerializeField] KeyCode nextSectionKey;
    [SerializeField] Dropdown levelsDropdown;
    [SerializeField] Dropdown typeDropdown;
    [SerializeField] Dropdown sectionsDropdown;
    [SerializeField] InputField directoryField;
    [SerializeField] InputField sectionName;
    [SerializeField] CellBrush clicker;
    [SerializeField] Slider lengthSlider;
    [SerializeField] InputField weighting;
    [SerializeField] FormattedText probabilityLabel;
    [SerializeField] Toggle canShiftXToggle;
    [SerializeField] GameBoardInfinite board;
    [SerializeField] GameBoardView boardView;
    [SerializeField] Ambience ambience;
    [SerializeField] GameObject inputPanel;
    [SerializeField] Canvas probabilityCanvas;
    [SerializeField] FormattedText probabilityTextPrefab;
    [SerializeField] Gradient probabilityGradient;

    Animator animator;
    List<LevelV2> levels;

    public event Action<LevelV2> onLevelSelect;
    public event Action<BoardSectionV2> onSectionSelect;
    public bool needsRegenerate {get;set;}
    public LevelV2 level
    {
        // Assumes levelsDropdown was filled from levels in the same order, as UpdateLevelList
        // does; an empty list gives null.
        get{ return levels.Count == 0 ? null : levels[levelsDropdown.value]; }
    }
    public BoardSectionV2 section // maybe null if there are no sections, or if the selected section is invalid..
    {
        get
        {
            if(level == null)
                return null;
                
            return sectionsDropdown.value == 0 ? level.startSection : level.sections[sectionsDropdown.value - 1]; // -1 for startsection
        }
    }
    bool isOn{get{ return animator.GetBool("on"); }}
    string directory{get{ return directoryField.text; }}

    void Awake()
    {
        this.levels = new List<LevelV2>();
        animator = GetComponent<Animator>();
    }
    void Start()
    {
        TogglePanel();
    }
    void Update()
    {
        // Regeneration is deferred to here so several changes in one frame cause a single rebuild.
        if(needsRegenerate)
            Generate();

        // Shortcut controls
        if(InputUtils.ShiftHeld()) // move in shift direction
        {
            if(Input.GetKeyDown(KeyCode.RightArrow))
                Shift(1, 0);
            else if(Input.GetKeyDown(KeyCode.LeftArrow))
                Shift(-1, 0);
            else if(Input.GetKeyDown(KeyCode.UpArrow))
                Shift(0, 1);
            else if(Input.GetKeyDown(KeyCode.DownArrow))
                Shift(0, -1);
        }
        else
        {
            if(board.gameObject.IsActiveAndNotNull() && Input.GetKeyDown(toggleKey))
                TogglePanel();

            if(Input.GetKeyDown(collapseKey))
                inputPanel.SetActive( !inputPanel.activeSelf );

            if(sectionsDropdown.options.Count > 0)
            {
                if(Input.GetKeyDown(previousSectionKey))
                    sectionsDropdown.value = MathUtils.Mod(sectionsDropdown.value - 1, sectionsDropdown.options.Count);
                else if(Input.GetKeyDown(nextSectionKey))
                    sectionsDropdown.value = MathUtils.Mod(sectionsDropdown.value + 1, sectionsDropdown.options.Count);
            }
        }
    }

    bool shiftHeld{get{ return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift); }}
    void Shift(int x, int y)
    {
        // Moves the cell contents of the current section; with no section the shortcut does nothing.
        if(section == null)
            return;

        section.Shift(x, y);
        // Moving the contents changes what the board shows, so a rebuild is queued rather than run
        // immediately.
        needsRegenerate = true;
    }

    void UpdateProbabilityTexts()
    {
        // Labels are rebuilt from scratch each time; Destroy takes effect at frame end, so old and
        // new labels briefly coexist under the canvas.
        foreach(Transform child in probabilityCanvas.transform) // destroy previous..
            Destroy(child.gameObject);

        Index2 size = section.size;
        for(int y = 0; y < size.y; y++)
        {
            for(int x = 0; x < size.x; x++)
            {
                Cell cell = section[x, y];
                float cellProbability = cell == null ? 0 : section[x, y].probability;
                // Only uncertain cells get a label: empty cells count as probability 0, and cells
                // at exactly 0 or 1 are skipped.
                if(cellProbability == 0 || cellProbability == 1)
                    continue;

                Vector3 cellPosition = board.GetCellPosition(new Index2(x, y), true);
                cellPosition -= new Vector3(0, 0, 1f);
                FormattedText text = Instantiate(probabilityTextPrefab, cellPosition, Quaternion.identity, probabilityCanvas.transform);
                // Shown as a percentage, e.g. 0.35 becomes 35; the gradient is sampled with the
                // raw 0 to 1 value.
                text.SetNumber(cellProbability * 100);
                text.color = probabilityGradient.Evaluate(cellProbability);
            }
        }
    }

    public void SaveEditorPath(string path)
    {
        // The stored path is read back rather than using the argument, so the editor uses whatever
        // the settings keep.
        SettingsPanel.SetEditorSectionsPath(path);
        SetPath(SettingsPanel.GetEditorSectionsPath());
    }

    #region UI Callbacks
    public void UpdateLevelList()
    {
        levels.Clear();
        sectionsDropdown.ClearOptions();

        string[] files = Directory.GetFiles(directory, "*" + EXTENSION, SearchOption.TopDirectoryOnly);
        foreach(string file in files)
        {
            LevelV2 level = LevelV2.Load(file);
            // A file that fails to load is reported and skipped, so one bad file doesn't stop the
            // rest.
            if(level == null)
            {
                Singleton<NotificationPanel>.instance.ShowError("Bad level file.  Skipping: " + file);
                continue;
            }

            levels.Add(level);
        } 

        // reconfigure UI
        levelsDropdown.ClearOptions();
        List<string> levelNames = new List<string>();
        for(int i = 0; i < levels.Count; i++)
            levelNames.Add(levels[i].name);
        levelsDropdown.AddOptions(levelNames);
        // Selects the first level; level then reads index 0 when any level was loaded.
        levelsDropdown.value = 0;

        if(levelsDropdown.options.Count <= 0)
        {
            Singleton<NotificationPanel>.instance.ShowError("No levels found in the provided directory");
        }
        else
        {
            if(onLevelSelect != null)
                onLevelSelect(level);

            UpdateTypesList();

            UpdateSectionsList();
        }
    }
    public void UpdateTypesList()
    {
        typeDropdown.ClearOptions();
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();
        for(int i = 0; i < boardView.environments.Count; i++)
            optionDatas.Add(new Dropdown.OptionData(boardView.environments[i].name));

        typeDropdown.AddOptions(optionDatas);
    }
    public void UpdateSectionsList(int dropdownSelection = 0)
    {
        if(level == null)
            return;

        // Sorting first keeps the dropdown order and the level.sections order identical, which
        // section and the index arithmetic elsewhere depend on.
        level.sections.Sort();

        sectionsDropdown.ClearOptions();

        List<string> sectionNames = new List<string>();
        // The start section always occupies dropdown index 0.
        sectionNames.Add(level.startSection.name);
        for(int i = 0; i < level.sections.Count; i++)
            sectionNames.Add(level.sections[i].name);
        sectionsDropdown.AddOptions(sectionNames);

        // Loading here resets the editor to dropdownSelection, which defaults to the start
        // section.
        if(sectionsDropdown.options.Count > 0)
            Load(dropdownSelection);
        
        sectionsDropdown.RefreshShownValue();
    }
    public void SelectLevel(int levelIndex)
    {
        // Rebuilding the section list already loads the start section; the extra Load repeats that
        // before listeners hear of the new level.
        UpdateSectionsList();
        Load();

        if(onLevelSelect != null)
            onLevelSelect.Invoke(level);
    }
    public void Reload()
    {
        Load(sectionsDropdown.value); // pass in currently selected..
    }
    public void Load(int dropdownSelection = 0)
    {
        // Callers must have a level loaded: level.environmentType is read without a null check.
        sectionsDropdown.value = dropdownSelection;
        typeDropdown.value = level.environmentType;
        if(section != null) // can be null if we loaded an empty file..
        {
            sectionName.text = section.name;
            lengthSlider.value = section.size.y;
            // The start section has no weighting, so the weighting field and probability label are
            // disabled for it.
            if(section == level.startSection)
            {
                weighting.text = string.Empty;
                weighting.interactable = false;
                probabilityLabel.gameObject.Deactivate();
            }
            else
            {
                weighting.interactable = true;
                weighting.text = section.weighting.ToString();
                probabilityLabel.gameObject.Activate();
                // Computed by Weighting.GetProbability from this weighting and the level's
                // sections, shown as a percentage.
                probabilityLabel.SetNumber(Weighting.GetProbability(section.weighting, level.sections) * 100);
            }

            canShiftXToggle.isOn = section.canShiftX;
        }

        // A rebuild is queued and listeners told even when section is null.
        needsRegenerate = true;

        if(onSectionSelect != null)
            onSectionSelect(section);
    }
    public void NewSection()
    {
        // The new name is one more than the last dropdown entry parsed as an integer, e.g. after
        // "7" comes "8"; if that name isn't a number TryParse leaves 0, giving "1".
        string lastName = sectionsDropdown.options[sectionsDropdown.options.Count - 1].text;
        int lastId = -1;
        int.TryParse(lastName, out lastId);
        BoardSectionV2 newSection = new BoardSectionV2((lastId + 1).ToString(), (int)lengthSlider.value);
        level.sections.Add(newSection);
        level.Save(directory);
        // The list is re-sorted, so the new section is found after it; +1 for the start section.
        UpdateSectionsList();
        sectionsDropdown.value = level.sections.IndexOf(newSection) + 1; // load to the newly created section
    }
    public void DeleteSection()
    {
        // The start section is held separately from level.sections, so it cannot be removed.
        if(section == level.startSection)
        {
            Singleton<NotificationPanel>.instance.ShowError("You can't delete a level's start section");
            return;
        }

        level.sections.Remove(section);
        UpdateSectionsList();
    }
    public void Save()
    {
        level.Save(directory);
    }
    public void TogglePanel()
    {
        animator.SetBool("on", !isOn);
    }
    public void SetLength(float length)
    {
        // we are limited in block size, so snap to multiples of 2
        int snappedLength = Mathf.RoundToInt(length / 2) * 2;
        // Example: 7.4 snaps to 8, while 5 gives 2.5, which rounds to even, so 4. Because
        // snappedLength is an int this calls the int overload, not itself; nothing happens if the
        // row count already matches.
        if(snappedLength != boardView.numRows)
            SetLength(snappedLength);
    }
    public void SetLength(int length)
    {
        boardView.numRows = length;
        // Width comes from the board, so only the row count is set by the slider.
        if(section != null)
            section.SetSize(board.width, length);

        needsRegenerate = true;
    }
    public void SetPath(string path)
    {
        // An empty path is ignored, leaving the current folder and level list in place.
        if(string.IsNullOrEmpty(path))
            return;
        
        directoryField.text = path;

        // create directory if necessary..
        if(!Directory.Exists(directory))
            Directory.CreateDirectory(directory);

        UpdateLevelList();
    }
    public void SetEnvironmentType(int environmentType)
    {
        level.environmentType = environmentType;
        needsRegenerate = true;
    }
    public void SetName(string name)
    {
        if(section == null)
            return;
        
        section.name = name;
        // The option and caption text are edited in place instead of rebuilding the list, so the
        // current selection is kept.
        sectionsDropdown.options[sectionsDropdown.value].text = name;
        sectionsDropdown.captionText.text = name;
    }
    public void SetWeighting(string weighting)
    {
        if(section == null)
            return;
            
        float weightingFloat = 1f;
        // TryParse writes 0 when the text isn't a number, so the 1 above is overwritten and
        // invalid input yields a weighting of 0.
        float.TryParse(weighting, out weightingFloat);
        section.weighting = weightingFloat;
        probabilityLabel.SetNumber(Weighting.GetProbability(weightingFloat, level.sections) * 100);
    }
    public void OnWeightingEndEdit()
    {
        // Kept before the rebuild because UpdateSectionsList loads the start section and changes
        // what section returns.
        BoardSectionV2 currentSection = section;

        // update sections list because the weighting will change the sort order
        UpdateSectionsList();

        sectionsDropdown.value = level.sections.IndexOf(currentSection) + 1; // reset our position in the list
    }
    public void SetCanShiftX(bool canShiftX)
    {
        if(section == null)
            return;

        section.canShiftX = canShiftX;
    }
    public void Generate() // this happens a lot, so it's decoupled from Load_.. :(
    {
        // Cleared first so an early return below still stops Update from retrying every frame.
        needsRegenerate = false;
        if(board == null || !board.gameObject.IsActiveAndNotNull() || section == null)
            return;
            
        // Steppables not marked persistent are dropped before the board is rebuilt.
        if(Stepper.stepperExists)
            Stepper.defaultStepper.RemoveNonPersistentSteppables();
        
        board.Clear();
        board.Load(level, section, 0, true);

        boardView.Clear();
        // The ambience follows the environment dropdown, which Load set from the level.
        ambience.ChangeEnvironment(boardView.environments[typeDropdown.value]);

        // Update probability texts
        UpdateProbabilityTexts();
    }
    #endregion
}
