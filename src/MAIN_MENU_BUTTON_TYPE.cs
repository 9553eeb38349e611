public enum MAIN_MENU_BUTTON_TYPE
{
	/// <summary>
	/// The exit chosen on the end-of-level screen (EndOfLevelScreen.miEndGameType, where -1 means
	/// none yet).
	/// </summary>
	BUTTON_TYPE_NEXTLEVEL = 0,
	BUTTON_TYPE_GAMERESET,
	BUTTON_TYPE_LEVELSELECT,
	BUTTON_TYPE_CREDIT,
}
