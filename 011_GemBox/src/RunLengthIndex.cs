/*
 * Keeps a positive base value and an appended run of strictly increasing positive values, each
 * with a non-negative weight. Lookups past the stored run fall back to the base value and a weight
 * of zero. The total weight counts one for the base plus, for each entry, one plus its weight.
 */
using System;

internal sealed class RunLengthIndex
{
    internal float baseValue;

    internal int count;

    /// <summary>
    /// Starts at 1 for the base value; after Append(2, 3) and Append(5, 0) it is 1 + 4 + 1 = 6.
    /// </summary>
    internal int totalWeight = 1;

    internal float[] values = new float[10];

    internal int[] weights = new int[10];

    public RunLengthIndex(float initialValue)
    {
        if (initialValue <= 0f)
        {
            throw new ArgumentException(StringTable.GetString(-1060664063));
        }
        baseValue = initialValue;
    }

    public float GetBaseValue()
    {
        return baseValue;
    }

    public int GetTotalWeight()
    {
        return totalWeight;
    }

    public int GetNextIndex()
    {
        // Returns count + 1, one more than the number of appended entries.
        return count + 1;
    }

    public float GetValue(int index)
    {
        if (index >= count)
        {
            return baseValue;
        }
        return values[index];
    }

    public int GetWeight(int index)
    {
        if (index >= count)
        {
            return 0;
        }
        return weights[index];
    }

    public void Append(float value, int weight)
    {
        if (value <= 0f)
        {
            throw new ArgumentException(StringTable.GetString(-1060663992));
        }
        if (weight < 0)
        {
            throw new ArgumentException(StringTable.GetString(-1060663642));
        }
        // Each value is checked only against the last stored one, so an equal or smaller value is
        // rejected; the base value is never compared.
        if (count > 0 && values[count - 1] >= value)
        {
            throw new ArgumentException(StringTable.GetString(-1060663663));
        }
        // Capacity grows by five slots when full, from 10 to 15 to 20, copying only the count
        // entries in use.
        if (values.Length == count)
        {
            float[] oldValues = values;
            int[] oldWeights = weights;
            values = new float[values.Length + 5];
            weights = new int[weights.Length + 5];
            System.Array.Copy(oldValues, 0, values, 0, count);
            System.Array.Copy(oldWeights, 0, weights, 0, count);
        }
        values[count] = value;
        weights[count] = weight;
        count++;
        totalWeight += 1 + weight;
    }
}
