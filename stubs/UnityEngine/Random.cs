// Stand-in for the Unity engine (UnityEngine): Random, a seedable xorshift128 generator shared by the game.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed;
		static uint s0, s1, s2, s3;

		static Random()
		{
			seed = Environment.TickCount;
		}

		// Setting the seed restarts the sequence: the same seed gives the same numbers.
		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s0 = (uint)value;
				s1 = s0 * 1812433253u + 1u;
				s2 = s1 * 1812433253u + 1u;
				s3 = s2 * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		// min..max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min..max-1; min when the range is empty.
		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max)
				return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do {
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				} while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do {
					v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				} while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do {
					v = insideUnitSphere;
				} while (v.sqrMagnitude < 1E-04f);
				return v.normalized;
			}
		}
	}
}
