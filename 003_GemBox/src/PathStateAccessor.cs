/// <summary>
/// Reads and writes two settings on a shape format: the AutoFit flag, and the TextGradient value
/// typed as a fill rule. CopyState copies both from one format to another. With a null source it
/// resets the target to false and NonzeroWindingNumber. The accessor overload unwraps its format
/// first.
/// </summary>
internal sealed class PathStateAccessor
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IShapeFormat format;

    internal PathStateAccessor(IShapeFormat format)
    {
        this.format = format;
    }

    public bool ReadFlag()
    {
        return format.GetAutoFit();
    }

    public void WriteFlag(bool value)
    {
        format.SetAutoFit(value);
    }

    public FillRule2 ReadFillRule()
    {
        return format.GetTextGradient();
    }

    public void WriteFillRule(FillRule2 value)
    {
        format.SetTextGradient(value);
    }

    internal static void CopyState(IShapeFormat target, IShapeFormat source)
    {
        if (source != null)
        {
            target.SetAutoFit(source.GetAutoFit());
            target.SetTextGradient(source.GetTextGradient());
            return;
        }
        target.SetAutoFit(false);
        target.SetTextGradient(FillRule2.NonzeroWindingNumber);
    }

    internal static void CopyState(IShapeFormat target, PathStateAccessor source)
    {
        CopyState(target, source != null ? source.format : null);
    }
}
