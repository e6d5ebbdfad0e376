/*
 * Singleton that, in Awake, loads each Character value's skin textures from Resources into a
 * name-keyed lookup. It also exposes the inspector-set character list. The static lookups go
 * through instance, so the singleton must exist and have run Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPrefabs : Singleton<CharacterPrefabs> {
	[SerializeField] private List<CharacterRequirements> _characters;
	private Dictionary<Character, Dictionary<string, Texture>> skins;

	private const string SKIN_PATH = "skins/{0}/";

	#region Lifecycle

	protected override void Awake()
	{
		base.Awake();

		skins = new Dictionary<Character, Dictionary<string, Texture>>();
		foreach( Character c in System.Enum.GetValues( typeof( Character ) ) ) {
			// The folder comes from the enum member's name, giving one skins folder per Character
			// value.
			var textures = Resources.LoadAll<Texture>( string.Format( SKIN_PATH, c ) );
			var texturesByName = new Dictionary<string,Texture>();
			foreach( var tex in textures ) {
				// Dictionary.Add throws if two textures in one folder share a name.
				texturesByName.Add( tex.name, tex );
			}
			skins.Add( c, texturesByName );
		}


	}

	#endregion


	#region Serializable Types

	[System.Serializable]
	public class CharacterRequirements {
		[SerializeField] private Player _prefab;
		[SerializeField] private int _cost;

		public Player prefab { get { return _prefab; } }
		public int cost { get { return _cost; } }

	}

	#endregion

	#region Public Properties

	/// <summary>
	/// A read-only wrapper, so callers cannot add or remove entries.
	/// </summary>
	public IList<CharacterRequirements> characters { get { return _characters.AsReadOnly(); } }

	#endregion

	#region Public Static

	public static CharacterRequirements GetCharacter( Character character )
	{
		int index = 0;
		// Linear search by prefab type; if nothing matches, index stays 0 and the first entry is
		// returned.
		for( int i = 0; i < instance.characters.Count; ++i ) {
			if( instance.characters[i].prefab.type == character ) {
				index = i;
				break;
			}
		}
        return instance.characters[index];
	}

	public static string GetCharacterName( Character character )
	{
		return GetCharacter( character ).prefab.characterName;
	}

	public static Texture GetCharacterSkin( Character character, string skinName )
	{
		// An unknown character or skin name yields null instead of throwing.
		if( instance.skins.ContainsKey( character ) && instance.skins[character].ContainsKey( skinName ) ) {
			return instance.skins[character][skinName];
		}
		return null;
	}

	#endregion
}
