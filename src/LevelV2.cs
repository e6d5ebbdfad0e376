/*
 * Current level format: the same fields and BinaryFormatter save and load as Level, but with
 * BoardSectionV2 sections and LevelEditor.EXTENSION as the file extension. environmentType indexes
 * GameBoardView.environments, so it must lie within that list, and GameBoardView.FillRows skips
 * transitions and the environment-change event when leaving a level whose isTutorial is true.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Level is a collection of BoardSections and defines which environment they are rendered with.
/// </summary>
[Serializable]
public class LevelV2
{
    public string name;
    public int length;
    public int environmentType;
    public BoardSectionV2 startSection;
    public List<BoardSectionV2> sections;

    private const string TUTORIAL_LEVEL_NAME = "_tutorial";
    
    public LevelV2(string name, int length, int environmentType)
    {
        this.name = name;
        this.length = length;
        this.environmentType = environmentType;
        // The second argument is a row count, as LevelConverter passes a section's size.y there,
        // so a new level starts with a four-row start section.
        this.startSection = new BoardSectionV2("start", 4);
        this.sections = new List<BoardSectionV2>();
    }
    
    public void Save(string directory)
    {
        if (String.IsNullOrEmpty(name))
            name = "level name";
        
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
        
        // FileMode.Create below replaces any file of the same name.
        string path = Path.Combine(directory, name + LevelEditor.EXTENSION);
        
        IFormatter f = new BinaryFormatter();
		using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            f.Serialize(stream, this);
    }

	public static LevelV2 Load(string path)
	{
		LevelV2 level = null;

		try
		{
			IFormatter f = new BinaryFormatter();
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				level = (LevelV2)f.Deserialize(stream);
			
			// Keeps name in step with the file so Save writes back under the same file name.
			level.name = Path.GetFileNameWithoutExtension(path);
		}
		catch (SerializationException e)
		{
			Debug.LogError("Error loading Level at path " + path + " " + e.ToString());
		}
		
		return level;
	}
	
	public static LevelV2 Load(TextAsset asset)
	{
		LevelV2 level;
		
		IFormatter f = new BinaryFormatter();
		using (var stream = new MemoryStream(asset.bytes))
			level = (LevelV2)f.Deserialize(stream);
		
		return level;
	}

	public bool isTutorial
	{
		get { return name.Equals(TUTORIAL_LEVEL_NAME); }
	}

	public override string ToString()
    {
        return name;
    }
}
