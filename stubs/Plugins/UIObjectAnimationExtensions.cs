// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): the tween extension methods of UI objects.
// Each starts a UIAnimation from the start value to the target value over the duration, in scaled time.
using System;
using UnityEngine;

public static class UIObjectAnimationExtensions
{
	public static UIAnimation alphaFromTo(this UIObject sprite, float duration, float start, float target, Func<float, float> ease)
	{
		return new UIAnimation(sprite, duration, ease, delegate(float f)
		{
			Color color = sprite.color;
			color.a = start + (target - start) * f;
			sprite.color = color;
		});
	}

	public static UIAnimation scaleFromTo(this UIObject sprite, float duration, Vector3 start, Vector3 target, Func<float, float> ease)
	{
		return new UIAnimation(sprite, duration, ease, delegate(float f)
		{
			sprite.scale = lerp(start, target, f);
		});
	}

	public static UIAnimation eulerAnglesFromTo(this UIObject sprite, float duration, Vector3 start, Vector3 target, Func<float, float> ease)
	{
		return new UIAnimation(sprite, duration, ease, delegate(float f)
		{
			sprite.eulerAngles = lerp(start, target, f);
		});
	}

	private static Vector3 lerp(Vector3 start, Vector3 target, float f)
	{
		return new Vector3(start.x + (target.x - start.x) * f, start.y + (target.y - start.y) * f, start.z + (target.z - start.z) * f);
	}
}
