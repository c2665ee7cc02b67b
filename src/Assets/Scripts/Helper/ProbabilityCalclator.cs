/*
 * Picks a key by weight, walking the entries and subtracting each weight from the draw. With A = 1
 * and B = 3, a draw of 0 gives A and 1 to 3 give B.
 */
using System.Collections.Generic;

// 確率計算
public static class ProbabilityCalclator
{
	// 重み付きの抽選（値 = 重み）でキーを1つ選ぶ
	public static T DetermineFromDict<T>(Dictionary<T, int> dict)
	{
		int iTotal = 0;
		foreach (int iWeight in dict.Values)
		{
			iTotal += iWeight;
		}

		int iRnd = UnityEngine.Random.Range(0, iTotal);
		foreach (KeyValuePair<T, int> kv in dict)
		{
			if (iRnd < kv.Value)
			{
				return kv.Key;
			}
			iRnd -= kv.Value;
		}
		return default(T);
	}
}
