// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): the UIToolkit component, one per atlas. It
// reads the atlas description named by texturePackerConfigName (TexturePacker JSON hash, a TextAsset in
// Resources) to look frames up by file name; each frame it handles the touches for its buttons, steps the tweens
// of its objects and records its visible sprites, buttons and texts into the engine's draw list.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class UIToolkit : MonoBehaviour
{
	public string texturePackerConfigName;

	private Dictionary<string, UITextureInfo> _textureDetails;
	private Vector2 _textureSize;
	private Material _material;
	private readonly List<UIObject> _elements = new List<UIObject>();
	private readonly List<UIAnimation> _animations = new List<UIAnimation>();
	private readonly Dictionary<int, UIButton> _touchedButtons = new Dictionary<int, UIButton>();

	public Vector2 textureSize
	{
		get
		{
			loadAtlas();
			return _textureSize;
		}
	}

	public Material material
	{
		get
		{
			loadAtlas();
			return _material;
		}
	}

	public UITextureInfo textureInfoForFilename(string filename)
	{
		loadAtlas();
		UITextureInfo info;
		if (!_textureDetails.TryGetValue(filename, out info))
		{
			throw new KeyNotFoundException("UIToolkit: no frame " + filename + " in " + texturePackerConfigName);
		}
		return info;
	}

	// The description is read on first use: the scene sets texturePackerConfigName after the component is added.
	private void loadAtlas()
	{
		if (_textureDetails != null)
		{
			return;
		}
		TextAsset config = Resources.Load(texturePackerConfigName, typeof(TextAsset)) as TextAsset;
		if (config == null)
		{
			throw new KeyNotFoundException("UIToolkit: no atlas description " + texturePackerConfigName);
		}
		Dictionary<string, UITextureInfo> details = new Dictionary<string, UITextureInfo>();
		using (JsonDocument document = JsonDocument.Parse(config.text))
		{
			JsonElement size = document.RootElement.GetProperty("meta").GetProperty("size");
			_textureSize = new Vector2(size.GetProperty("w").GetSingle(), size.GetProperty("h").GetSingle());
			foreach (JsonProperty frame in document.RootElement.GetProperty("frames").EnumerateObject())
			{
				JsonElement rect = frame.Value.GetProperty("frame");
				UITextureInfo info = new UITextureInfo();
				info.frame = new Rect(rect.GetProperty("x").GetSingle(), rect.GetProperty("y").GetSingle(), rect.GetProperty("w").GetSingle(), rect.GetProperty("h").GetSingle());
				info.uvRect = new UIUVRect(info.frame.x, info.frame.y, info.frame.width, info.frame.height, _textureSize);
				details[frame.Name] = info;
			}
		}
		_textureDetails = details;
		// UIToolkit draws its atlas with a vertex-coloured transparent shader; the atlas image has the
		// description's name.
		_material = new Material("Shader \"Transparent/Vertex Colored\" { }");
		_material.name = texturePackerConfigName;
		_material.mainTexture = Resources.Load(texturePackerConfigName, typeof(Texture2D)) as Texture2D;
	}

	internal void addElement(UIObject element)
	{
		_elements.Add(element);
	}

	internal void removeElement(UIObject element)
	{
		_elements.Remove(element);
		_animations.RemoveAll(animation => animation.target == element);
	}

	internal void addAnimation(UIAnimation animation)
	{
		_animations.Add(animation);
	}

	private void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			lookAtTouch(Input.GetTouch(i));
		}
		foreach (UIAnimation animation in _animations.ToArray())
		{
			if (animation.step(Time.deltaTime))
			{
				_animations.Remove(animation);
			}
		}
	}

	private void lookAtTouch(Touch touch)
	{
		// Touches have a bottom-left origin; UIToolkit's screen frames a top-left one.
		Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
		UIButton button;
		_touchedButtons.TryGetValue(touch.fingerId, out button);
		if (touch.phase == TouchPhase.Began)
		{
			button = buttonAt(point);
			if (button != null)
			{
				_touchedButtons[touch.fingerId] = button;
				button.highlighted = true;
			}
		}
		else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
		{
			if (button != null)
			{
				_touchedButtons.Remove(touch.fingerId);
				button.highlighted = false;
				if (touch.phase == TouchPhase.Ended && button.touchable && _elements.Contains(button) && button.screenFrame.Contains(point))
				{
					button.touchUpInside();
				}
			}
		}
		else if (button != null)
		{
			button.highlighted = button.screenFrame.Contains(point);
		}
	}

	// The nearest (lowest depth) touchable button under the point.
	private UIButton buttonAt(Vector2 point)
	{
		UIButton found = null;
		foreach (UIObject element in _elements)
		{
			UIButton button = element as UIButton;
			if (button != null && button.touchable && button.screenFrame.Contains(point) && (found == null || button.worldPosition.z < found.worldPosition.z))
			{
				found = button;
			}
		}
		return found;
	}

	// Drawn back to front: the highest depth first.
	private void LateUpdate()
	{
		IEnumerable<UIObject> visible = _elements.Where(element => !element.hidden && element.color.a > 0f);
		foreach (UIObject element in visible.OrderByDescending(element => element.worldPosition.z).ToList())
		{
			element.record();
		}
	}
}
