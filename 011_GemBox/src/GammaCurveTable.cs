/*
 * Fills values with a power curve whose exponent comes from the record's first entry, rounded to
 * nearest: count 3, maxValue 255, exponent 2 gives 0, 64, 255.
 */
using System;
internal sealed class GammaCurveTable : IntArrayBase
{
    public GammaCurveTable(IndexedRecord record, int count, int maxValue) : base(record, count, maxValue)
    {
        double gamma = IndexedRecord.ToEightBitFraction(record.GetEntry(0));
        for (int i = 0; i < count; ++i)
        {
            values[i] = (int)Math.Floor(Math.Pow(i / (double)(count - 1), gamma) * maxValue + 0.5);
        }
    }
}
