/*
 * Resamples the values of a BorderSide into a buffer of the given capacity by linear
 * interpolation, storing each result as a float in the inherited indexes array.
 */
using System;

internal sealed class ResampledSeries : ValueBuffer
{
    public ResampledSeries(BorderSide source, int capacity) : base(source, capacity)
    {
        // delta maps output slots onto source positions so that the first and last slots land on
        // the first and last source values. Example: 3 source values into 5 slots gives delta 0.5,
        // and slot 3 lands at 1.5, halfway between values 1 and 2.
        double delta = (source.Length - 1) / (double)(capacity - 1);
        for (int i = 0; i < capacity; i++)
        {
            double position = i * delta;
            double low = Math.Floor(position);
            int lowIndex = (int)low;
            int highIndex = (int)Math.Ceiling(position);

            if (lowIndex == highIndex)
            {
                indexes[i] = (float)BorderSide.ToDouble(source.GetValue(lowIndex));
                continue;
            }

            // Linear interpolation
            double lowValue = BorderSide.ToDouble(source.GetValue(lowIndex));
            double highValue = BorderSide.ToDouble(source.GetValue(highIndex));

            indexes[i] = (float)(lowValue + (highValue - lowValue) * (position - low));
        }
    }

    public override string ToString()
    {
        var sb = new System.Text.StringBuilder(ResourceStrings.GetString(-1865170324));
        sb.Append(ResourceStrings.GetString(-1865170656) + this.indexes.Length.ToString());
        sb.Append(']');
        return sb.ToString();
    }
}
