using UnityEngine;

/// <summary>
/// Random picks beyond UnityEngine.Random.
/// </summary>
public static class RandomEx
{
	/// <summary>
	/// An index into weights, each picked with the chance of its weight in the sum.
	/// </summary>
	public static int GetRandomWeightIndex(int[] weights)
	{
		int total = 0;
		for (int i = 0; i < weights.Length; i++)
		{
			total += weights[i];
		}
		int pick = Random.Range(0, total);
		for (int i = 0; i < weights.Length; i++)
		{
			if (pick < weights[i])
			{
				return i;
			}
			pick -= weights[i];
		}
		return weights.Length - 1;
	}
}
