/*
 * Resamples the entries of an IndexedRecord to a given number of points by linear interpolation
 * between neighbouring entries, storing the results as floats in the inherited values array.
 */
using System;
using System.Linq;
using System.Text;

internal sealed class SampleResampler : SampleTable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SampleResampler"/> class.
    /// </summary>
    /// <param name="axScaling">The source table.</param>
    /// <param name="ptCount">The number of points.</param>
    public SampleResampler(IndexedRecord axScaling, int ptCount) : base(axScaling, ptCount)
    {
        // ratio maps an output index to a source position; with 3 entries and 5 points it is 0.5,
        // so point 1 sits at 0.5 halfway between entries 0 and 1, and point 4 lands exactly on
        // entry 2 and takes the v0Index == v1Index branch.
        double ratio = (axScaling.Count - 1) / (double)(ptCount - 1);

        for (int i = 0; i < ptCount; i++)
        {
            double binNumber = i * ratio;
            double lowerBinNumber = Math.Floor(binNumber);
            int v0Index = (int)lowerBinNumber;
            int v1Index = (int)Math.Ceiling(binNumber);

            if (v0Index == v1Index)
            {
                this.values[i] = (float)IndexedRecord.ToFraction(axScaling.GetEntry(v0Index));
            }
            else
            {
                double v0 = IndexedRecord.ToFraction(axScaling.GetEntry(v0Index));
                double v1 = IndexedRecord.ToFraction(axScaling.GetEntry(v1Index));

                this.values[i] = (float)(v0 + ((v1 - v0) * (binNumber - lowerBinNumber)));
            }
        }
    }

    /// <inheritdoc/>
    public override string ToString()
        => new StringBuilder(nameof(SampleResampler)).Append(nameof(this.values) + "Count: " + this.values.Length).Append(']').ToString();
}
