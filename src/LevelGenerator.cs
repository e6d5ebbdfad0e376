/*
 * Builds the endless board ahead of the player from levels loaded either from Resources or from a
 * folder of level files. Initialize loads and sorts the levels and lays down the first level's
 * start section, and Update then keeps appending sections until lookahead rows past the player
 * exist. Levels repeat in name order by row count, each opening with its start section. Within a
 * level, sections are picked at random by weighting, with a chest section allowed once per
 * generator and its chance rising with time since the last chest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Static, so the chest timer carries over between generators; it starts two minutes in the
    /// past.
    /// </summary>
    static DateTime PREVIOUS_CHEST_TIME = DateTime.Now - TimeSpan.FromMinutes(2);

    [SerializeField] AnimationCurve chestProbabilityMultiplier; // x is our minutes since a chest, y is our probability multiplier
    [SerializeField] float maxChestMinutes;
    public int lookahead;
    public GameBoardInfinite board;
    public GameBoardView boardView;
    [SerializeField] Lifebar lifebar;
    Player player;
    List<LevelV2> levels;
    LevelV2 tutorialLevel;
    bool tutorialGenerated;
    LevelV2 levelGenerating;
    LevelV2 previousLevelGenerating;
    const string BUILD_LEVELS_PATH = "levels"; // resources
    bool chestGenerated = false;
    float baseChestWeighting = 0;

    public int rowsGenerated{get;private set;}
    public int skipRows{get; private set;}
    public int endRow{get{ return player.calculatedIndex.y + lookahead; }}

    public void Initialize(Player player, bool includeTutorial, string path = "")
    {
        this.player = player;
        // An empty path, or a folder not made yet, loads the levels built into Resources; otherwise files are read from disk.
        bool buildLevels = string.IsNullOrEmpty(path) || !Directory.Exists(path);

        levels = new List<LevelV2>();
        List<object> levelFiles;
        if(buildLevels)
            levelFiles = new List<object>(Resources.LoadAll<TextAsset>(BUILD_LEVELS_PATH));
        else
        {
            if(!Directory.Exists(path))
                path = string.Empty;

            levelFiles = new List<object>(Directory.GetFiles(path, "*" + LevelEditor.EXTENSION, SearchOption.TopDirectoryOnly));
        }

        foreach(object levelFile in levelFiles)
        {
            LevelV2 level = levelFile is TextAsset ? LevelV2.Load((TextAsset)levelFile) : LevelV2.Load((string)levelFile);
            if(level == null)
                continue;

            // With several tutorial files, the last one loaded is kept.
            if(level.isTutorial)
                tutorialLevel = level;
            else
                levels.Add(level);
        }
        if(levels.Count <= 0)
        {
            Debug.LogError("no level files found");
            return;
        }

        // sort by name since we load in arbitrary order
        levels.Sort(delegate(LevelV2 a, LevelV2 b){ return a.name.CompareTo(b.name); });

        LevelV2 startLevel;
        // The tutorial is used at most once per generator instance.
        if(includeTutorial && !this.tutorialGenerated && tutorialLevel != null)
        {
            startLevel = tutorialLevel;
            this.tutorialGenerated = true;
        }
        else
            startLevel = levels[0];
        levelGenerating = startLevel;

        // generate start of the map and get to work on the procedural generation
        rowsGenerated += GenerateSection(startLevel.startSection, startLevel);

        // Running Update now fills the lookahead before the first frame.
        Update();
    }
    void Update()
    {
        if(!board.gameObject.IsActiveAndNotNull() || player == null || levels.Count == 0)
            return;
        
        while(rowsGenerated < endRow)
        {
            int levelIndex = GetLevelIndexForRow(rowsGenerated + skipRows);
            levelGenerating = levels[levelIndex % levels.Count];
            BoardSectionV2 section;
            // A change of level starts with that level's start section; index 0 is excluded
            // because its start section was laid down in Initialize.
            if(levelGenerating != previousLevelGenerating && levelIndex != 0) // return to base section to transition to next level
                section = levelGenerating.startSection;
            else
            {
                List<BoardSectionV2> sections = levelGenerating.sections;
                if(sections.Count == 0)
                    return;

                int chestSectionIndex = sections.FindIndex(item => item.HasCellType(Cell.Type.Chest));
                // The first chest section's weighting is recorded once as the base that
                // AdjustChestSectionWeighting scales.
                if(chestSectionIndex >= 0 && baseChestWeighting == 0)
                    baseChestWeighting = sections[chestSectionIndex].weighting;
                bool disableChestSection = chestSectionIndex < 0 || !Storage.instance.save.HasLeveledUpAnyCharacter() || chestGenerated; // make sure they've leveled up and have gotten a few eggs first..
                // -1 means nothing is excluded.
                int excludeIndex = disableChestSection ? chestSectionIndex : -1;
                if(!disableChestSection)
                    AdjustChestSectionWeighting(sections[chestSectionIndex]);
                int nextSectionIndex = Weighting.RandomWeightedIndex(sections, excludeIndex);
                if(nextSectionIndex < 0)
                {
                    Debug.LogError("Unable to get random section index");
                    break;
                }
                section = sections[nextSectionIndex];
                if(nextSectionIndex == chestSectionIndex) // then restart the delay..
                {
                    PREVIOUS_CHEST_TIME = DateTime.Now;
                    this.chestGenerated = true;
                }
            }

            rowsGenerated += GenerateSection(section, levelGenerating);
        }
    }
    public void AdjustChestSectionWeighting(Weighting.Weighted chestSection)
    {
        float minutesSinceLastChestSpawn = (float)(DateTime.Now - PREVIOUS_CHEST_TIME).TotalMinutes;
        // Example: with maxChestMinutes 10 and 5 minutes since the last chest, the ratio is 0.5
        // and the weighting becomes the base times the curve at 0.5; InverseLerp clamps anything
        // past 10 minutes to 1.
        float chestRatio = Mathf.InverseLerp(0, this.maxChestMinutes, minutesSinceLastChestSpawn);
        chestSection.weighting = this.baseChestWeighting * this.chestProbabilityMultiplier.Evaluate(chestRatio);
    }
    public int GetLevelIndexForRow(int rowIndex) // rowIndex is real row # plus skipRows :(
    {
        if(levels.Count == 0)
            return 0;

        int levelIndex = -1;
        int rowCount = -1;
        // Walks cumulative level lengths: with lengths 10 and 20, rows 0 to 9 give 0, rows 10 to
        // 29 give 1, and row 30 gives 2, which wraps to level 0 through the modulo.
        while(rowCount < rowIndex)
        {
            levelIndex++;
            rowCount += levels[levelIndex % levels.Count].length;
        }
        return levelIndex;
    }
    public float GetLevelProgressForRow(int rowIndex)
    {
        if(levels.Count == 0)
            return 0;

        int levelIndex = GetLevelIndexForRow(rowIndex);
        int estimatedRowIndex = GetEstimatedRowIndex(levelIndex);

        // Example: with the lengths above, row 15 is 5 rows into level 1 of length 20, so 0.25.
        return (float)(rowIndex - estimatedRowIndex) / (float)levels[levelIndex % levels.Count].length;
    }
    public int GenerateSection(BoardSectionV2 section, LevelV2 level) // returns # of rows generated
    {
        // Random.Range with ints excludes the maximum, so the offset is 0, 1 or 2.
        int offsetX = section.canShiftX ? UnityEngine.Random.Range(0, 3) : 0;
        board.Load(level, section, offsetX, false);
        // Recorded so Update can tell when the next section belongs to a new level.
        previousLevelGenerating = level;
        return section.size.y;
    }
    public void SetSkippedRows(int skipRows)
    {
        this.skipRows = skipRows;
    }
    public int GetEstimatedRowIndex(int levelIndex) // by adding up the height of all the preceding levels..
    {
        int rowIndex = 0;
        for(int i = 0; i < levelIndex; i++)
            rowIndex += levels[i % levels.Count].length;

        return rowIndex;
    }
}
