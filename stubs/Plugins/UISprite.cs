// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UISprite, one atlas frame drawn on screen.
// Its size is the frame's pixel size times its scale; its position is its top-left corner. It can be clipped to
// part of its frame (as a progress bar is).
using UnityEngine;

public class UISprite : UIObject
{
	internal string textureName;
	private float _frameWidth;
	private float _frameHeight;
	private UIUVRect _uvFrame;
	private UIUVRect _uvFrameClipped;
	private bool _clipped;
	private float _clippedWidth;
	private float _clippedHeight;
	private bool _clippedRightToLeft;

	internal UISprite(UIToolkit manager, string filename, int xPos, int yPos, int depth)
	{
		UITextureInfo info = manager.textureInfoForFilename(filename);
		this.manager = manager;
		textureName = filename;
		_frameWidth = info.frame.width;
		_frameHeight = info.frame.height;
		_uvFrame = info.uvRect;
		position = new Vector3(xPos, -yPos, depth);
		manager.addElement(this);
	}

	public override float width
	{
		get { return _frameWidth * scale.x; }
	}

	public override float height
	{
		get { return _frameHeight * scale.y; }
	}

	public UIUVRect uvFrame
	{
		get { return _uvFrame; }
		set { _uvFrame = value; }
	}

	// Setting a clipped frame turns clipping on.
	public UIUVRect uvFrameClipped
	{
		get { return _clipped ? _uvFrameClipped : _uvFrame; }
		set
		{
			_clipped = true;
			_uvFrameClipped = value;
		}
	}

	public bool clipped
	{
		get { return _clipped; }
		set { _clipped = value; }
	}

	// The drawn size (in frame pixels, before scale) while clipped; rightToLeft keeps the right edge in place.
	public void setClippedSize(float width, float height, bool rightToLeft)
	{
		_clippedWidth = width;
		_clippedHeight = height;
		_clippedRightToLeft = rightToLeft;
	}

	// UIToolkit batches mesh updates between these calls; here every change applies at once, so there is
	// nothing to batch.
	public void beginUpdates()
	{
	}

	public void endUpdates()
	{
	}

	public void destroy()
	{
		manager.removeElement(this);
	}

	internal override Rect screenFrame
	{
		get
		{
			Rect frame = base.screenFrame;
			if (_clipped)
			{
				float clippedWidth = _clippedWidth * scale.x;
				if (_clippedRightToLeft)
				{
					frame.x += frame.width - clippedWidth;
				}
				frame.width = clippedWidth;
				frame.height = _clippedHeight * scale.y;
			}
			return frame;
		}
	}

	internal virtual string drawnTextureName
	{
		get { return textureName; }
	}

	internal override void record()
	{
		UnityEngine.StandIn.Player.Record("sprite", null, drawnTextureName, screenFrame, (int)worldPosition.z);
	}
}
