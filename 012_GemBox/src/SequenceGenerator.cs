/*
 * Lazily yields start, start+step and so on, for as long as the condition accepts each value.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;

internal static class SequenceGenerator
{
	public static IEnumerable<int> Generate(int start, Func<int, bool> condition, int step)
	{
		for (var i = start; condition(i); i += step)
			yield return i;
	}
}
