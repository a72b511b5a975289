/// <summary>
/// Fills count entries with a gamma curve up to scale, taking gamma from the descriptor's first
/// parameter.
/// </summary>
internal sealed class GammaRamp : ShortMatrix {
    public GammaRamp(DescriptorBox descriptor, int count, int scale) : base(descriptor, count, scale) {
        double gamma = DescriptorBox.ToDouble(descriptor.GetParameter(0));
        for (int i = 0; i < count; i++) {
            // Floor of x + 0.5 rounds to nearest; e.g. count 3, gamma 2 and scale 100 give 0, 25,
            // 100.
            base.values[i] = (short)System.Math.Floor(System.Math.Pow((double)i / (double)(count - 1), gamma) * scale + 0.5);
        }
    }
}
