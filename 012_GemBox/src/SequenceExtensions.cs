/*
 * LINQ-style helpers: a first-match index, a per-item action, a median, and rounding of scaled
 * shares to integer percentages.
 */
using System;
using System.Linq;
using System.Collections.Generic;

static class SequenceExtensions
{
    /// <summary>
    /// Returns the zero-based index of the first match, or -1 when nothing matches or the source is
    /// empty.
    /// </summary>
    public static int IndexOfFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
    {
        int index = 0;
        foreach (var item in source) {
            if (predicate(item)) {
                return index;
            }
            ++index;
        }
        return -1;
    }
    public static void ForEachItem<T>(this IEnumerable<T> source, Action<T> action) {
         foreach (T item in source) action(item);
    }
    public static double MedianBy<T>(this IEnumerable<T> source, Func<T, double> selector) => source.Select(selector).Median();
    /// <summary>
    /// Null or empty input throws. An even count averages the two middle values, so {4, 1, 3, 2}
    /// gives 2.5.
    /// </summary>
    public static double Median(this IEnumerable<double> values) {
        if (values == null) { throw new Exception(StringResources.GetString(1104388821)); }
        double[] sorted = values.ToArray();
        if (sorted.Length == 0) { throw new Exception(StringResources.GetString(1104388821)); }
        Array.Sort(sorted);
        int count = sorted.Length;
        int middleIndex = count / 2;
        if (count % 2 == 0) {
            return (sorted[middleIndex] + sorted[middleIndex - 1]) / 2;
        } else {
            return sorted[middleIndex];
        }
    }
    public static int[] DistributePercentages(this IEnumerable<double> values)
    {
        double total = 0;
        // total is summed inside the Select, so it is complete only after ToArray runs. NaN inputs
        // count as 0.
        var shares = values.Select(x => Double.IsNaN(x) ? 0 : x).Select(x => { total += x; return new Bucket(x); }).ToArray();
        foreach (var share in shares) {
            share.SetValue(share.GetValue() * (100d / total));
        }
        var percentsSum =  shares.Sum(x => (int)x.GetValue());
        // Values are floored, and the points still missing go to the shares with the largest
        // fractional parts. Example: {1, 1, 1} scales to 33.33 each, the floors sum to 99, and one
        // share becomes 34.
        int numOfValuesToCeil = 100 - percentsSum;
        foreach (var value in shares.OrderByDescending(x => x.GetValue() % 1).Take(numOfValuesToCeil)) {
            value.SetValue(Math.Ceiling(value.GetValue()));
        }
        return shares.Select(x => (int)x.GetValue()).ToArray();
    }
    /// <summary>
    /// Mutable holder, so the rounding pass can change shares in place.
    /// </summary>
    private sealed class Bucket {
        private double value;
        public Bucket(double initial)
        {
            SetValue(initial);
        }
        public double GetValue()
        {
            return value;
        }
        public void SetValue(double newValue)
        {
            value = newValue;
        }
    }
}
