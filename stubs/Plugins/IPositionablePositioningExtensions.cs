// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): the positioning extension methods. Offsets
// are fractions of the parent object's size, or of the screen when there is no parent; the object's own size is
// taken into account for right, bottom and centre placements. Positions follow UIToolkit's space (y upwards from
// the top edge), and the depth (z) is kept.
using UnityEngine;

public static class IPositionablePositioningExtensions
{
	private static Vector2 parentSize(IPositionable sprite)
	{
		if (sprite.parentUIObject == null)
		{
			return new Vector2(Screen.width, Screen.height);
		}
		return new Vector2(sprite.parentUIObject.width, sprite.parentUIObject.height);
	}

	private static void place(IPositionable sprite, float fromLeft, float fromTop)
	{
		sprite.position = new Vector3(fromLeft, -fromTop, sprite.position.z);
	}

	public static void positionFromTopLeft(this IPositionable sprite, float percentFromTop, float percentFromLeft)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, percentFromLeft * size.x, percentFromTop * size.y);
	}

	public static void positionFromTopRight(this IPositionable sprite, float percentFromTop, float percentFromRight)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, size.x - percentFromRight * size.x - sprite.width, percentFromTop * size.y);
	}

	public static void positionFromBottomLeft(this IPositionable sprite, float percentFromBottom, float percentFromLeft)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, percentFromLeft * size.x, size.y - percentFromBottom * size.y - sprite.height);
	}

	// Offsets from the centre of the parent to the centre of the object.
	public static void positionFromCenter(this IPositionable sprite, float percentFromTop, float percentFromLeft)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, size.x / 2f + percentFromLeft * size.x - sprite.width / 2f, size.y / 2f + percentFromTop * size.y - sprite.height / 2f);
	}

	// Centred across, at the given fraction from the top.
	public static void positionFromTop(this IPositionable sprite, float percentFromTop)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, (size.x - sprite.width) / 2f, percentFromTop * size.y);
	}

	public static void positionCenter(this IPositionable sprite)
	{
		Vector2 size = parentSize(sprite);
		place(sprite, (size.x - sprite.width) / 2f, (size.y - sprite.height) / 2f);
	}
}
