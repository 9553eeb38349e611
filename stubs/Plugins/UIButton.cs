// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIButton, a touchable sprite. Its toolkit
// shows the highlighted frame while a touch that began on it stays inside it, and raises onTouchUpInside when
// that touch ends inside it, unless the button is hidden or disabled.
using System;
using UnityEngine;

public class UIButton : UISprite
{
	public event Action<UIButton> onTouchUpInside;

	public bool disabled;

	internal bool highlighted;
	private string _highlightedTextureName;

	private UIButton(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth) : base(manager, filename, xPos, yPos, depth)
	{
		_highlightedTextureName = highlightedFilename;
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename)
	{
		return create(manager, filename, highlightedFilename, 0, 0);
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos)
	{
		return new UIButton(manager, filename, highlightedFilename, xPos, yPos, 1);
	}

	internal bool touchable
	{
		get { return !hidden && !disabled; }
	}

	internal void touchUpInside()
	{
		if (onTouchUpInside != null)
		{
			onTouchUpInside(this);
		}
	}

	internal override string drawnTextureName
	{
		get { return highlighted ? _highlightedTextureName : textureName; }
	}

	internal override void record()
	{
		UnityEngine.StandIn.Player.Record("button", null, drawnTextureName, screenFrame, (int)worldPosition.z);
	}
}
