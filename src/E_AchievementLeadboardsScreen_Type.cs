/// <summary>
/// Two screen kinds, achievement and leaderboard, numbered 0 and 1 by default.
/// </summary>
public enum E_AchievementLeadboardsScreen_Type
{
	E_AchievementLeadboardsScreen_Type_ACHIEVEMENT,
	E_AchievementLeadboardsScreen_Type_LEADBOARD,
}
