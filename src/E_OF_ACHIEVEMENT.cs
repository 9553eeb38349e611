/// <summary>
/// OpenFeint achievement ids, one for each ACHIEVEMENT_TYPES entry that AutoSaveManager.getOFAchieveId
/// maps. They start at 1 because an id of 0 or less means the achievement has no OpenFeint counterpart.
/// </summary>
public enum E_OF_ACHIEVEMENT
{
	E_I_LOVE_MUSHROOMS = 1,
	E_SPLIT_BEAM = 2,
	E_GOINGUP_GOINGDOWN = 3,
	E_TURRENT_INVENTOR = 4,
	E_BAGRAIN_HUNTER = 5,
	E_ARACHNOPHOBES = 6,
	E_GARDEN_DEFENDER = 7,
	E_CENTICHIEVEMENT = 8,
	E_ANTIDOTE = 9,
	E_MASTER_OF_DELEGATION = 10,
	E_UNDERMINER = 11,
	E_SKYHUNTER = 12,
	E_HIGH_ROLLER = 13,
	E_VETERAN_GNOME = 14,
	E_HATE_MUSHROOMS = 15,
	E_MILLICHIEVEMENT = 16
}
