/// <summary>
/// Resamples a source table onto size evenly spaced points by linear interpolation between
/// neighbouring entries. Each value is scaled, rounded and stored in the base class's short values
/// array.
/// </summary>
internal sealed class RampSampler : ShortMatrix {
    public RampSampler(BorderSide source, int size, int scale) : base(source, size, scale) {
        int index, lower;
        double position;
        int upper;
        double floor, start, value;
        // Spreads the source's Count - 1 intervals over size - 1 outputs. For example, Count 3 and
        // size 5 give a step of 0.5.
        double step = (double)(source.Count - 1)/(double)(size - 1);
        for (index = 0; index < size; index++)
        {
            position = index*step;
            floor = System.Math.Floor(position);
            lower = (int)floor;
            upper = (int)System.Math.Ceiling(position);
            if (lower == upper) {
                value = BorderSide.ToDouble(source.GetEntry(lower));
            } else {
                start = BorderSide.ToDouble(source.GetEntry(lower));
                double end = BorderSide.ToDouble(source.GetEntry(upper));
                value = start + (end - start)*(position - floor);
            }
            // Adding 0.5 before Floor rounds halves upward. For example, 0.25 at scale 10 gives 3.
            values[index] = (short)System.Math.Floor(value*scale + 0.5);
        }
    }
}
