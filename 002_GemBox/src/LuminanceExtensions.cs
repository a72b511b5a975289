/// <summary>
/// Eight ApplyLuminance overloads, each building a ThresholdProcessor from alpha and handing it to
/// the source builder. They differ on three points: whether a start and end brush pair is passed,
/// whether the color component is given or defaults to ColorComponent.Luminance, and whether
/// ProcessingOptions are supplied. With options, CloneWithOptions is called; otherwise CloneWith.
/// Every overload returns the result of that call.
/// </summary>
internal static class LuminanceExtensions {
    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha)
        => source.CloneWith(new ThresholdProcessor(alpha, ColorComponent.Luminance));

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, ColorComponent colorSpace)
        => source.CloneWith(new ThresholdProcessor(alpha, colorSpace));

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, ProcessingOptions opacityChannelProvider)
        => source.CloneWithOptions(new ThresholdProcessor(alpha, ColorComponent.Luminance), opacityChannelProvider);

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, ColorComponent colorSpace, ProcessingOptions opacityChannelProvider)
        => source.CloneWithOptions(new ThresholdProcessor(alpha, colorSpace), opacityChannelProvider);

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, Brush2 start, Brush2 end)
        => source.CloneWith(new ThresholdProcessor(alpha, start, end, ColorComponent.Luminance));

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, Brush2 start, Brush2 end, ColorComponent colorSpace)
        => source.CloneWith(new ThresholdProcessor(alpha, start, end, colorSpace));

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, Brush2 start, Brush2 end, ProcessingOptions opacityChannelProvider)
        => source.CloneWithOptions(new ThresholdProcessor(alpha, start, end, ColorComponent.Luminance), opacityChannelProvider);

    public static IGraphicsBuilder ApplyLuminance(this IGraphicsBuilder source, float alpha, Brush2 start, Brush2 end, ColorComponent colorSpace, ProcessingOptions opacityChannelProvider)
        => source.CloneWithOptions(new ThresholdProcessor(alpha, start, end, colorSpace), opacityChannelProvider);
}
