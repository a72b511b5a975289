#region GemBox.Imaging_2670

internal readonly struct CellKey : System.IComparable<CellKey>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint packed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort major;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort minor;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly short tag;

    /// <summary>Initializes a new instance of the <see cref="CellKey" /> struct.</summary>
    internal CellKey(ushort major, ushort minor, short tag)
    {
        this.major = major;
        this.minor = minor;
        this.tag = tag;
        // Packed is computed once here so comparisons never repeat the shift.
        packed = Pack(major, minor);
    }

    /// <summary>Gets the packed value of this instance.</summary>
    public uint GetPacked()
    {
        return packed;
    }

    public ushort GetMajor()
    {
        return major;
    }

    public ushort GetMinor()
    {
        return minor;
    }

    public short GetTag()
    {
        return tag;
    }

    public static uint Pack(ushort major, ushort minor)
    {
        // Major fills the high 16 bits and minor the low 16, so packed order is major first, then
        // minor. Example: major 1, minor 2 gives 0x00010002 (65538). The sum cannot carry into the
        // major bits because minor is at most 0xFFFF.
        return ((uint)major << 16) + minor;
    }

    /// <summary>Read <see cref="CellKey" /> from a stream.</summary>
    public static CellKey Read(BigEndianReader reader)
    {
        // Arguments are evaluated left to right, so the stream order is major, minor, then tag.
        return new CellKey(
            reader.anfz(),
            reader.anfz(),
            reader.anft()
        );
    }

    /// <summary>Compares the current instance with another object of the same type.</summary>
    /// <param name="other">Object to compare with this instance.</param>
    /// <returns>A value indicating whether this instance is less than, equal to, or greater than a specified object.</returns>
    public int CompareTo(CellKey other)
    {
        // Only major and minor take part in ordering; two keys that differ only in tag compare as
        // equal.
        return GetPacked().CompareTo(other.GetPacked());
    }
}

internal abstract class IntBlock : SizedBase
{
    protected internal int Stride;

    public int[] Values;

    /// <summary>Creates an instance of the <see cref="IntBlock" />.</summary>
    protected internal IntBlock(int size, int stride)
        : base(null, size)
    {
        // Values is sized from size, so reads through GetValue are bounded by the size given at
        // construction.
        Values = new int[size];
        Stride = stride;
    }

    /// <summary>Creates an instance of the <see cref="IntBlock" />.</summary>
    protected internal IntBlock(DescriptorBox box, int size, int stride)
        : base(box, size)
    {
        Stride = stride;

        Values = new int[size];
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(StringResources.GetString(1104311751))
            .Append(StringResources.GetString(1104311393) + Stride.ToString());
        sb.Append(StringResources.GetString(1104311701) + ajuo.ToString());

        return sb.Append(']').ToString();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that lists all values of this instance.
    /// </summary>
    public virtual string Dump()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(StringResources.GetString(1104311805) + SizedBase.ajum)
            .Append(StringResources.GetString(1104311741) + Stride.ToString() + SizedBase.ajum);

        int i = 0;
        // Each pass writes one full row of ten values, prefixed by the index of its first value.
        // Example: 23 values give rows starting at 0 and 10.
        for (; i < ajuo / 10; i++)
        {
            sb.Append(StringResources.GetString(1104311721) + (10 * i).ToString() + StringResources.GetString(1104311762));

            for (int j = 0; j < 10; j++)
            {
                // Reads Values up to index ajuo - 1, so ajuo must not exceed Values.Length.
                sb.Append(Values[10 * i + j].ToString() + StringResources.GetString(1104334584));
            }

            sb.Append(SizedBase.ajum);
        }

        // The last row holds the remaining ajuo % 10 values and starts at 10 * i, the index after
        // the full rows. It is written even when the remainder is zero, which leaves a header with
        // no values.
        sb.Append(StringResources.GetString(1104311721) + (10 * i).ToString() + StringResources.GetString(1104311762));
        for (int j = 0; j < ajuo % 10; j++)
        {
            sb.Append(Values[10 * i + j].ToString() + StringResources.GetString(1104334584));
        }

        return sb.Append(SizedBase.ajum).Append(SizedBase.ajum).ToString();
    }

    public static IntBlock Create(DescriptorBox box, int size, int stride)
    {
        // A box whose scu is 1 gets the flat layout; every other value, including zero, gets the
        // chunked layout. Box must not be null here, although the two-argument constructor passes
        // null to the base.
        if (box.scu == 1)
        {
            return new FlatTable(box, size, stride);
        }
        else
        {
            return new ChunkedTable(box, size, stride);
        }
    }

    /// <summary>
    /// Gets the value on the specified index from <see cref="Values" />.
    /// </summary>
    /// <param name="index">The index.</param>
    public int GetValue(int index)
    {
        return Values[index];
    }
}

internal sealed partial class ImageSurfaceFactory : ImageBase, IEffect
{
    private readonly GlyphRun2 glyphRun;
    private readonly ImageOptions options;

    /// <summary>Initializes a new instance of the <see cref="ImageSurfaceFactory" /> class.</summary>
    public ImageSurfaceFactory(Anchor anchor, jn owner, in GlyphRun2 glyphRun, EquatableBase key, EffectBase effect, ImageOptions options, IArgumentSet arguments = null) : base(anchor, owner, string.Empty, key, effect, arguments)
    {
        this.glyphRun = glyphRun;
        this.options = options;
    }

    IRenderScope<TPixel> IEffect.__n3ae5eed103321ffbcc6103e8<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement)
    {
        // A new surface is created on every call and shares this factory's glyph run and options.
        return new ImageSurfaceFactory.ImageSurfaceImpl<TPixel>(context, this, buffer, placement);
    }
}
#endregion
