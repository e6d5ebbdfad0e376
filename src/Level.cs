/*
 * Version one level format, saved and loaded whole with BinaryFormatter. Save writes
 * directory/name.txt, creating the directory and replacing any existing file; loading from a path
 * then overwrites name with the file name, so a round trip keeps them matched. LevelConverter
 * reads these and writes LevelV2 files.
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
public class Level
{
    public string name;
    public int length;
    public int environmentType;
    public BoardSection startSection;
    public List<BoardSection> sections;

    private const string TUTORIAL_LEVEL_NAME = "_tutorial";
    
    public Level(string name, int length, int environmentType)
    {
        this.name = name;
        this.length = length;
        this.environmentType = environmentType;
        this.startSection = new BoardSection("start", 4);
        this.sections = new List<BoardSection>();
    }

    public BoardSection RandomSection()
    {
        return sections[UnityEngine.Random.Range(0, sections.Count)];
    }
    
    public void Save(string directory)
    {
        // An empty name would give a file called just .txt, so a default is used.
        if (String.IsNullOrEmpty(name))
            name = "level name";
        
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
        
        string path = Path.Combine(directory, name + ".txt");
        
        IFormatter f = new BinaryFormatter();
		using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            f.Serialize(stream, this);
    }

	public static Level Load(string path)
	{
		Level level = null;

		// Only SerializationException is caught, logging and returning null; a missing file or
		// other IO error still throws to the caller.
		try
		{
			IFormatter f = new BinaryFormatter();
			using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				level = (Level)f.Deserialize(stream);
			
			// For example, levels/forest.txt gives the name forest.
			level.name = Path.GetFileNameWithoutExtension(path);
		}
		catch (SerializationException e)
		{
			Debug.LogError("Error loading Level at path " + path + " " + e.ToString());
		}
		
		return level;
	}
	
	public static Level Load(TextAsset asset)
	{
		// Unlike the path overload, nothing is caught and the stored name is kept.
		Level level;
		
		IFormatter f = new BinaryFormatter();
		using (var stream = new MemoryStream(asset.bytes))
			level = (Level)f.Deserialize(stream);
		
		return level;
	}

	public bool isTutorial
	{
		// Exact, case-sensitive match; a null name throws here.
		get { return name.Equals(TUTORIAL_LEVEL_NAME); }
	}

	public override string ToString()
    {
        return name;
    }
}
