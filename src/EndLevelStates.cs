/// <summary>
/// The level summary's states, as the ints StateManager keeps. They take the values of the level
/// summary states of E_UI_STATES, so the state log names them; the last level beaten is the
/// end-game screen. The firework state has no E_UI_STATES value and comes after them.
/// </summary>
public static class EndLevelStates
{
	public const int kSTST_WaitFadein_LoadGame = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_ENTERING;
	public const int kSTST_Unlock_New_Weapon = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_END_OF_LEVEL_UNLOCK_POPUP;
	public const int kSTST_Shown_Achievement = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_ACHIEVEMENT;
	public const int kSTST_Show_Store = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_STORE;
	public const int kSTST_Show_Score = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_END_OF_LEVEL;
	public const int kSTST_Show_Firework = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_ENDDED + 1;
	public const int kSTST_Last_Level_Beat = (int)E_UI_STATES.E_STATE_ENDGAME_SCREEN;
}
