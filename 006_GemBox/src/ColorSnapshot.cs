/*
 * Holds three ColoredIndex components and a ShapeFontStyle alpha value, fixed at construction and
 * exposed through getters; the readonly fields never point at other objects afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal sealed class ColorSnapshot
{
    private readonly ColoredIndex first;
    private readonly ColoredIndex second;
    private readonly ColoredIndex third;
    private readonly ShapeFontStyle alpha;

    internal ColorSnapshot(ColoredIndex first, ColoredIndex second, ColoredIndex third, ShapeFontStyle alpha)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.alpha = alpha;
    }

    public ColoredIndex GetFirstComponent()
    {
        return first;
    }

    public ColoredIndex GetSecondComponent()
    {
        return second;
    }

    public ColoredIndex GetThirdComponent()
    {
        return third;
    }

    public ShapeFontStyle GetAlphaValue()
    {
        return alpha;
    }

    /// <summary>
    /// Passes Copy() of each component and Clone() of the alpha to the new snapshot, instead of the
    /// stored references.
    /// </summary>
    public ColorSnapshot Clone()
    {
        return new ColorSnapshot(
            this.GetFirstComponent().Copy(),
            this.GetSecondComponent().Copy(),
            this.GetThirdComponent().Copy(),
            this.GetAlphaValue().Clone());
    }
}
