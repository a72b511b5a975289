/*
 * Maps integer indices to double weights and answers any missing index with a fixed default, which
 * is 1000 for the parameterless constructor. The weights can be checked for a single shared value
 * and written out as a flat PDF array of index/value pairs.
 */
using System.Collections.Generic;

internal sealed class WeightTable : CurveBase2
{
    private readonly Dictionary<int, double> weights;

    private readonly double defaultValue;

    /// <summary>
    /// The dictionary is kept by reference, so later AddWeight calls also change the caller's
    /// dictionary.
    /// </summary>
    public WeightTable(Dictionary<int, double> groupCountLookup, double defaultValue)
    {
        weights = groupCountLookup;
        this.defaultValue = defaultValue;
    }

    internal WeightTable()
        : this(new Dictionary<int, double>(), 1000.0)
    {
    }

    internal int GetCount()
    {
        return weights.Count;
    }

    public override double GetValueAt(int index)
    {
        if (!weights.TryGetValue(index, out var value))
        {
            return defaultValue;
        }
        return value;
    }

    internal void AddWeight(int idx, double val)
    {
        // Dictionary.Add throws ArgumentException when idx is already present.
        weights.Add(idx, val);
    }

    /// <summary>
    /// Returns the value shared by all entries: {1: 500, 4: 500} gives 500, while {1: 500, 4: 600}
    /// or an empty table gives null.
    /// </summary>
    internal double? GetCommonValue()
    {
        if (weights.Count > 0)
        {
            using (Dictionary<int, double>.ValueCollection.Enumerator enumerator = weights.Values.GetEnumerator())
            {
                enumerator.MoveNext();
                double current = enumerator.Current;
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current != current)
                    {
                        return null;
                    }
                }
                return current;
            }
        }
        return null;
    }

    /// <summary>
    /// Each entry becomes an integer index followed by a one-element array holding its value, so
    /// {3: 250} gives [3 [250]]. The capacity of Count * 2 fits both items per entry, and the order
    /// follows dictionary enumeration.
    /// </summary>
    internal PdfArray BuildPayload()
    {
        PdfArray array = PdfArray.bbxq(weights.Count * 2);
        foreach (KeyValuePair<int, double> item in weights)
        {
            PdfArray entry = PdfArray.bbxq(1);
            entry.Add(NumericValue.Create(item.Value));
            array.Add(PdfInteger.bqgf(item.Key));
            array.Add(entry);
        }
        return array;
    }
}
