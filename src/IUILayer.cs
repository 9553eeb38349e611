/*
 * Base UI layer contract: draw with or without a parent rect and offset, process, and destroy.
 */
using UnityEngine;

public interface IUILayer
{
	void OnDraw(Rect parentRect, Vector2 v2Offset);
	void OnDraw();
	void OnProcess();
	void OnDestroy();
}
