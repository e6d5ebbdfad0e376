/// <summary>
/// Exposes leaderboard and achievement identifier strings as static properties, plus
/// ACHIEVEMENT_COMPLETE, the progress value of 100 passed to Social.ReportProgress to mark an
/// achievement fully earned, as Save.AddCharacter does for the second-character achievement.
/// </summary>
public static class SocialIds {

	public static string score { get {
			return "LEADERBOARD_ID_SCORE";
		}
	}

	public static string distance { get {
			return "LEADERBOARD_ID_DISTANCE";
		}
	}

	public static string gold_collected { get {
			return "LEADERBOARD_ID_GOLD_COLLECTED";
		}
	}

	public static string kill_streak { get {
			return "LEADERBOARD_ID_KILL_STREAK";
		}
	}

	public static string buy_first_skill { get {
			return "ACHIEVEMENT_ID_BUY_FIRST_SKILL";
		}
	}

	public static string level_up_to_5 { get {
			return "ACHIEVEMENT_ID_LEVEL_UP_TO_5";
		}
	}

	public static string level_up_to_10 { get {
			return "ACHIEVEMENT_ID_LEVEL_UP_TO_10";
		}
	}

	public static string unlock_second_character { get {
			return "ACHIEVEMENT_ID_UNLOCK_SECOND_CHARACTER";
		}
	}

	public static string discover_new_skin { get {
			return "ACHIEVEMENT_ID_DISCOVER_NEW_SKIN";
		}
	}

	public const double ACHIEVEMENT_COMPLETE = 100f;
}
