/*
 * Reads a DeviceN color space from its PDF array, where item 1 holds the colorant names, item 2
 * the alternate space and item 3 the tint transform. Colors are converted to RGB by running the
 * tint transform and handing its output to the alternate space. The array is owned by this
 * instance and doubles as its name and its source. Only the default component values are cached;
 * every other accessor reads the array again.
 */
using System;

internal sealed class DeviceNSpace : ColorSpace
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray array;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Color3 components;

    internal DeviceNSpace(PdfArray array)
    {
        this.array = array;
        this.array.Owner = this;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly TypedEntry namesEntry = new TypedEntry(PdfObjectType.Array, 168, ReferenceFlags.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly TypedEntry alternateEntry = new TypedEntry(PdfObjectType.Name | PdfObjectType.Array, 168, ReferenceFlags.Required, null);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly TypedEntry tintTransformEntry = new TypedEntry(PdfObjectType.Dictionary | PdfObjectType.Stream, 168, ReferenceFlags.Required, null);

    public override ColorSpaceKind GetValue()
    {
        return ColorSpaceKind.DeviceN;
    }

    public override int GetComponentCount()
    {
        return GetNames().Count;
    }

    /// <summary>
    /// Takes the larger of the colorant count and the alternate space's sample count, so 2
    /// colorants over an alternate needing 3 samples gives 3.
    /// </summary>
    internal override int GetSampleCount()
    {
        return Math.Max(GetComponentCount(), GetAlternateSpace().GetSampleCount());
    }

    internal override Color3 GetComponents()
    {
        // Built on first use with one entry per colorant, each 1.0, then kept.
        return components ?? (components = new ColorDefaults(GetComponentCount(), 1d));
    }

    internal override PdfValue GetColorSpaceName()
    {
        return array;
    }

    internal override ObjectSource Source
    {
        get { return array; }
    }

    private PdfArray GetNames()
    {
        return (PdfArray)array.GetItem(1, namesEntry);
    }

    internal ColorSpace GetAlternateSpace()
    {
        return ColorSpaceRegistry.Resolve(array.GetItem(2, alternateEntry));
    }

    internal Colorant GetTintTransform()
    {
        return Colorant.Create(array.GetItem(3, tintTransformEntry));
    }

    internal override bool TryGetRgb(Color3 color, out double red, out double green, out double blue)
    {
        bool result;
        try
        {
            VectorOperation operation = GetTintTransform().GetOperation();
            DoubleBuffer input = DoubleBuffer.RentPooled(color.GetCount());
            input.CopyFrom(color);
            ColorSpace alternate = GetAlternateSpace();
            // The transform's output is sized for the alternate space, not for the input
            // colorants.
            DoubleBuffer output = DoubleBuffer.RentTemp(alternate.GetComponentCount());
            Exception error;
            if (operation.Evaluate(input.GetValues(), output.GetValues(), out error))
            {
                red = double.NaN;
                green = double.NaN;
                blue = double.NaN;
                result = false;
            }
            else
            {
                result = alternate.TryGetRgb(output, out red, out green, out blue);
            }
        }
        catch
        {
            // Any failure while resolving the transform or the alternate space, or while
            // evaluating, yields NaN channels and false instead of an exception.
            red = double.NaN;
            green = double.NaN;
            blue = double.NaN;
            result = false;
        }

        return result;
    }

    internal override string GetComponentName(int index)
    {
        // The name at that index is prefixed with Colorant and a space, and an index past the name
        // array's end fails here.
        return string.Concat("Colorant ", GetNames()[index].ToString());
    }

    private protected override void WriteFillValues(IGraphicsContext context, Color3 color)
    {
        context.SetPositions(color, null);
    }

    private protected override void WriteStrokeValues(IGraphicsContext context, Color3 color)
    {
        context.SetDashPattern(color, null);
    }
}
