// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIObject, the base of sprites and text
// instances. As in UIToolkit, positions are in screen pixels with x to the right and y upwards from the top of
// the screen (so y is 0 or negative on screen) and z as the depth; a position is relative to parentUIObject.
using UnityEngine;

public class UIObject : IPositionable
{
	internal UIToolkit manager;
	private Vector3 _position;
	private Vector3 _scale = Vector3.one;
	private Vector3 _eulerAngles;
	private Color _color = Color.white;
	private UIObject _parentUIObject;
	private bool _hidden;

	public virtual Vector3 position
	{
		get { return _position; }
		set { _position = value; }
	}

	public virtual Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public Vector3 eulerAngles
	{
		get { return _eulerAngles; }
		set { _eulerAngles = value; }
	}

	public virtual Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public UIObject parentUIObject
	{
		get { return _parentUIObject; }
		set { _parentUIObject = value; }
	}

	public virtual float width
	{
		get { return 0f; }
	}

	public virtual float height
	{
		get { return 0f; }
	}

	public bool hidden
	{
		get { return _hidden; }
		set { _hidden = value; }
	}

	// Position on screen, through the parent chain.
	internal Vector3 worldPosition
	{
		get
		{
			if (_parentUIObject == null)
			{
				return _position;
			}
			Vector3 parent = _parentUIObject.worldPosition;
			return new Vector3(parent.x + _position.x, parent.y + _position.y, parent.z + _position.z);
		}
	}

	// The frame in GUI screen space (top-left origin), as used for drawing and touches.
	internal virtual Rect screenFrame
	{
		get
		{
			Vector3 world = worldPosition;
			return new Rect(world.x, -world.y, width, height);
		}
	}

	internal virtual void record()
	{
	}
}
