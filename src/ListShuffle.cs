using System;
using System.Collections;
using System.Collections.Generic;

public static class ListShuffle
{
	//for List
	public static void Shuffle<T>(this IList<T> list)
	{
		int n = list.Count;
		// Fisher-Yates: Range(i, n) excludes n, so each slot swaps with itself or a later one;
		// lists of 0 or 1 stay unchanged.
		for(int i = 0; i < n - 1; i++)
		{
			int swapIndex = UnityEngine.Random.Range(i, n);
			T swapValue = list[i];
			list[i] = list[swapIndex];
			list[swapIndex] = swapValue;
		}
	}
}
