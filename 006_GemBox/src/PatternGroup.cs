/*
 * Represents a Pattern color space stored as a two-element PDF array: the Pattern name at index 0
 * and a base color space at index 1. Argument counts, component kinds, component names and new
 * component instances are delegated to the base color space. The base space is rebuilt from item 1
 * through AlternateFactory on every access. Create builds the array from a given base space, and
 * drawing goes through the painter's pattern methods.
 */
#pragma warning disable 1591

internal sealed class PatternGroup : ColorSpace3
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    internal PatternGroup(PdfArray array)
    {
        this.array = array;
        this.array.Owner = this;
    }

    /// <summary>
    /// Describes item 1 as a required color space and is passed to GetItem whenever the base space
    /// is read.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper baseColorSpaceRequirement =
        new RequirementWrapper(PdfObjectType2.ColorSpace, 186, PdfRequirement.Required, default(PdfRequirement?));

    public override ColorSpaceKind Kind
    {
        get { return ColorSpaceKind.Pattern; }
    }

    public override int ArgumentCount
    {
        get { return this.GetBaseColorSpace().ArgumentCount; }
    }

    internal override int MinArgumentCount
    {
        get { return this.GetBaseColorSpace().MinArgumentCount; }
    }

    internal override ComponentKind[] GetParameters
    {
        get { return this.GetBaseColorSpace().GetParameters; }
    }

    internal override ColorComponents CreateInstance
    {
        get { return this.GetBaseColorSpace().CreateInstance; }
    }

    internal override Operand GetTemplate
    {
        get { return this.array; }
    }

    internal override DataSource2 Source
    {
        get { return this.array; }
    }

    /// <summary>
    /// This result is not cached: each call builds the base color space again from item 1, so a
    /// change to the array shows up on the next call.
    /// </summary>
    private ColorSpace3 GetBaseColorSpace()
    {
        return AlternateFactory.Create(this.array.GetItem(1, baseColorSpaceRequirement));
    }

    internal static PatternGroup Create(ColorSpace3 baseColorSpace)
    {
        PdfArray array = PdfArray.Create(2);
        array.Add(EnumConverter.ToName<ColorSpaceKind>(ColorSpaceKind.Pattern));
        // Item 1 holds the Clone of the base space's template.
        array.Add(baseColorSpace.GetTemplate.Clone());
        return new PatternGroup(array);
    }

    /// <summary>
    /// Pairs the base color space with the component values and leaves out the pattern.
    /// </summary>
    internal ColorValue4 CreateTuple(ColorComponents components)
    {
        return new ColorValue4(this.GetBaseColorSpace(), components.Values);
    }

    /// <summary>
    /// Pattern spaces offer no numeric bounds: every output is NaN and the result is false.
    /// </summary>
    internal override bool TryGetBounds(ColorComponents components, out double minimum, out double maximum, out double step)
    {
        minimum = maximum = step = double.NaN;
        return false;
    }

    internal override string GetComponentName(int index)
    {
        return this.GetBaseColorSpace().GetComponentName(index);
    }

    /// <summary>
    /// Components match when their count equals the base space's argument count and they carry a
    /// pattern.
    /// </summary>
    internal override bool IsEquivalentTo(ColorComponents components)
    {
        return components.ComponentCount == this.ArgumentCount && components.Pattern != null;
    }

    /// <summary>
    /// Both write directions pass the components and their pattern to the painter's
    /// pattern-specific methods.
    /// </summary>
    private protected override void WriteForward(ColorPainter painter, ColorComponents components)
    {
        painter.WritePatternForward(components, components.Pattern);
    }

    private protected override void WriteBackward(ColorPainter painter, ColorComponents components)
    {
        painter.WritePatternBackward(components, components.Pattern);
    }
}
