/*
 * Random helpers for the battle AI.
 */
using UnityEngine;

public static class RandomTool
{
	/// <summary>
	/// Fills orderArray with the numbers min to max-1, each once, in random order; e.g. (0, 3)
	/// may give 2, 0, 1.
	/// </summary>
	public static void GenerateIntArray(int min, int max, out int[] orderArray)
	{
		orderArray = new int[Mathf.Max(0, max - min)];
		for (int i = 0; i < orderArray.Length; ++i)
		{
			orderArray[i] = min + i;
		}

		for (int i = orderArray.Length - 1; i > 0; --i)
		{
			int j = Random.Range(0, i + 1);
			int temp = orderArray[i];
			orderArray[i] = orderArray[j];
			orderArray[j] = temp;
		}
	}
}
