/// <summary>
/// Runs RunMerger.andn over the range, then applies the effect options to its result.
/// </summary>
internal static class LayoutExtensions2 {
    public static Element3 ApplyLayout(this Element3 element, TextRange range, EffectOptions options) {
        return ProcessorExtensions.AddEffect(RunMerger.andn(element, range), options);
    }
}
