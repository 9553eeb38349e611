/*
 * Contract for a level-end screen that can be drawn, processed, enabled, disabled and destroyed.
 */
using UnityEngine;

public interface ILevelEndedScreen
{
	void OnDraw();
	void OnDraw(Rect _parentRect, Vector2 _v2Offset);
	void OnDestroy();
	void Enable();
	void Disable();
	void OnProcess();
}
