// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UITextInstance, one piece of text drawn with
// a UIText font. Its size follows the text, the text scale and its scale.
using UnityEngine;

public class UITextInstance : UIObject
{
	private UIText _parentText;
	private string _text;
	private float _textScale;
	public UITextAlignMode alignMode;
	public UITextVerticalAlignMode verticalAlignMode;

	internal UITextInstance(UIText parentText, string text, float xPos, float yPos, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		_parentText = parentText;
		manager = parentText.manager;
		_text = text;
		_textScale = scale;
		this.color = color;
		this.alignMode = alignMode;
		this.verticalAlignMode = verticalAlignMode;
		position = new Vector3(xPos, -yPos, depth);
		manager.addElement(this);
	}

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public float textScale
	{
		get { return _textScale; }
		set { _textScale = value; }
	}

	public int depth
	{
		get { return (int)position.z; }
		set { position = new Vector3(position.x, position.y, value); }
	}

	public float yPos
	{
		get { return position.y; }
		set { position = new Vector3(position.x, value, position.z); }
	}

	public override float width
	{
		get { return _parentText.sizeForText(_text, _textScale).x * scale.x; }
	}

	public override float height
	{
		get { return _parentText.sizeForText(_text, _textScale).y * scale.y; }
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
			if (verticalAlignMode == UITextVerticalAlignMode.Middle)
			{
				frame.y -= frame.height / 2f;
			}
			return frame;
		}
	}

	internal override void record()
	{
		if (string.IsNullOrEmpty(_text))
		{
			return;
		}
		UnityEngine.StandIn.Player.Record("text", _text, _parentText.textureName, screenFrame, (int)worldPosition.z);
	}
}
