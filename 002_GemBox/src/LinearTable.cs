/// <summary>
/// Resamples toneCurve to inputEntries points by linear interpolation between neighbouring entries,
/// each converted by ToUnitFraction. The results are scaled to outputMax and rounded half up.
/// </summary>
internal sealed class LinearTable : ShortTable {
    public LinearTable(GlyphIndexTable toneCurve, int inputEntries, int outputMax) : base(toneCurve, inputEntries, outputMax) {
        int x;
        double xPosInTable;
        int prevIndex;
        int nextIndex;
        double prev, next, v;
        // Maps sample x to a table position. For example, 5 entries and 9 samples give a factor of
        // 0.5, so x = 3 lands at 1.5, halfway between entries 1 and 2.
        double iFactor = (double)(toneCurve.size - 1) / (double)(inputEntries - 1);
        for (x = 0; x < inputEntries; x++) {
            xPosInTable = x * iFactor;
            prev = System.Math.Floor(xPosInTable);
            prevIndex = (int)prev;
            nextIndex = (int)System.Math.Ceiling(xPosInTable);
            if (prevIndex == nextIndex) {
                v = GlyphIndexTable.ToUnitFraction(toneCurve.GetEntry(prevIndex));
            } else {
                double prevValue = GlyphIndexTable.ToUnitFraction(toneCurve.GetEntry(prevIndex));
                double nextValue = GlyphIndexTable.ToUnitFraction(toneCurve.GetEntry(nextIndex));
                v = prevValue + (nextValue - prevValue) * (xPosInTable - prev);
            }
            Samples[x] = (short)System.Math.Floor(v * outputMax + 0.5);
        }
    }
}
