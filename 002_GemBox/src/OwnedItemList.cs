/*
 * A color format tied to a named preset color and built over a list of transforms kept by the base
 * class. The preset owner carries through cloning and is converted to ARGB whenever a color is
 * created.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class OwnedItemList : ColorFormat2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NamedColor owner;
    public OwnedItemList(NamedColor preset, IList<ColorTransform2> gradientStops) : base(gradientStops)
    {
        owner = preset;
    }
    public NamedColor GetOwner() => owner;
    public override ColorSpaceKind Kind => ColorSpaceKind.Preset;
    public override NamedColor PresetColor => GetOwner();
    protected override ColorValue CreateColor(ISourceResolver resolver)
    {
        var result = new ColorValue();
        result.SetArgb(HashHelper.ToArgb(GetOwner()));
        return result;
    }
    protected override ColorFormat2 CloneWithItems(IList<ColorTransform2> gradientStops) => new OwnedItemList(GetOwner(), gradientStops);
    protected override bool EqualsCore(ColorFormat2 otherBrush)
    {
        var kind = otherBrush.Kind;
        // Equality holds only for kinds ordered before Path or of the Preset kind, and then defers
        // to the base comparison.
        return ((kind is < ColorSpaceKind.Path or ColorSpaceKind.Preset) && base.EqualsCore(otherBrush));
    }
    public override string ToString() => string.Format(null, ResourceStrings.ResolveString(1898179267), Kind, GetOwner());
}
