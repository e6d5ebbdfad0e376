/*
 * Serializable per-character progress: XP and the level derived from it, skill points spent on
 * primary, special and buff upgrades, owned and unviewed skins, and the selected skin. Levels come
 * from running sums over one of two per-level tables, chosen by isFirstCharacter. XP, skill, buff,
 * reset and new-skin changes set hasSignificantChanges, which OnPersist clears. While the social
 * user is signed in, those changes report matching achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class CharacterStats {
	/// <summary>
	/// Per-level increments, not totals: level 3 takes 0+300+500 = 800 xp, and the whole table sums
	/// to 35400.
	/// </summary>
	private static long[] FIRST_CHARACTER_LEVEL_XP_REQUIREMENTS = new long[]
	{
		0,   // lvl 1
		300, // lvl 2
		500, // lvl 3
		800, // lvl 4
		1300, // lvl 5
		2100, // lvl 6
		3400, // lvl 7
		4000, // lvl 8
		5000, // lvl 9
		6000, // lvl 10
		12000 // lvl 11
	};

	private static long[] LEVEL_XP_REQUIREMENTS = new long[]
	{
		// lvl 1 = 0xp
		// lvl 2 = 0 + 500xp
		// lvl 3 = 500 + 800xp
		// lvl 4 = 1300 + 1300
		// lvl 5 = 2600 + 3100xp
		// lvl 6 = 5700 + 3400xp
		// lvl 7 = 9100 + 5000xp
		// lvl 8 = 14100 + 6000xp
		// lvl 9 = 20100 + 8000
		// lvl 10 = 28100 + 10000
		// lvl 11 = 38100 + 12000xp

		0, // lvl 1 ( no requirement, user starts at level 1 )
		500, // lvl 2
		800, // lvl 3
		1300, // lvl 4
		3100, // lvl 5
		3400, // lvl 6
		5000, // lvl 7
		6000, // lvl 8
		8000, // lvl 9
		10000, // lvl10
		12000 // lvl 11
	};

	private List<string> skins;
	private List<int> unviewedSkins;
	private int _selectedSkin;

	private Dictionary<int, int> buffs;

	private const string DEFAULT_SKIN_NAME = "default";

	#region Constructor ( custom defaults )

	/// <summary>
	/// The default skin keeps skins non-empty for selectedSkin; it is marked unviewed but reports
	/// no achievement, since the count is then 1.
	/// </summary>
	public CharacterStats( bool isFirstCharacter = false )
	{
		this.isFirstCharacter = isFirstCharacter;

		this.xp = 0;
		this.buffs = new Dictionary<int, int>();
		skins = new List<string>();
		unviewedSkins = new List<int>();
		AddSkin( DEFAULT_SKIN_NAME );
	}

	#endregion

	#region Public Properties

	public bool hasSignificantChanges { get; private set; }
	public long xp { get; private set; }
	public int primaryAbility { get; private set; }
	public int specialAbility { get; private set; }
	public bool hasVisitedShop { get; private set; }
	public bool isFirstCharacter { get; private set; }
	public bool ratingPromptLvl6 { get; set; }
	public bool ratingPromptLvl10 { get; set; }

	#endregion

	#region Public Properties ( Computed )

	public long[] levelXpRequirements { get { return isFirstCharacter ? FIRST_CHARACTER_LEVEL_XP_REQUIREMENTS : LEVEL_XP_REQUIREMENTS; } }
	/// <summary>
	/// The sum of the whole table: 50100 for the regular table, 35400 for the first character's.
	/// </summary>
	public long maxXp { get { return GetLevelTotalXpRequired( levelXpRequirements.Length ); } } 

	#endregion

	#region Save/Reset

	public void OnPersist()
	{
		hasSignificantChanges = false;
	}

	/// <summary>
	/// Refunds every spent skill point, since available slots derive from spent counts; xp, skins
	/// and rating flags are kept.
	/// </summary>
	public void Reset()
	{
		primaryAbility = 0;
		specialAbility = 0;
		hasVisitedShop = false;
		buffs.Clear();
		hasSignificantChanges = true;
	}

	#endregion

	#region XP

	public void ClampXp( long atAmount )
	{
		xp = System.Math.Min( xp, atAmount );
	}

	public void AddXp( long xp ) {
		this.xp += xp;

		// Caps xp at the final total, so 50000 plus 500 becomes 50100 on the regular table.
		ClampXp( maxXp );

		hasSignificantChanges = true;
		if( Social.localUser.authenticated ) {
			if( GetLevel() >= 10 ) {
				// Each reached milestone is reported on each call, so a level 5 passed while signed
				// out is still reported past level 10.
				Social.ReportProgress( SocialIds.level_up_to_10, 100.0f, ( bool success ) => {
					if( !success ) {
						Debug.LogError( "Error reporting achievement progress for: " + SocialIds.level_up_to_10 );
					}
				} );
			}
			if( GetLevel() >= 5 ) {
				Social.ReportProgress( SocialIds.level_up_to_5, 100.0f, ( bool success ) => {
					if( !success ) {
						Debug.LogError( "Error reporting achievement progress for: " + SocialIds.level_up_to_5 );
					}
				} );
			}
		}
	}

	#endregion

	#region Skills

	public void IncrementPrimaryAbility()
	{
		this.primaryAbility++;
		OnSkillUpdate();
	}

	public void IncrementSpecialAbility()
	{
		this.specialAbility++;
		OnSkillUpdate();
	}

	#endregion

	#region Levels & XP Requirements

	/// <summary>
	/// Counts the running totals that xp reaches; the first entry is 0, so any non-negative xp is
	/// at least level 1. On the regular table 1400 passes 0, 500 and 1300 but not 2600, giving
	/// level 3.
	/// </summary>
	public int GetLevel( long xp )
	{
		int currentLevel = 0;
		long totalXpRequired = 0;
		for( int i = 0; i < levelXpRequirements.Length; ++i ) {
			totalXpRequired += levelXpRequirements[i];
			if( xp >= totalXpRequired ) {
				currentLevel += 1;
			} else {
				break; // no need to evaluate the rest
			}
		}
		return currentLevel;
	} 

	public int GetLevelIndex( long xp )
	{
		return GetLevel( xp ) - 1;
	}

	public int GetLevel()
	{
		return GetLevel( xp );
	}

	public long GetLevelXp( long xp )
	{
		return xp - GetLevelTotalXpRequired( GetLevel( xp ) );
	}

	public float GetLevelProgress( long xp )
	{
		int currentLevel = GetLevel( xp );
		// At the top level there is no next threshold, so progress is full. Otherwise 1400 xp
		// gives (1400-1300)/(2600-1300), about 0.077.
		if( currentLevel < levelXpRequirements.Length ) {
			long minXpTarget = GetLevelTotalXpRequired( currentLevel );
			long maxXpTarget = GetLevelTotalXpRequired( currentLevel + 1 );
			return Mathf.InverseLerp( minXpTarget, maxXpTarget, xp );
		}

		return 1;
	}

	/// <summary>
	/// Sums entries 0 through level-1, stopped at the table's end, so level 0 or below gives 0 and
	/// any level past the table gives the full total.
	/// </summary>
	public long GetLevelTotalXpRequired( int level )
	{
		var totalXpRequired = 0L;
		var currentLevelIndex = level - 1;
		var end = Mathf.Min( levelXpRequirements.Length - 1, currentLevelIndex );
		for( int i = 0; i <= end; ++i ) {
			if( currentLevelIndex >= i ) {
				totalXpRequired += levelXpRequirements[i];
			}
		}
		return totalXpRequired;
	}

	#endregion

	#region Buffs 

	/// <summary>
	/// Adds the buff level.
	/// </summary>
	/// <param name="buffListIndex">Buff list index.</param>
	/// <param name="buffIndex">Buff index. 0-based index! 0 = 1st element of the list.</param>
	public void AddBuff( int buffListIndex, int buffIndex )
	{
		// Replaces any earlier index for the list, so a list counts once however often it is
		// bought.
		buffs[buffListIndex] = buffIndex;
		OnSkillUpdate();
	}

	private void OnSkillUpdate()
	{
		hasSignificantChanges = true;
		if( Social.localUser.authenticated && SkillSlotsUsed() > 0 ) {
			Social.ReportProgress( SocialIds.buy_first_skill, 100.0f, ( bool success ) => {
				if( !success ) {
					Debug.LogError( "Error reporting achievement progress for: " + SocialIds.buy_first_skill );
				}
			} );
		}
	}

	/// <summary>
	/// Determines whether this instance has a particular buff.
	/// </summary>
	/// <returns><c>true</c> if this instance has buff the specified buffListIndex buffIndex; otherwise, <c>false</c>.</returns>
	/// <param name="buffListIndex">Buff list index.</param>
	/// <param name="buffIndex">Buff index. 1-based index! 1 = 1st element of the list.</param>
	public bool HasBuff( int buffListIndex, int buffIndex )
	{
		// Compares to the stored 0-based index: with 1 stored, HasBuff(list, 2) is true and
		// HasBuff(list, 3) false.
		return BuffLevel( buffListIndex ) >= buffIndex - 1;
	}

	public int BuffLevel( int buffListIndex )
	{
		return buffs.ContainsKey( buffListIndex ) ? buffs[buffListIndex] : -1;
	}

	public int BuffPointsUsed()
	{
		int total = 0;
		var buffValues = buffs.Values;
		foreach( var val in buffValues ) {
			// A stored index i means i+1 buffs bought, so index 0 counts one point.
			total += val + 1;
		}
		return total;
	}

	/// <summary>
	/// Gets the buffs.
	/// </summary>
	/// <returns>The buffs.</returns>
	public Dictionary<int, int> GetBuffs()
	{
		// Returns the live dictionary, so caller edits change these stats without setting
		// hasSignificantChanges.
		return buffs;
	}

    #endregion

	#region Skins

	public void AddSkin( string skinName )
	{
		// Duplicates are ignored; a new skin is appended and its index queued as unviewed.
		if( !HasSkin( skinName ) ) {
			skins.Add( skinName );
			unviewedSkins.Add( skins.Count - 1 );
			hasSignificantChanges = true;
			if( Social.localUser.authenticated && skins.Count > 1 ) {
				Social.ReportProgress( SocialIds.discover_new_skin, 100.0f, ( bool success ) => {
					if( !success ) {
						Debug.LogError( "Error reporting achievement progress for: " + SocialIds.discover_new_skin );
					}
				} );
			}
		}
	}

	public bool HasSkin( string skinName )
	{
		return skins.Contains( skinName );
	}

	public int GetSkinCount()
	{
		return skins.Count;
	}

	public string SelectNextSkin()
	{
		_selectedSkin = MathUtils.Mod( _selectedSkin + 1, skins.Count );
		return selectedSkin;
	}

	public void SelectLastSkin()
	{
		_selectedSkin = skins.Count - 1;
	}

	public string selectedSkin { get { return skins[_selectedSkin]; } }

	public void ViewSkin( string skinName )
	{

		var index = -1;
		for( int i = 0; i < skins.Count; ++i ) {
			if( skins[i].Equals( skinName ) ) {
				index = i;
				break; // no need to evaluate the rest
			}
		}

		// List<int>.Remove removes by value, dropping the skin's index from the unviewed list;
		// unknown names change nothing.
		if( index > -1 ) unviewedSkins.Remove( index );
	}

	public bool HasUnviewedSkins()
	{
		return unviewedSkins.Count > 0;
	}

	#endregion


	#region Skill Tree

	public bool HasSkillSlot()
	{
		return SkillSlotsAvailable() > 0;
	}

	public int SkillSlotsUsed()
	{
		return primaryAbility + specialAbility + BuffPointsUsed();
	}

	public int SkillSlotsAvailable()
	{
		// One slot per level above 1, minus spent: level 4 with one primary point and buff index 0
		// in one list leaves 4-1-2 = 1.
		return GetLevel() - 1 - SkillSlotsUsed();
	}

	#endregion

	#region Shop
	public void OnVisitShop()
	{
		hasVisitedShop = true;
	}

	#endregion
}
