/*
 * Shuffles a list in place, Fisher-Yates style, working from the end.
 */
using System.Collections.Generic;
using UnityEngine;
public static class ListExtensions {
	public static void Shuffle<T>(this IList<T> list) {
		var size = list.Count;
		while (size > 1) {
			// The upper bound is excluded, so rand may equal the slot being filled.
			int rand = Random.Range(0, size);
			size--;
			T tmp = list[rand];
			list[rand] = list[size];
			list[size] = tmp;
		}
	}
}
