// Stands in for UnityEngine.Random: one seedable generator, so runs repeat (seed 0 until set).
namespace UnityEngine
{
	public static class Random
	{
		static int m_seed;
		static System.Random rng = new System.Random(0);

		public static int seed
		{
			get { return m_seed; }
			set { m_seed = value; rng = new System.Random(value); }
		}

		// min and max both included
		public static float Range(float min, float max)
		{
			float t = rng.Next(0x1000001) / (float)0x1000000;
			return min + (max - min) * t;
		}

		// max excluded unless it equals min
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? min + rng.Next(max - min) : min - rng.Next(min - max);
		}
	}
}
