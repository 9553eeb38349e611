// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIAnimation, one running tween of a UI
// object's property. Its toolkit steps it every frame with Time.deltaTime until the duration has passed.
using System;
using UnityEngine;

public class UIAnimation
{
	internal UIObject target;
	private float _duration;
	private Func<float, float> _ease;
	private Action<float> _apply;
	private float _elapsed;

	// apply gets the eased fraction of the way from the start value to the target value.
	internal UIAnimation(UIObject target, float duration, Func<float, float> ease, Action<float> apply)
	{
		this.target = target;
		_duration = duration;
		_ease = ease;
		_apply = apply;
		_apply(_ease(0f));
		target.manager.addAnimation(this);
	}

	// Returns true once the animation has reached its target.
	internal bool step(float deltaTime)
	{
		_elapsed += deltaTime;
		float t = (_duration > 0f) ? Mathf.Clamp01(_elapsed / _duration) : 1f;
		_apply(_ease(t));
		return t >= 1f;
	}
}
