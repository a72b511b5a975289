/*
 * Wraps a PDF DeviceN colour-space array. Slot 1 holds the colorant names, slot 2 the alternate
 * colour space and slot 3 the tint transform, and each is fetched through cdlk with a
 * required-entry rule. The component count is the number of names. RGB conversion runs the tint
 * transform from the DeviceN values into a buffer sized for the alternate space, then asks that
 * alternate space for RGB. Any failure on that path reports NaN components instead of throwing.
 */
using System;
using System.Diagnostics;

internal sealed class DeviceNColorSpace : ColorSpace3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfArray array;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorComponents defaultSamples;

    internal DeviceNColorSpace(PdfArray colorSpaceArray)
    {
        this.array = colorSpaceArray;
        // Links the array back to this object through its cyty field.
        this.array.cyty = this;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper NamesRequirement = new RequirementWrapper(PdfObjectType2.Array, 168, PdfRequirement.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper AlternateRequirement = new RequirementWrapper((PdfObjectType2)40, 168, PdfRequirement.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper TintTransformRequirement = new RequirementWrapper((PdfObjectType2)192, 168, PdfRequirement.Required);

    public override ColorSpaceKind GetKind() => ColorSpaceKind.DeviceN;

    public override int GetComponentCount() => this.GetColorantNames().Count;

    /// <summary>
    /// Takes the larger of this space's own count and the alternate's maximum; e.g. 2 colorants
    /// with a 4-component alternate give 4.
    /// </summary>
    internal override int GetMaxComponentCount() => Math.Max(GetComponentCount(), GetAlternate().GetMaxComponentCount());

    /// <summary>
    /// Created on first call and cached: one sample of 1 for each colorant.
    /// </summary>
    internal override ColorComponents GetDefaultSamples() => this.defaultSamples ?? (this.defaultSamples = new ColorSpaces(GetComponentCount(), 1d));

    internal override Operand GetDictionary() => this.array;

    internal override DataSource2 Source => this.array;

    private PdfArray GetColorantNames() => (PdfArray)this.array.cdlk(1, NamesRequirement);

    internal ColorSpace3 GetAlternate() => AlternateFactory.boku(this.array.cdlk(2, AlternateRequirement));

    internal FunctionItem GetTintTransform() => FunctionItem.btcb(this.array.cdlk(3, TintTransformRequirement));

    internal override bool TryGetRgb(ColorComponents values, out double r, out double g, out double b)
    {
        bool result;
        try
        {
            var transform = this.GetTintTransform().btcj();
            // The input buffer has one slot per incoming value and the output buffer one slot per
            // alternate component; e.g. three colorants over a four-component alternate give
            // buffers of 3 and 4.
            var input = TransformBuffer.zih(values.ComponentCount());
            input.zij(values);
            var alternateSpace = this.GetAlternate();
            var alternateSpaceInput = TransformBuffer.zii(alternateSpace.GetComponentCount());
            // A true result from the transform call leads to NaN outputs and false; only a false
            // result goes on to the alternate space's own RGB conversion.
            if (transform.__n21ef6cd03a01e725ded4a15c(input.zif(), alternateSpaceInput.zif(), out Exception _))
            {
                r = g = b = double.NaN;
                result = false;
            }
            else
            {
                result = alternateSpace.TryGetRgb(alternateSpaceInput, out r, out g, out b);
            }
        }
        catch
        {
            r = g = b = double.NaN;
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Builds the label from a resource-string prefix followed by the colorant name at the given
    /// index.
    /// </summary>
    internal override string __n90d3a8acafe5c7b5ac796dff(int component) => ResourceStrings.GetString(-1864696814) + this.GetColorantNames()[component].ToString();

    private protected override void WriteValues(ColorPainter painter, ColorComponents values)
    {
        painter.__n06ee84165655bece88ea0172(values, null);
    }

    private protected override void WriteNormalized(ColorPainter painter, ColorComponents values)
    {
        painter.__n92aaf1bb0da464eb406a0156(values, null);
    }
}
