/*
 * Holds one player's persistent progress as a binary-serializable object: characters and their
 * stats, currency, chests, challenges, boosts, portal reach counts, high scores and death and kill
 * tallies. Most mutating methods raise the save's own significant-change flag, which the
 * hasSignificantChanges getter ORs with each CharacterStats flag, and OnPersist clears all of them
 * after a write. After deserialization, OnDeserialized prunes old challenges and raises onLoad,
 * while UpdateTo1_1 applies a one-time migration to saves not yet marked as migrated. Static
 * events report currency changes and failed affordability checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

[Serializable]
public class Save : IComparable<Save>
{

	/// <summary>
	/// Six minutes (hours 0, minutes 6, seconds 0) between free chests; freeChestCountdown
	/// subtracts the elapsed time from it.
	/// </summary>
	public static readonly TimeSpan FREE_CHEST_TIMESPAN = new TimeSpan (0, 6, 0);
	public static readonly TimeSpan TIME_TO_FIRST_DAILY_CHALLENGE = new TimeSpan (0, 3, 0);

	/// <summary>
	/// Times a portal level must be reached before HasPortalAccess reports it open;
	/// SetHighestPortalAccess writes this value directly.
	/// </summary>
	public const int portalReachCountRequirement = 5;

	#region save data

	/// <summary>
	/// Save-level dirty flag only; character-level changes are tracked inside each CharacterStats.
	/// </summary>
	private bool _hasSignificantChanges;

	private List<Character> revealedCharacters;
	private Dictionary<Character, CharacterStats> characters;
	private Dictionary<string, CharacterScore> characterHighScores;
	private Dictionary<string, long> deathTypeCount;
	private Dictionary<string, long> killTypeCount;
	/// <summary>
	/// Maps a portal level index to the number of times it was reached.
	/// </summary>
	private Dictionary<int, int> levelReachedCounts;
	private List<Challenge> _challenges;

	/// <summary>
	/// Fields marked OptionalField may be absent from older serialized data and then deserialize as
	/// null, which the boosts and dailyChallenge getters guard against.
	/// </summary>
	[OptionalField]
	private List<Boost> _boosts;

	[OptionalField]
	private Challenge _dailyChallenge;

	#endregion

	public Save()
	{
		revealedCharacters = new List<Character>();
		characters = new Dictionary<Character, CharacterStats>();
		characterHighScores = new Dictionary<string, CharacterScore>();
		deathTypeCount = new Dictionary<string, long>();
		killTypeCount = new Dictionary<string, long>();
		levelReachedCounts = new Dictionary<int, int>();
		previousFreeChestTime = DateTime.Now;
		_challenges = new List<Challenge>();
		_dailyChallenge = Challenges.FIRST_DAILY_CHALLENGE;
		_dailyChallenge.startTime = DateTime.Now.Add(TIME_TO_FIRST_DAILY_CHALLENGE);
		_boosts = new List<Boost>();
		// New saves are marked as already migrated, so UpdateTo1_1 returns at once for them.
		updatedTo1_1 = true;
	}

	public bool hasSignificantChanges {
		// True if the save's own flag or any character's flag is set; the private setter touches
		// only the save's flag.
		get {
			var changes = _hasSignificantChanges;
			foreach(var c in characters.Values)
				changes = changes || c.hasSignificantChanges;
			return changes;
		}
		private set {
			_hasSignificantChanges = value;
		}
	}

	public Character currentCharacter { get; private set; }
	public int characterCount { get { return characters.Count; } }

	public bool hasGivenRating { get; set; }
	public int currency { get; private set; }
	public bool adsRemoved { get; private set; }
	public bool hasOpenedABrownChest { get; private set; }
	public int legendChests { get; private set; }
	public int brownChests { get; private set; }
	public bool hasChests { get { return brownChests + legendChests > 0; } }

	public int lifetimeCurrencyCollected { get; private set; }
	public int lifetimeCurrencySpent { get; private set; }

	public DateTime previousFreeChestTime { get; private set; }
	/// <summary>
	/// Goes negative once the wait has passed: eight minutes after previousFreeChestTime it yields
	/// minus two minutes.
	/// </summary>
	public TimeSpan freeChestCountdown { get { return FREE_CHEST_TIMESPAN - (DateTime.Now - previousFreeChestTime); } }


	/// <summary>
	/// Readiness seen by the previous freeChestReady read, used to detect the moment the chest
	/// becomes ready.
	/// </summary>
	private bool wasFreeChestReady { get; set; }

	/// <summary>
	/// Reading this has a side effect: the first read that finds the chest ready after a not-ready
	/// read resets notifiedOfFreeChest to false.
	/// </summary>
	public bool freeChestReady { 
		get {
			var isReady = freeChestCountdown <= TimeSpan.Zero;

			if(!wasFreeChestReady && isReady)
				notifiedOfFreeChest = false;

			wasFreeChestReady = isReady;

			return isReady;
		} 
	}

	public bool notifiedOfFreeChest { get; set; }

	/// <summary>
	/// Total deaths across all killer names, summed on each read.
	/// </summary>
	public long deathCount { 
		get { 
			long count = 0;
			foreach(var kvp in deathTypeCount)
				count += kvp.Value;
			return count;
		}
	}

	public bool completedTutorial { get; set; }

	public int previousShopCombinedLvl { get; set; }
	public int  previousPortalNotification { get; set; }
	public int farthestDistance { get; set; }

	public static event Action<Save> onLoad;
	public static event Action<int, int, bool> onCurrencyTransaction;
	public static event Action onCreditCheckFail;

	/// <summary>
	/// Read-only wrapper; changes go through AddChallenge and ClearCompleteChallenges.
	/// </summary>
	public IList<Challenge> challenges { get { return _challenges.AsReadOnly (); } }

	/// <summary>
	/// Never returns null: a missing challenge is replaced by the first daily challenge, and an
	/// expired one is rolled over by NewDailyChallenge before returning.
	/// </summary>
	public Challenge dailyChallenge { 
		get {
			if (_dailyChallenge == null) {
				_dailyChallenge = Challenges.FIRST_DAILY_CHALLENGE;
			}

			if (_dailyChallenge.hasExpired) 
				NewDailyChallenge ();
			
			return _dailyChallenge;
		} 
	}

	[Obsolete("Use isFirstDailyChallenge to check if the user has ever completed a challenge")]
	public bool hasCompletedADailyChallenge { get; set; }

	public bool isFirstDailyChallenge {
		get {
			return _dailyChallenge != null && _dailyChallenge is FirstDailyChallenge;
		}
	}

	public bool updatedTo1_1 { get; private set; }

	/// <summary>
	/// Recreates the list when deserializing older data left _boosts null.
	/// </summary>
	private List<Boost> boosts {
		get {
			if (_boosts == null)
				_boosts = new List<Boost> ();
			return _boosts;
		}
	}

	#region Callbacks

	/// <summary>
	/// Called once the save has been written; clears the save's flag and every character's, so
	/// hasSignificantChanges reads false until the next change.
	/// </summary>
	public void OnPersist()
	{
		hasSignificantChanges = false;
		foreach(CharacterStats stats in characters.Values)
			stats.OnPersist();
	}

	/// <summary>
	/// Runs after binary deserialization. Removes every challenge whose descriptionKey is null,
	/// and reveals any character it would have rewarded so that reward is not lost.
	/// </summary>
	[OnDeserialized]
	public void OnDeserialized(StreamingContext context)
	{
		//remove challenges that don't have names (indicates an older challenge type)
		_challenges.RemoveAll(challenge => {
			
			var challengeHasNoName = challenge.descriptionKey == null;

			if(challengeHasNoName && challenge.reward is CharacterReward)
			{
				var charReward = ((CharacterReward)challenge.reward);
				RevealCharacter(charReward.character);
			}

			return challengeHasNoName;
		});

		// Listeners receive the save only after stale challenges have been removed.
		if (onLoad != null)
			onLoad (this);
	}
	#endregion

	#region Version updates
	/// <summary>
	/// The flag is set before any step runs, so the migration happens at most once per save.
	/// </summary>
	public void UpdateTo1_1()
	{

		if (updatedTo1_1)
			return;

		updatedTo1_1 = true;

		if (adsRemoved) {
			
			// Saves that had removed ads receive ten legend chests.
			AddLegendChests(10);
		}

		foreach (var kvp in characters) {
			CharacterStats stats = kvp.Value;

			//clamp character xp
			long xpRequirement = stats.GetLevelTotalXpRequired (10);
			// Caps each character's xp at the total required to reach level 10.
			stats.ClampXp (xpRequirement);
		}

		AddChallenge (Challenges.PANDA_CHALLENGE);

		//reset portal levels greater than 4
		var levelsToRemove = new List<int> ();
		// Keys are collected first because assigning into levelReachedCounts while enumerating its
		// Keys would throw. With keys 2, 5 and 7, key 2 is untouched and 5 and 7 are reset to 0,
		// which closes their portals.
		foreach (var level in levelReachedCounts.Keys) {
			if (level > 4)
				levelsToRemove.Add (level);
		}

		foreach (var key in levelsToRemove) {
			levelReachedCounts [key] = 0;
		}
	}
	#endregion

	#region Characters

	public void RevealCharacter (Character character)
	{
		// Duplicates are ignored, so the dirty flag is raised only when the list grows.
		if (!IsCharacterRevealed (character)) {
			revealedCharacters.Add (character);
			hasSignificantChanges = true;
		}
	}

	public bool IsCharacterRevealed (Character character)
	{
		return revealedCharacters.Contains (character);
	}

	#endregion

	#region Challenges

	public void AddChallenge (Challenge challenge)
	{
		_challenges.Add (challenge);
	}

	/// <summary>
	/// Complete challenges are collected before removal so the caller gets exactly the removed
	/// ones; the dirty flag is raised only if something was removed.
	/// </summary>
	public List<Challenge> ClearCompleteChallenges ()
	{
		Predicate<Challenge> predicate = (Challenge challenge) => {
			return challenge.complete;
		};

		var completeChallenges = _challenges.FindAll(predicate);
		if (_challenges.RemoveAll (predicate) > 0) {
			hasSignificantChanges = true;
		}
		return completeChallenges;
	}

	public Challenge FindChallenge (Predicate<Challenge> predicate)
	{
		return _challenges.Find (predicate);
	}

	#endregion 

	#region character stuff

	public bool HasACharacter ()
	{
		return characters.Count > 0;
	}

	/// <summary>
	/// A character already present is left untouched. The first one added gets CharacterStats built
	/// with true; adding any later one while the local user is authenticated reports the
	/// second-character achievement as complete.
	/// </summary>
	public void AddCharacter (Character character)
	{
		if (!characters.ContainsKey (character)) {
			bool firstCharacter = characters.Count <= 0;
			characters.Add (character, new CharacterStats (firstCharacter));

			if (Social.localUser.authenticated && !firstCharacter) {
				Social.ReportProgress (SocialIds.unlock_second_character, SocialIds.ACHIEVEMENT_COMPLETE, 
					(bool success) => {
						if(!success)
							Debug.LogError("Error reporting achievement progress for: " + SocialIds.unlock_second_character);
					});
			}
			hasSignificantChanges = true;
		}
	}

	/// <summary>
	/// Sums levels above 1: characters at levels 3, 1 and 2 give 2 + 0 + 1 = 3.
	/// </summary>
	public int CombinedCharacterLevelsGained()
	{
		int total = 0;
		foreach(CharacterStats stats in characters.Values)
		{
			total += stats.GetLevel() - 1;
		}
		return total;
	}

	public bool HasLeveledUpAnyCharacter()
	{
		foreach(CharacterStats stats in characters.Values)
		{
			if(stats.GetLevel() > 1)
				return true;
		}
		return false;
	}
	/// <summary>
	/// Matches on the Character enum's integer value; returns null when no challenge rewards that
	/// character.
	/// </summary>
	public Challenge GetCharacterRevealChallenge (int characterIndex)
	{
		foreach (Challenge challenge in challenges) {
			if (challenge.reward is CharacterReward && (int) ((CharacterReward)challenge.reward).character == characterIndex) {
				return challenge;
			}
		}

		return null;
	}

	public bool HasCharacter (Character character)
	{
		return characters.ContainsKey (character);
	}

	/// <summary>
	/// Returns null rather than throwing for a character not yet added.
	/// </summary>
	public CharacterStats GetCharacter (Character character)
	{
		return HasCharacter (character) ? characters [character] : null;
	}

	public void SetCurrentCharacter (Character character)
	{
		currentCharacter = character;
	}

	public bool HasSkin (Character character, string skinName)
	{
		CharacterStats stats = GetCharacter (character);
		return stats != null && stats.HasSkin (skinName);
	}

	#endregion

	#region Portal Access

	/// <summary>
	/// Besides answering, fires onCreditCheckFail when the balance is short, e.g. currency 50
	/// against amount 80.
	/// </summary>
	public bool CanAfford (int amount)
	{
		var isCredit = currency >= amount;
		if(!isCredit && onCreditCheckFail != null)
			onCreditCheckFail();

		return isCredit;
	}

	/// <summary>
	/// Sets every level from 0 through difficulty to the requirement: difficulty 2 writes 5 to keys
	/// 0, 1 and 2, opening them all.
	/// </summary>
	public void SetHighestPortalAccess (int difficulty)
	{
		for (int portalDifficulty = 0; portalDifficulty <= difficulty; portalDifficulty++)
			levelReachedCounts [portalDifficulty] = portalReachCountRequirement;
	}

	/// <summary>
	/// Returns 0 both when level 0 is the highest open level and when no level is open.
	/// </summary>
	public int HighestPortalAccess ()
	{
		int highest = 0;
		foreach (KeyValuePair<int, int> kvp in levelReachedCounts) {
			if (HasPortalAccess (kvp.Key) && kvp.Key > highest) {
				highest = kvp.Key;
			}
		}
		return highest;
	}

	public bool HasPortalAccess (int levelIndex)
	{
		return levelReachedCounts.ContainsKey (levelIndex) && levelReachedCounts [levelIndex] >= portalReachCountRequirement;
	}

	/// <summary>
	/// An unseen level starts from 0, so its first call stores 1.
	/// </summary>
	public void IncrementLevelReached (int levelIndex)
	{
		int levelCount = 0;
		if (levelReachedCounts.ContainsKey (levelIndex)) {
			levelCount = levelReachedCounts [levelIndex];
		}

		levelCount++;

		levelReachedCounts [levelIndex] = levelCount;
	}

	public int GetLevelReachedCount (int levelIndex)
	{
		//get the number of times the suppplied level has been 
		//reached by this save
		if (levelReachedCounts.ContainsKey (levelIndex)) {
			return levelReachedCounts [levelIndex];
		}
		return 0;
	}

	#endregion

	#region currency

	/// <summary>
	/// A zero amount returns before any event or lifetime update. The event gets the balance before
	/// and after plus the crit flag; only callers passing significantChange mark the save dirty.
	/// </summary>
	public void Deposit (int amount, bool significantChange, bool crit)
	{
		if (amount == 0)
			return;
		int currentCurrency = currency;
		currency += amount;

		lifetimeCurrencyCollected += amount;

		if (onCurrencyTransaction != null)
			onCurrencyTransaction (currentCurrency, currency, crit);

		if (significantChange)
			hasSignificantChanges = true;
	}

	/// <summary>
	/// Clamps the balance at zero and counts only what was actually removed: balance 30 minus 50
	/// leaves 0 and adds 30 to spent. Spending is tallied only once at least one character exists.
	/// </summary>
	public void Deduct (int amount)
	{
		int currentCurrency = currency;
		currency = Mathf.Max (0, currency - amount);

		if (characters.Count > 0) {
			lifetimeCurrencySpent += currentCurrency - currency;
		}

		if (onCurrencyTransaction != null)
			onCurrencyTransaction (currentCurrency, currency, false);

		hasSignificantChanges = true;
	}

	#endregion

	#region chests

	/// <summary>
	/// Unlike the chest methods below, this does not mark a significant change.
	/// </summary>
	public void RemoveAds ()
	{
		adsRemoved = true;
	}

	public void AddLegendChests (int number)
	{
		legendChests += number;
		hasSignificantChanges = true;
	}

	public void AddBrownChests (int number)
	{
		brownChests += number;
		hasSignificantChanges = true;
	}
	/// <summary>
	/// Opening with none left keeps the count at zero.
	/// </summary>
	public void OnLegendChestOpen ()
	{
		legendChests = Mathf.Max (0, legendChests - 1);
		hasSignificantChanges = true;
	}

	public void OnBrownChestOpen ()
	{
		hasOpenedABrownChest = true;
		brownChests = Mathf.Max (0, brownChests - 1);
		hasSignificantChanges = true;
	}

	#endregion
	/// <summary>
	/// Indexes by currentCharacter whenever any character exists, so that character must already be
	/// added; returns null only for a save with no characters.
	/// </summary>
	public CharacterStats GetCurrentCharacter ()
	{
		return characters.Count > 0 ? characters [currentCharacter] : null;
	}


	public void SubmitHighScores (long score, long distance, long gold, long killStreak)
	{
		SubmitHighScore (ScoreType.Score, score);
		SubmitHighScore (ScoreType.Distance, distance);
		SubmitHighScore (ScoreType.Gold, gold);
		SubmitHighScore (ScoreType.KillStreak, killStreak);
	}

	public void MarkSignificantChange()
	{
		hasSignificantChanges = true;
	}

	#region high scores

	/// <summary>
	/// Each static property builds a new instance, so scores are keyed by name rather than by
	/// instance.
	/// </summary>
	[Serializable]
	public class ScoreType
	{

		private ScoreType (string name)
		{
			this.name = name;
		}

		public string name { get; set; }

		public static ScoreType Score { get { return new ScoreType ("Score"); } }

		public static ScoreType Distance { get { return new ScoreType ("Distance"); } }

		public static ScoreType KillStreak { get { return new ScoreType ("Kill Streak"); } }

		public static ScoreType Gold { get { return new ScoreType ("Gold"); } }

		public override int GetHashCode ()
		{
			return name.GetHashCode ();
		}

	}

	[Serializable]
	public class CharacterScore
	{
		public CharacterScore (Character character, long score)
		{
			this.character = character;
			this.amount = score;
		}

		public Character character { get; private set; }

		public long amount { get; private set; }

	}

	/// <summary>
	/// Ties count as a new record because IsHighScore uses &gt;=, so the holder becomes the current
	/// character.
	/// </summary>
	void SubmitHighScore (ScoreType scoreType, long amount)
	{
		if (IsHighScore (scoreType, amount)) {
			characterHighScores [scoreType.name] = new CharacterScore (currentCharacter, amount);
			hasSignificantChanges = true;
		}
	}

	/// <summary>
	/// With no record, returns a zero score for the current character without storing it.
	/// </summary>
	public CharacterScore GetHighScore (ScoreType scoreType)
	{
		return characterHighScores.ContainsKey (scoreType.name) ? characterHighScores [scoreType.name] : new CharacterScore (currentCharacter, 0);
	}

	public bool IsHighScore (ScoreType scoreType, long amount)
	{
		return characterHighScores.ContainsKey (scoreType.name) ? amount >= characterHighScores [scoreType.name].amount : true;
	}

	#endregion

	/// <summary>
	/// Looks only at the Score category.
	/// </summary>
	public bool HasHighScores ()
	{
		return characterHighScores.ContainsKey (ScoreType.Score.name);
	}

	/// <summary>
	/// The next challenge starts at midnight: today when the current one has expired or is the
	/// first, tomorrow otherwise. The first challenge is always followed by SECOND_DAILY_CHALLENGE;
	/// later ones are drawn at random from the list for the current challenge.
	/// </summary>
	public void NewDailyChallenge ()
	{
		var now = DateTime.Now;
		var date = new DateTime (now.Year, now.Month, now.Day, 0, 0, 0);

		//increment day if the daily challenge has not expired
		var addDay = !_dailyChallenge.hasExpired && !isFirstDailyChallenge;
		if (addDay)
			date = date.AddDays (1);
		
		// isFirstDailyChallenge is read before _dailyChallenge is replaced, so here it describes
		// the outgoing challenge.
		var possibleDailyChallenges = Challenges.GetDailyChallenges (_dailyChallenge);
		Challenge challenge;

		//special case for first challenge
		if (isFirstDailyChallenge)
			challenge = Challenges.SECOND_DAILY_CHALLENGE;
		else
			challenge = possibleDailyChallenges [new System.Random (DateTime.Now.Millisecond).Next (0, possibleDailyChallenges.Count)];

		challenge.startTime = date;
		_dailyChallenge = challenge;

		// A notification is scheduled only when the new challenge has not started yet and
		// notifications are enabled in settings.
		if (!this.dailyChallenge.hasStarted && Singleton<SettingsPanel>.instance.GetNotificationsEnabled ()) {
			Singleton<OSNotificationManager>.instance.ScheduleDailyChallengeNotification ();
		}

		MarkSignificantChange ();
	}

	#region Boosts

	public void AddBoost (Boost boost)
	{
		boosts.Add (boost);

		MarkSignificantChange ();
	}

	/// <summary>
	/// Expired boosts are pruned from the stored list before filtering, so each call also shrinks
	/// the saved list.
	/// </summary>
	public List<Boost> GetActiveBoosts (Boost.Type type)
	{
		boosts.RemoveAll (boost => boost.hasExpired);

		return boosts.FindAll (boost => boost.type == type && boost.isActive);
	}

	#endregion

	/// <summary>
	/// An unseen killer name starts at 0; neither tally raises the dirty flag.
	/// </summary>
	public void AddDeathType (string killer)
	{
		long killCount = deathTypeCount.ContainsKey (killer) ? deathTypeCount [killer] : 0;
		killCount++;
		deathTypeCount [killer] = killCount;
	}

	public void AddKillType (string killer)
	{
		long killCount = killTypeCount.ContainsKey (killer) ? killTypeCount [killer] : 0;
		killCount++;
		killTypeCount [killer] = killCount;
	}

	#region API

	/// <summary>
	/// Restarts the free-chest countdown from now.
	/// </summary>
	public void OnShopChestOpen ()
	{
		previousFreeChestTime = DateTime.Now;
	}

	public void OnDeath (string killerName)
	{
		AddDeathType (killerName);
	}

	#endregion

	public enum AdPromptType { Shop, UnlockFoundChests }

	#region Comparison

	public override string ToString ()
	{
		return string.Format ("[Save: lifetimeCurrencyCollected={0}, lifetimeCurrencySpent={1}, highScore={2}]", lifetimeCurrencyCollected, lifetimeCurrencySpent, GetHighScore(ScoreType.Score).amount);
	}

	/// <summary>
	/// A null other ranks below this save; otherwise ads removed ranks above not removed, then
	/// higher lifetime collected wins, then higher lifetime spent.
	/// </summary>
	public int CompareTo (Save other)
	{
		int result = 0;
		if (other == null) {
			result = 1;
		} else {

			result = adsRemoved.CompareTo (other.adsRemoved);

			if (result == 0)
				result = lifetimeCurrencyCollected.CompareTo (other.lifetimeCurrencyCollected);

			if (result == 0)
				result = lifetimeCurrencySpent.CompareTo (other.lifetimeCurrencySpent);
		}

		return result;
	}
	#endregion
}
