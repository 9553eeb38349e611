// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): Easing, the curves the tweens use. Each maps
// the elapsed fraction 0..1 of an animation to the fraction of the way from start to target.
using UnityEngine;

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t)
		{
			return t;
		}

		public static float easeOut(float t)
		{
			return t;
		}
	}

	public static class AbsSinusoidal
	{
		public static float easeIn(float t)
		{
			return Mathf.Abs(1f - Mathf.Cos(t * Mathf.PI / 2f));
		}

		public static float easeOut(float t)
		{
			return Mathf.Abs(Mathf.Sin(t * Mathf.PI / 2f));
		}
	}
}
