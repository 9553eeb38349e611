// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): IPositionable, anything the positioning
// extensions can place (sprites, buttons, text instances).
using UnityEngine;

public interface IPositionable
{
	float width { get; }
	float height { get; }
	Vector3 position { get; set; }
	UIObject parentUIObject { get; set; }
}
