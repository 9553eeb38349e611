/// <summary>
/// Leaderboard categories, friends and global, numbered 0 and 1 by default.
/// </summary>
public enum E_LeadboardsCatetory_Type
{
	E_LeadboardsCatetory_Type_FRIDENDS,
	E_LeadboardsCatetory_Type_GLOBAL,
}
