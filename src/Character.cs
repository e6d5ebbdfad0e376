/// <summary>
/// Names seven characters as enum values, numbered from zero in the order declared.
/// </summary>
public enum Character {
	Hero,
	Amazon,
	Wizard,
	Monk,
	Sumo,
	Werewolf,
	Panda
}
