// Stand-in for the Unity engine (UnityEngine): Random, a seeded number source over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int mSeed;

		public static int seed
		{
			get { return mSeed; }
			set { mSeed = value; rng = new System.Random(value); }
		}

		// 0 to 1, both ends included.
		public static float value
		{
			get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
		}

		// min included, max excluded; min when max <= min.
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = rng.NextDouble() * System.Math.PI * 2.0;
				double r = System.Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
			}
		}
	}
}
