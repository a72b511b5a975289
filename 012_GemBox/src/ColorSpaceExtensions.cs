/// <summary>
/// Attaches a color-standard effect to an Element3, either directly with With or at a Placement
/// with WithOption. The shorter overloads fill in ColorStandard.Bt709 and an amount of 1, then
/// forward to the two full overloads. Those overloads pick the effect type from the standard's
/// integer value.
/// </summary>
internal static class ColorSpaceExtensions {
    public static Element3 ApplyColorStandard(this Element3 element) {
        return ApplyColorStandard(element, ColorStandard.Bt709);
    }

    public static Element3 ApplyColorStandard(this Element3 element, float amount) {
        return ApplyColorStandard(element, ColorStandard.Bt709, amount);
    }

    public static Element3 ApplyColorStandard(this Element3 element, ColorStandard standard) {
        return ApplyColorStandard(element, standard, 1f);
    }

    public static Element3 ApplyColorStandard(this Element3 element, ColorStandard standard, float amount) {
        IEffect effect;
        // A standard whose integer value is 0 gets a FadeParameters effect, and any other value
        // gets a GammaFilter. Both are built from amount.
        effect = (int)standard != 0 ? new GammaFilter(amount) : (IEffect)new FadeParameters(amount);
        element.With(effect);
        return element;
    }

    public static Element3 ApplyColorStandard(this Element3 element, Placement placement) {
        return ApplyColorStandard(element, 1f, placement);
    }

    public static Element3 ApplyColorStandard(this Element3 element, float amount, Placement placement) {
        return ApplyColorStandard(element, ColorStandard.Bt709, amount, placement);
    }

    public static Element3 ApplyColorStandard(this Element3 element, ColorStandard standard, Placement placement) {
        return ApplyColorStandard(element, standard, 1f, placement);
    }

    public static Element3 ApplyColorStandard(this Element3 element, ColorStandard standard, float amount, Placement placement) {
        IEffect effect;
        effect = (int)standard != 0 ? new GammaFilter(amount) : (IEffect)new FadeParameters(amount);
        // Picks the effect the same way as above, but hands it to WithOption together with
        // placement.
        element.WithOption(effect, placement);
        return element;
    }
}
