// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UITextureInfo, one frame of an atlas as the
// TexturePacker description gives it.
using UnityEngine;

public struct UITextureInfo
{
	public UIUVRect uvRect;

	// The frame in atlas pixels.
	internal Rect frame;
}
