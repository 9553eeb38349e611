// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIStateSprite, a sprite with a state index.
// The game creates each from a single frame, so every state shows that frame; the index is kept.
using UnityEngine;

public class UIStateSprite : UISprite
{
	private int _state;

	private UIStateSprite(UIToolkit manager, string filename, int xPos, int yPos, int depth) : base(manager, filename, xPos, yPos, depth)
	{
	}

	public int state
	{
		get { return _state; }
		set { _state = value; }
	}

	public static UIStateSprite create(UIToolkit manager, string filename)
	{
		return create(manager, filename, 0, 0, 1);
	}

	public static UIStateSprite create(UIToolkit manager, string filename, int xPos, int yPos)
	{
		return create(manager, filename, xPos, yPos, 1);
	}

	public static UIStateSprite create(UIToolkit manager, string filename, int xPos, int yPos, int depth)
	{
		return new UIStateSprite(manager, filename, xPos, yPos, depth);
	}
}
