using System;
using System.Collections.Generic;
using System.Linq;

static class Enumerables
{
	public static int IndexOfFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
	{
		int index = 0;
		foreach (var item in source)
		{
			if (predicate(item))
				return index;
			index++;
		}
		return -1;
	}

	public static void ForEachItem<T>(this IEnumerable<T> @this, Action<T> action)
	{
		foreach (var item in @this)
			action(item);
	}

	public static double Median<T>(this IEnumerable<T> source, Func<T, double> selector)
	{
		return Median(source.Select(selector));
	}

	/// <summary>
	/// Sorts a copy of the input, so the caller's sequence is never reordered. Null or empty input
	/// throws. For example, {3, 1, 2, 4} gives (2 + 3) / 2 = 2.5.
	/// </summary>
	public static double Median(this IEnumerable<double> source)
	{
		if (source == null)
		{
			throw new Exception(StringPool.GetString(-1530272111));
		}

		// Create a copy of the input, and sort the copy.
		double[] temp = source.ToArray();
		if (temp.Length == 0)
		{
			throw new Exception(StringPool.GetString(-1530272111));
		}

		Array.Sort(temp);

		int count = temp.Length;
		int middleIndex = count / 2;
		if (count % 2 == 0)
		{
			// count is even, average two middle elements.
			return (temp[middleIndex] + temp[middleIndex - 1]) / 2.0;
		}

		// count is odd, return the middle element.
		return temp[middleIndex];
	}

	// Scales the values to whole percents that add up to 100, rounding up those with the largest fractions.
	public static int[] AllocatePercentages(this IEnumerable<double> source)
	{
		// The sum is accumulated as a side effect inside the query, so it is complete only after
		// ToArray has run. The scaling loop below relies on that order.
		var total = 0.0;

		var shares = source
			.Select(x => double.IsNaN(x) ? 0 : x)
			.Select(x =>
			{
				total += x;
				return new Share(x);
			})
			.ToArray();

		foreach (var share in shares)
			share.SetValue(share.GetValue() * (100.0 / total));

		// Example: 1, 1, 1 scale to 33.33 each. Truncating gives a sum of 99, so the one share
		// with the largest fraction is rounded up, giving 34, 33, 33.
		var percentsSum = shares.Sum(x => (int)x.GetValue());
		// A zero total makes the scaled values NaN.
		var numOfValuesToCeil = 100 - percentsSum;
		foreach (var value in shares.OrderByDescending(x => x.GetValue() % 1).Take(numOfValuesToCeil))
			value.SetValue(Math.Ceiling(value.GetValue()));

		return shares.Select(x => (int)x.GetValue()).ToArray();
	}

	private sealed class Share
	{
		private double value;

		public Share(double value)
		{
			SetValue(value);
		}

		public double GetValue()
		{
			return value;
		}

		public void SetValue(double value)
		{
			this.value = value;
		}
	}
}
