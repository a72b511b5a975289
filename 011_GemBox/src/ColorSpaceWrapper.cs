internal sealed partial class ColorSpaceWrapper
{
    public readonly ColorSpaceBase ColorSpace;
    public readonly ColorSpaceDefinition Definition;

    /// <summary>
    /// Keeps both the definition and the color space taken from its bnne member.
    /// </summary>
    public ColorSpaceWrapper(in ColorSpaceDefinition definition)
    {
        this.Definition = definition;
        this.ColorSpace = definition.bnne;
    }

    public bool Evaluate(byte[] data, in DecodeOptions options)
    {
        // Reads the bytes as a little-endian integer, then uses the in-options overload.
        return this.Evaluate(BigIntegerMath.FromLittleEndianBytes(data), in options);
    }

    public override string ToString()
    {
        return this.Definition.bnnh(true);
    }
}
