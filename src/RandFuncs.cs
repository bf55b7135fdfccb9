using System.Collections.Generic;
using UnityEngine;

public static class RandFuncs
{
	// k distinct indices of 0..n-1; each drawn index leaves the pool, so all n when n < k.
	public static int[] SampleRemove(int n, int k)
	{
		List<int> pool = new List<int>();
		for (int i = 0; i < n; i++)
		{
			pool.Add(i);
		}
		List<int> sample = new List<int>();
		while (sample.Count < k && pool.Count > 0)
		{
			int j = Random.Range(0, pool.Count);
			sample.Add(pool[j]);
			pool.RemoveAt(j);
		}
		return sample.ToArray();
	}
}
