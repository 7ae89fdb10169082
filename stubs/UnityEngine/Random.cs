// Stand-in for the Unity engine (UnityEngine.Random): plain maths for the game's scripts; not Unity's code.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Random = new System.Random(s_Seed);

		Random() { }

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Random = new System.Random(value); }
		}

		// A float in [0, 1], both ends included.
		public static float value
		{
			get { return s_Random.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Max excluded; if max < min the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return s_Random.Next(min, max);
			return min - s_Random.Next(0, min - max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(value);
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = 2.0 * value - 1.0;
				double angle = s_Random.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
		}
	}
}
