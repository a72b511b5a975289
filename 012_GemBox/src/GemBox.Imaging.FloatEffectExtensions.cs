/// <summary>
/// Shortcuts that wrap a float in a ScalarEffect and apply it to an Element3, optionally at a given
/// placement.
/// </summary>
internal static class FloatEffectExtensions {
    public static Element3 ApplyScalar(this Element3 element, float value) {
        return element.Apply(new ScalarEffect(value));
    }

    public static Element3 ApplyScalar(this Element3 element, float value, Placement placement) {
        return element.Apply(new ScalarEffect(value), placement);
    }
}
