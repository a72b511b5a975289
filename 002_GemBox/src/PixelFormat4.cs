/// <summary>
/// Abstract description of an image buffer's layout in public fields (size, pitch, channel count,
/// precision, offset, planar flag), with a subclass-defined format code and boxed value. ToBitDepth
/// maps format codes to bit depths, and ToString writes every field plus a name for the format
/// code.
/// </summary>
internal abstract class PixelFormat4
{
    public int width;
    public int height;
    public int pitch;
    public int channels;
    public int precision;
    public int offset;
    public bool isPlanar;

    public abstract int GetFormatCode();

    public abstract object GetValue();

    public abstract void SetValue(object value);

    protected PixelFormat4() { }

    /// <summary>
    /// Codes 0, 1, 3 and 4 give 8, 16, 32 and 32; any other code, including 2, throws
    /// ArgumentException.
    /// </summary>
    public static int ToBitDepth(int formatCode)
    {
        return formatCode switch
        {
            0 => 8,
            1 => 16,
            3 or 4 => 32,
            _ => throw new System.ArgumentException()
        };
    }

    public override string ToString()
    {
        // Codes with no case leave the format name empty instead of throwing as ToBitDepth does.
        string formatName = string.Empty;
        switch (this.GetFormatCode())
        {
            case 0:
                formatName = ResourceStrings.ResolveString(1898364149);
                break;
            case 1:
                formatName = ResourceStrings.ResolveString(1898364129);
                break;
            case 3:
                formatName = ResourceStrings.ResolveString(1898364181);
                break;
            case 4:
                formatName = ResourceStrings.ResolveString(1898364171);
                break;
        }

        return ResourceStrings.ResolveString(1898364223) + this.width + ResourceStrings.ResolveString(1898437281) + this.height + ResourceStrings.ResolveString(1898364194) + this.pitch + ResourceStrings.ResolveString(1898364242) + this.channels + ResourceStrings.ResolveString(1898364226) + this.isPlanar + ResourceStrings.ResolveString(1898364271) + this.precision + ResourceStrings.ResolveString(1898364319) + this.offset + ResourceStrings.ResolveString(1898364302) + formatName;
    }
}
