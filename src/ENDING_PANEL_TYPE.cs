public enum ENDING_PANEL_TYPE
{
	/// <summary>
	/// Indices into the end-of-level screen's four stacked panels: the message panel is the top
	/// one, the star panel the bottom one, under which the rope ends hang.
	/// </summary>
	ENDING_PANEL_MESSAGE = 0,
	ENDING_PANEL_STAR = 3,
}
