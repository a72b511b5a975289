using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Extension helpers over sequences: first-match search, median, and rounding a set of values to
/// whole percentages.
/// </summary>
static class SequenceExtensions
{
    /// <summary>
    /// Returns the zero-based position of the first match, or -1 if none matches. Enumeration stops
    /// at the first match, so later items are never read.
    /// </summary>
    public static int IndexOfFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
    {
        int index = 0;
        foreach (var visitem in source) {
            if (predicate(visitem)) {
                return index;
            }
            ++index;
        }
        return -1;
    }
    public static void ForEachItem<T>(this IEnumerable<T> source, Action<T> action) {
         foreach (T visitem in source) action(visitem);
    }
    public static double MedianBy<T>(this IEnumerable<T> source, Func<T, double> selector) => source.Select(selector).Median();
    /// <summary>
    /// Throws on a null or empty sequence. The input is copied before sorting, so the caller's
    /// order is never changed. Example: {3, 1, 4, 2} sorts to 1, 2, 3, 4, and the median is (3 + 2)
    /// / 2 = 2.5.
    /// </summary>
    public static double Median(this IEnumerable<double> values) {
        if (values == null) { throw new Exception(StringResources.GetString(1104388821)); }
        double[] visorted = values.ToArray();
        if (visorted.Length == 0) { throw new Exception(StringResources.GetString(1104388821)); }
        Array.Sort(visorted);
        int visn = visorted.Length;
        int vismid = visn / 2;
        if (visn % 2 == 0) {
            return (visorted[vismid] + visorted[vismid - 1]) / 2;
        } else {
            return visorted[vismid];
        }
    }
    /// <summary>
    /// Scales the values to shares of 100. Each share is cut down to a whole number, and then the
    /// shares with the largest fractional parts are rounded up until the total is 100. NaN counts
    /// as 0. Example: 1, 1, 1 gives 33.33 each. The cut-down sum is 99, so one share is rounded up,
    /// giving 34, 33, 33.
    /// </summary>
    public static int[] DistributePercentages(this IEnumerable<double> values)
    {
        double visv = 0;
        var visnum = values.Select(aas => Double.IsNaN(aas) ? 0 : aas).Select(visa => { visv += visa; return new Bucket(visa); }).ToArray();
        foreach (var visn in visnum) {
            visn.SetValue(visn.GetValue() * (100d / visv));
        }
        var visovr =  visnum.Sum(visby => (int)visby.GetValue());
        int visr = 100 - visovr;
        // OrderByDescending is stable, so equal fractions are rounded up in their input order.
        foreach (var visor in visnum.OrderByDescending(visif => visif.GetValue() % 1).Take(visr)) {
            visor.SetValue(Math.Ceiling(visor.GetValue()));
        }
        return visnum.Select(visin => (int)visin.GetValue()).ToArray();
    }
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
