/*
 * Attaches a measure and box spacing to an Element3 through PipelineExtensions.Chain, with or
 * without an Anchor. The Color3 overloads wrap the color in an ExtentMeasure and forward it to the
 * matching measure overload. The spacing takes its left, top, right and bottom from the
 * LayoutOptions2.
 */
namespace GemBox.Imaging;

internal static class ShapingExtensions {
    public static Element3 Apply(this Element3 element, Color3 color, LayoutOptions2 options) => element.Apply((EquatableBase)new ExtentMeasure(color), options);
    public static Element3 Apply(this Element3 element, Anchor anchor, Color3 color, LayoutOptions2 options) => element.Apply(anchor, (EquatableBase)new ExtentMeasure(color), options);
    public static Element3 Apply(this Element3 element, EquatableBase measure, LayoutOptions2 options) => PipelineExtensions.Chain(element, measure, (IArgumentSet)new BoxSpacing(options.GetLeft(), options.GetTop(), options.GetRight(), options.GetBottom()));
    public static Element3 Apply(this Element3 element, Anchor anchor, EquatableBase measure, LayoutOptions2 options) => PipelineExtensions.Chain(element, anchor, measure, (IArgumentSet)new BoxSpacing(options.GetLeft(), options.GetTop(), options.GetRight(), options.GetBottom()));
}
