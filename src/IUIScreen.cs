/*
 * Screen contract: draw the screen at a given offset, and process.
 */
using UnityEngine;

public interface IUIScreen
{
	void GUI_DrawScreen(Vector2 v2Offset);
	void OnProcess();
}
