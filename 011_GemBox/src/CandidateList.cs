/*
 * Keeps a fixed array of MeasurementRange items and a parallel score array of the same length, and
 * offers totals, counts and maxima over them. CountAndSum counts and totals selected positions
 * without changing anything. ApplyAndSum first overwrites scores at selected positions and then
 * totals the score array. So SumClampedScores, SumWhere and SumAll change the scores they report.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal sealed class CandidateList
{
    private readonly MeasurementRange[] items;

    private double[] scores;

    public CandidateList(int capacity)
    {
        items = new MeasurementRange[capacity];
        SetScores(new double[capacity]);
    }

    public double[] GetScores() =>
        scores;

    private void SetScores(double[] value) =>
        scores = value;

    public MeasurementRange this[int index]
    {
        get => items[index];
        set => items[index] = value;
    }

    public double Sum(Converter<MeasurementRange, double> selector)
    {
        CountAndSum<MeasurementRange>(0, items.Length, null, i => selector(this[i]), out var sum);
        return sum;
    }

    /// <summary>
    /// Covers length + 1 items, from index through index + length inclusive; index 2 and length 3
    /// sum items 2 to 5.
    /// </summary>
    public double SumRange(int index, int length, Converter<MeasurementRange, double> selector)
    {
        CountAndSum<MeasurementRange>(index, length + 1, null, i => selector(this[i]), out var sum);
        return sum;
    }

    /// <summary>
    /// The max argument is the starting value, so it comes back unchanged when no item matches.
    /// </summary>
    public double MaxWhere(Predicate<MeasurementRange> predicate, Converter<MeasurementRange, double> selector, double max)
    {
        foreach (var span in items)
            if (predicate(span))
                max = Math.Max(max, selector(span));
        return max;
    }

    public double SumScores()
    {
        CountAndSum<double>(0, GetScores().Length, null, i => GetScores()[i], out var sum);
        return sum;
    }

    /// <summary>
    /// Each score becomes the larger of its item's start and score * factor, and the new total is
    /// returned; start 2, score 1 and factor 3 give 3.
    /// </summary>
    public double SumClampedScores(double factor) 
    {
        return ApplyAndSum<double>(GetScores(), 0, GetScores().Length, null, i => Math.Max(this[i].GetStart(), GetScores()[i] * factor), x => x);
    }

    public int CountWhere(Predicate<MeasurementRange> predicate, Converter<MeasurementRange, double> selector, out double sum)
    {
        return CountAndSum<MeasurementRange>(0, items.Length, i => predicate(this[i]), i => selector(this[i]), out sum);
    }

    public int CountMatching(Predicate<MeasurementRange> predicate, out double sum)
    {
        return CountAndSum<double>(0, GetScores().Length, i => predicate(this[i]), i => GetScores()[i], out sum);
    }

    /// <summary>
    /// Scans items index through index + length and accepts at most one unclamped item. For index 0
    /// and length 2 with only item 1 unclamped, the two clamped items meet length, so it returns
    /// true with blockPosition 1. With none unclamped it returns true with -1, and a second
    /// unclamped item returns false with -1.
    /// </summary>
    public bool TryGetSingleGap(int index, int length, out int blockPosition)
    {
        blockPosition = -1;
        var actualLength = 0;
        for (var i = index; i <= index + length; i++)
        {
            var span = this[i];
            if (span.IsClamped())
            {
                actualLength++;
            }
            else if (blockPosition == -1)
            {
                blockPosition = i;
            }
            else
            {
                blockPosition = -1;
                return false;
            }
        }

        return actualLength >= length;
    }

    /// <summary>
    /// Walks from index + length back to index, so only the last unclamped item is converted; false
    /// means every item in range was clamped.
    /// </summary>
    public bool TryReplaceLast(int index, int length, Converter<MeasurementRange, MeasurementRange> spanConverter)
    {
        for (var i = index + length; i >= index; i--)
        {
            var span = this[i];
            if (!span.IsClamped())
            {
                this[i] = spanConverter(span);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only matching positions get new scores, yet the total adds every score, changed or not.
    /// </summary>
    public double SumWhere(Predicate<MeasurementRange> predicate, Converter<MeasurementRange, double> selector)
    {
        return ApplyAndSum<double>(GetScores(), 0, GetScores().Length, i => predicate(this[i]), i => selector(this[i]), x => x);
    }

    public double SumAll(Converter<MeasurementRange, double> selector)
    {
        return ApplyAndSum<double>(GetScores(), 0, GetScores().Length, null, i => selector(this[i]), x => x);
    }

    /// <summary>
    /// A null predicate selects every position from start up to start + length.
    /// </summary>
    private static int CountAndSum<T>(int start, int length, Predicate<int> predicate, Converter<int, double> converter, out double sum)
    {
        var count = 0;
        sum = 0;
        for (var i = start; i < start + length; i++)
            if (predicate == null || predicate(i))
            {
                count++;
                sum += converter(i);
            }

        return count;
    }

    private static double ApplyAndSum<T>(IList<T> list, int start, int length, Predicate<int> predicate,
        Converter<int, T> selector, Converter<T, double> converter)
    {
        var num = 0.0;
        for (var j = start; j < start + length; j++)
        {
            if (predicate == null || predicate(j))
                list[j] = selector(j);
            if (converter != null)
                num += converter(list[j]);
        }

        return num;
    }
}
