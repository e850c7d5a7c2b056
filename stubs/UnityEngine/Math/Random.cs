// Stands in for the Unity engine: Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;

		public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }

		/// <summary>
		/// Never returns 1 or the float Range max; Unity's value and Range include both bounds.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
