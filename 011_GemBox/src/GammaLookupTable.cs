/*
 * Fills samples with a gamma curve: sample i = round((i / (count - 1))^gamma × maxValue), where
 * gamma comes from the record's first entry.
 */
using System;

internal sealed class GammaLookupTable : SampleBuffer2 {

	public GammaLookupTable(IndexedRecord record, int count, int maxValue) : base(record, count, maxValue) {
		var gamma = IndexedRecord.ToEightBitFraction(record.GetEntry(0));
		
		for (int i = 0; i < count; i++)
			samples[i] = (short)Math.Floor(Math.Pow(i / (double)(count - 1), gamma) * maxValue + .5);
	}
}
