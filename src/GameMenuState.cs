/// <summary>
/// Menu states set as StateManager ints. STATE_LEVELUP is set when the player leaves the level
/// summary; it is the summary's ended state, which no summary step draws or processes.
/// </summary>
public static class GameMenuState
{
	public const int STATE_LEVELUP = (int)E_UI_STATES.E_STATE_LEVEL_SUMMARY_ENDDED;
}
