/// <summary>
/// Shortcuts that wrap a float in a ScalarOperation and attach it to an element, either directly or
/// at a given placement.
/// </summary>
internal static class Element3Extensions {
    public static Element3 WithScalar(this Element3 element, float value) {
        return element.With(new ScalarOperation(value));
    }
    public static Element3 WithScalar(this Element3 element, float value, Placement placement) {
        return element.WithOption(new ScalarOperation(value), placement);
    }
}
