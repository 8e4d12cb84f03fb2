namespace Alrafen
{
	public static class RandomHelper
	{
		/// <summary>
		/// Returns index i with probability weights[i]; the weights sum to 1, and a zero weight is
		/// never chosen.
		/// </summary>
		public static int DiceWithWeights(float[] weights)
		{
			float dice = UnityEngine.Random.value;
			float sum = 0;
			int last = 0;
			for (int i = 0; i < weights.Length; i++)
			{
				if (weights[i] <= 0)
				{
					continue;
				}
				sum += weights[i];
				last = i;
				if (dice < sum)
				{
					return i;
				}
			}
			return last;
		}
	}

	public static class MathHelper
	{
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}
	}
}
