// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIUVRect, a frame of the atlas texture in UV
// space (origin at the texture's lower left), remembering its pixel frame so it can be clipped.
using UnityEngine;

public struct UIUVRect
{
	public Vector2 lowerLeftUV;
	public Vector2 uvDimensions;

	// The frame in atlas pixels, from the texture's top left as TexturePacker gives it.
	private float _x;
	private float _y;
	private float _width;
	private float _height;

	internal UIUVRect(float x, float y, float width, float height, Vector2 textureSize)
	{
		_x = x;
		_y = y;
		_width = width;
		_height = height;
		lowerLeftUV = new Vector2(x / textureSize.x, 1f - (y + height) / textureSize.y);
		uvDimensions = new Vector2(width / textureSize.x, height / textureSize.y);
	}

	// The part of this frame that is width x height pixels, kept from the top left, or from the top right
	// when rightToLeft.
	public UIUVRect rectClippedToBounds(float width, float height, bool rightToLeft, Vector2 textureSize)
	{
		float x = rightToLeft ? _x + _width - width : _x;
		return new UIUVRect(x, _y, width, height, textureSize);
	}
}
