public enum SPL_GAME_STATE
{
	/// <summary>
	/// Scene types that name a fixed scene; they share the values of CommonData.kiSceneType*.
	/// </summary>
	MENU = CommonData.kiSceneTypeMainMenu,
	LEVEL_SUMMARY = CommonData.kiSceneTypeEndOfLevelStatistics,
}
