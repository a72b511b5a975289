/*
 * Holds one raw raster frame (width, height, stride, packed pixel format, color profile and bytes)
 * with record-style equality, cloning and a text dump. Write serializes the three integers, the
 * two enums and then the bytes, and Length reports the byte count plus a fixed 20. ApplyTo renders
 * lazily: on first use Encode maps the pixel format, writes the bytes as a one-frame PNG into a
 * memory stream, and the resulting render request is cached in pixelData and placed in the state's
 * Tag. Format helpers read bit depth, base format and flag bits straight from the PixelFormat
 * value.
 */
using System.Collections.Generic;
using System.IO;

#nullable disable

internal sealed partial class RawImageFrame : RecordBase, System.IEquatable<RawImageFrame>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int height;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int stride;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PixelFormat pixelFormat;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ImageDataType colorProfile;

    /// <summary>
    /// Starts as an empty array rather than null, so Length and Write work before any data is
    /// assigned.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] rawData = [];

    /// <summary>
    /// Assigns every field through its setter; the array is stored as given, not copied, so later
    /// changes to it show through the frame.
    /// </summary>
    internal RawImageFrame(int width, int height, int stride, PixelFormat pixelFormat, ImageDataType colorProfile, byte[] rawData)
    {
        this.SetWidth(width);
        this.SetHeight(height);
        this.SetStride(stride);
        this.SetPixelFormat(pixelFormat);
        this.SetColorProfile(colorProfile);
        this.SetRawData(rawData);
    }

    /// <summary>
    /// Copy constructor used by Clone: a shallow copy, so the copy shares the raw byte array and
    /// the cached render request with the original.
    /// </summary>
    protected RawImageFrame(RawImageFrame original)
    {
        this.pixelData = original.pixelData;
        this.width = original.width;
        this.height = original.height;
        this.stride = original.stride;
        this.pixelFormat = original.pixelFormat;
        this.colorProfile = original.colorProfile;
        this.rawData = original.rawData;
    }

    /// <summary>
    /// The returned type takes part in Equals and GetHashCode, so two frames are equal only when
    /// this contract matches as well.
    /// </summary>
    protected System.Type EqualityContract()
    {
        return typeof(RawImageFrame);
    }

    public int GetWidth()
    {
        return this.width;
    }

    public void SetWidth(int value)
    {
        this.width = value;
    }

    public int GetHeight()
    {
        return this.height;
    }

    public void SetHeight(int value)
    {
        this.height = value;
    }

    public int GetStride()
    {
        return this.stride;
    }

    public void SetStride(int value)
    {
        this.stride = value;
    }

    public PixelFormat GetPixelFormat()
    {
        return this.pixelFormat;
    }

    public void SetPixelFormat(PixelFormat value)
    {
        this.pixelFormat = value;
    }

    public ImageDataType GetColorProfile()
    {
        return this.colorProfile;
    }

    public void SetColorProfile(ImageDataType value)
    {
        this.colorProfile = value;
    }

    public byte[] GetRawData()
    {
        return this.rawData;
    }

    public void SetRawData(byte[] value)
    {
        this.rawData = value;
    }

    /// <summary>
    /// Raw byte count plus 20 fixed bytes for the fields written ahead of the data: 100 data bytes
    /// give 120.
    /// </summary>
    public uint Length
    {
        get
        {
            return (uint)(GetRawData().Length + 20);
        }
    }

    /// <summary>
    /// Sums the sizes of the three int fields and the two enum fields that Write puts before the
    /// pixel bytes.
    /// </summary>
    private static int GetHeaderSize()
    {
        return System.Runtime.CompilerServices.Unsafe.SizeOf<int>() + System.Runtime.CompilerServices.Unsafe.SizeOf<int>() + System.Runtime.CompilerServices.Unsafe.SizeOf<int>() + System.Runtime.CompilerServices.Unsafe.SizeOf<PixelFormat>() + System.Runtime.CompilerServices.Unsafe.SizeOf<ImageDataType>();
    }
    
    public static RawImageFrame Create(int width, int height, int stride, PixelFormat pixelFormat, ImageDataType colorProfile, byte[] rawData)
    {
        return new RawImageFrame(width, height, stride, pixelFormat, colorProfile, rawData);
    }

    public void ApplyTo(RenderState4 state)
    {
        // With zero width, height or bit depth the method returns without touching state.Tag;
        // otherwise the render request is built only on the first call and reused afterwards, so
        // later field changes do not rebuild it.
        if (this.GetWidth() == 0 || this.GetHeight() == 0 || this.GetBitDepth() == 0)
        {
            return;
        }

        if (this.pixelData == null)
        {
            // Encode returns a stream already rewound to position 0, and that single stream
            // instance is passed to the request three times below.
            System.IO.Stream stream = this.Encode();

            RawImageFrame frame = this;

            RenderRequest request = new RenderRequest();
            request.qhp(stream);
            request.qhq(ImageFormat2.Png);
            request.qhr(stream);
            request.qht(stream);
            // The request size is the pixel width and height converted to doubles.
            request.ynd(new DoubleSize(this.GetWidth(), this.GetHeight()));

            frame.pixelData = request;
        }

        state.Tag = this.pixelData;
    }

    /// <summary>
    /// Writes width, height, stride, pixel format, color profile and then the raw bytes; a reader
    /// must consume them in this order.
    /// </summary>
    public void Write(Stream stream)
    {
        StreamExtensions5.WriteInt32(stream, this.GetWidth());
        StreamExtensions5.WriteInt32(stream, this.GetHeight());
        StreamExtensions5.WriteInt32(stream, this.GetStride());
        StreamExtensions5.mpl(stream, this.GetPixelFormat());
        StreamExtensions5.mpl(stream, this.GetColorProfile());
        stream.Write(this.GetRawData(), 0, this.GetRawData().Length);
    }

    private System.IO.Stream Encode()
    {
        // Formats without a direct counterpart, namely Undefined, the 15- and 16-bit RGB packings,
        // RGB32 and any unlisted value, fall back to PixelFormat3.Default.
        PixelFormat c = this.GetPixelFormat();
        PixelFormat3 targetFormat;
        switch (c)
        {
            case PixelFormat.Undefined: targetFormat = PixelFormat3.Default; break;
            case PixelFormat.Indexed1bpp: targetFormat = PixelFormat3.Indexed1; break;
            case PixelFormat.Indexed4bpp: targetFormat = PixelFormat3.Indexed4; break;
            case PixelFormat.Indexed8bpp: targetFormat = PixelFormat3.Indexed8; break;
            case PixelFormat.GrayScale16bpp: targetFormat = PixelFormat3.Gray16; break;
            case PixelFormat.RGB55516bpp: targetFormat = PixelFormat3.Default; break;
            case PixelFormat.RGB56516bpp: targetFormat = PixelFormat3.Default; break;
            case PixelFormat.ARGB155516bpp: targetFormat = PixelFormat3.Default; break;
            case PixelFormat.RGB24bpp: targetFormat = PixelFormat3.Rgb24; break;
            case PixelFormat.RGB32bpp: targetFormat = PixelFormat3.Default; break;
            case PixelFormat.ARGB32bpp: targetFormat = PixelFormat3.Bgra32; break;
            case PixelFormat.PARGB32bpp: targetFormat = PixelFormat3.Pbgra32; break;
            case PixelFormat.RGB48bpp: targetFormat = PixelFormat3.Rgb48; break;
            case PixelFormat.ARGB64bpp: targetFormat = PixelFormat3.Rgba64; break;
            case PixelFormat.PARGB64bpp: targetFormat = PixelFormat3.Prgba64; break;
            default: targetFormat = PixelFormat3.Default; break;
        }

        MemoryStream memoryStream;
        // Width, height and the mapped format describe the wrapped raw bytes; the remaining
        // arguments are null, false or NaN.
        RasterImageFrame image = RasterImageFrame.Create(this.GetWidth(), this.GetHeight(), targetFormat, BufferFactory<byte>.Wrap(this.GetRawData(), 0, this.GetRawData().Length, null, false), null, null, double.NaN, double.NaN, null);
        memoryStream = new MemoryStream();
        EncoderChain encoder = EncoderChain.badw;
        // A single-frame job: the list is created with capacity 1 and holds only this frame.
        EncodeJob job = new EncodeJob()
        {
            bquf = new List<BitmapFrame2>(1)
            {
                new BitmapFrameHolder(image, null)
            }
        };
        job.aqcp(ImageFormat3.Png);
        job.aqcn(memoryStream);
        encoder.WriteSaveRequest(job);

        // Writing the PNG advanced the position, so rewinding lets a reader of the returned stream
        // start at the first byte instead of past the data.
        memoryStream.Position = 0;
        return memoryStream;
    }

    /// <summary>
    /// Bit depth sits in bits 8 to 15 of the format value: a value of 0x2004 shifts to 0x20 and
    /// gives 32.
    /// </summary>
    public ushort GetBitDepth()
    {
        return (ushort)((int)GetPixelFormat() >>> 8 & 0xFF);
    }

    public byte GetBaseFormat()
    {
        // The cast keeps only the low byte of the format value: 0x2004 gives 4.
        return (byte)GetPixelFormat();
    }

    public bool HasFlag22()
    {
        // Each HasFlag method is true only when every bit of its flag is set in the pixel format;
        // this one tests Indexed.
        return (GetPixelFormat() & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    public bool HasFlag21()
    {
        return (GetPixelFormat() & PixelFormat.Float) == PixelFormat.Float;
    }

    public bool HasFlag20()
    {
        return (GetPixelFormat() & PixelFormat.Alpha) == PixelFormat.Alpha;
    }

    public bool HasFlag19()
    {
        return (GetPixelFormat() & PixelFormat.PremultipliedAlpha) == PixelFormat.PremultipliedAlpha;
    }

    public bool HasFlag18()
    {
        return (GetPixelFormat() & PixelFormat.Gray) == PixelFormat.Gray;
    }

    public bool HasFlag17()
    {
        return (GetPixelFormat() & PixelFormat.Big) == PixelFormat.Big;
    }

    #region ToString
    public override string ToString()
    {
        // The opening text comes from resource strings; since AppendFields always returns true, a
        // space is always added before the closing brace.
        var st = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898431437));
        st.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(st))
        {
            st.Append(' ');
        }

        st.Append('}');

        return st.ToString();
    }

    protected bool AppendFields(System.Text.StringBuilder st)
    {
        // Throws InsufficientExecutionStackException when the stack is nearly exhausted, rather
        // than overflowing during deeply nested formatting.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        st.Append(ResourceStrings.ResolveString(1898431480));
        st.Append(GetWidth().ToString());
        st.Append(ResourceStrings.ResolveString(1898436425));
        st.Append(GetHeight().ToString());
        st.Append(ResourceStrings.ResolveString(1898431471));
        st.Append(GetStride().ToString());
        st.Append(ResourceStrings.ResolveString(1898430489));
        st.Append(GetPixelFormat().ToString());
        st.Append(ResourceStrings.ResolveString(1898430464));
        st.Append(GetColorProfile().ToString());
        st.Append(ResourceStrings.ResolveString(1898430512));
        // Appended as an object, so the array's type name is written, not its bytes.
        st.Append((object)GetRawData());
        st.Append(ResourceStrings.ResolveString(1898432605));
        st.Append(Length.ToString());
        st.Append(ResourceStrings.ResolveString(1898430558));
        st.Append(GetBitDepth().ToString());
        st.Append(ResourceStrings.ResolveString(1898430534));
        st.Append(GetBaseFormat().ToString());
        st.Append(ResourceStrings.ResolveString(1898430583));
        st.Append(HasFlag22().ToString());
        st.Append(ResourceStrings.ResolveString(1898430622));
        st.Append(HasFlag21().ToString());
        st.Append(ResourceStrings.ResolveString(1898430648));
        st.Append(HasFlag20().ToString());
        st.Append(ResourceStrings.ResolveString(1898430627));
        st.Append(HasFlag19().ToString());
        st.Append(ResourceStrings.ResolveString(1898430671));
        st.Append(HasFlag18().ToString());
        st.Append(ResourceStrings.ResolveString(1898430705));
        st.Append(HasFlag17().ToString());

        return true;
    }
    #endregion

    public static bool operator !=(RawImageFrame lhs, RawImageFrame rhs)
    {
        return !(lhs == rhs);
    }

    /// <summary>
    /// Reference equality first covers two nulls or the same instance; a null left side with a
    /// non-null right side gives false, and otherwise Equals decides.
    /// </summary>
    public static bool operator ==(RawImageFrame lhs, RawImageFrame rhs)
    {
        return ((object)lhs == rhs) || ((object)lhs != null && lhs.Equals(rhs));
    }

    public override int GetHashCode()
    {
        // Folds in each field's hash in the same order Equals compares them, multiplying the
        // running value by -1521134295 before each addition; the array contributes its reference
        // hash, not its contents.
        return ((((((System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(EqualityContract()) * -1521134295 + System.Collections.Generic.EqualityComparer<RenderRequest>.Default.GetHashCode(this.pixelData)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this.width)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this.height)) * -1521134295 + System.Collections.Generic.EqualityComparer<int>.Default.GetHashCode(this.stride)) * -1521134295 + System.Collections.Generic.EqualityComparer<PixelFormat>.Default.GetHashCode(this.pixelFormat)) * -1521134295 + System.Collections.Generic.EqualityComparer<ImageDataType>.Default.GetHashCode(this.colorProfile)) * -1521134295 + System.Collections.Generic.EqualityComparer<byte[]>.Default.GetHashCode(this.rawData);
    }

    public override bool Equals(object? O)
    {
        // A non-RawImageFrame argument becomes null through the as cast and so compares unequal.
        return Equals(O as RawImageFrame);
    }

    public bool Equals(RawImageFrame? O)
    {
        // The cached render request counts toward equality, so a frame that has run ApplyTo
        // differs from an otherwise identical one that has not; raw data is compared by array
        // reference, so equal bytes in separate arrays are unequal.
        return ((object)this == O) || ((object)O != null && this.EqualityContract() == O.EqualityContract() && System.Collections.Generic.EqualityComparer<RenderRequest>.Default.Equals(this.pixelData, O.pixelData) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(this.width, O.width) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(this.height, O.height) && System.Collections.Generic.EqualityComparer<int>.Default.Equals(this.stride, O.stride) && System.Collections.Generic.EqualityComparer<PixelFormat>.Default.Equals(this.pixelFormat, O.pixelFormat) && System.Collections.Generic.EqualityComparer<ImageDataType>.Default.Equals(this.colorProfile, O.colorProfile) && System.Collections.Generic.EqualityComparer<byte[]>.Default.Equals(this.rawData, O.rawData));
    }

    public RawImageFrame Clone()
    {
        // The clone shares the raw byte array and the cached request, so it compares equal to the
        // original until a field of either is changed.
        return new RawImageFrame(this);
    }

}
