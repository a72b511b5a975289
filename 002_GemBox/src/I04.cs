/// <summary>
/// Holds several small independent types. There is a record created from a PngReaderJp2 source, two
/// text content operators that validate and write their single operand, and two WMF records that
/// read, write and describe their fields. Settings hand a pixel processor its bounds and threshold.
/// Two stream wrappers build on ExceptionFactory: one closes its WebResponse on disposal, and the
/// other keeps every byte in a MemoryStream so a non-seekable stream can be read back and
/// repositioned, copying new bytes out on Flush. EllipseShape builds a closed four-curve ellipse
/// path once and answers bounds, points, scaling and transforms from it.
/// </summary>
internal sealed class OperandNode : BinaryRecordBase {
    // Constructors
    protected internal OperandNode(PngReaderJp2 source) : base(source) {}
    // Methods
    public static OperandNode Create(PngReaderJp2 source) {
        return new OperandNode(source);
    }
}
internal sealed class WordSpacingOperator : IDocumentSource2 {
    // Methods
    public WordSpacingOperator() {}
    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.SetWordSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.TextState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() {
        return 251;
    }

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) {
        // The cast relies on the first operand being a number, which is the single type GetObject
        // checks for.
        writer.SetWordSpacing(((GemBox.Pdf.Objects.PdfNumber)operands[0]).Value);
    }

    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Number);
    }
}
internal sealed class ShowTextOperator : IDocumentSource2 {
    // Methods
    public ShowTextOperator() {}
    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.ShowText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.TextShowing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() {
        return 258;
    }

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) {
        writer.ShowText((GemBox.Pdf.Objects.PdfString)operands[0]);
    }

    public NamedReference GetObject(PdfOperandList operands) {
        // A String type is listed for the single operand that ShowText casts.
        return OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.String);
    }
}
internal sealed class WebResponseStream : ExceptionFactory {
    // Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Net.WebResponse response;
    // Constructors
    public WebResponseStream(System.Net.WebResponse response) : base(response.GetResponseStream(), false) {
        // The response is kept so Dispose can close it; its stream was already handed to the base
        // with false.
        this.response = response;
    }
    // Methods
    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
        // The response is closed only on an explicit dispose and after the base has been disposed.
        // It is nulled either way, so a second Dispose does not close it again.
        if (disposing && response != null) {
            response.Close();
        }
        response = null;
    }
}
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SETPOLYFILLMODE, Size = 4u)]
internal sealed class SetPolyFillModeRecord : WmfRecord2 {
    // Fields
    private hfz polyFillMode;
    // Constructors
    public SetPolyFillModeRecord() {}
    // Methods
    public hfz GetPolyFillMode() {
        return polyFillMode;
    }

    public void SetPolyFillMode(hfz value) {
        polyFillMode = value;
    }

    public override void Read(System.IO.BinaryReader reader) {
        // Reads the mode as a 16-bit unsigned value; cky.aeig then receives the record's byte
        // length less 8.
        SetPolyFillMode((hfz)reader.ReadUInt16());
        cky.aeig(reader, (int)GetByteLength() - 8);
    }

    public override void Write(System.IO.BinaryWriter writer) {
        base.Write(writer);
        // Write mirrors Read: the base writes its part first, then the mode follows as a 16-bit
        // value.
        writer.Write((ushort)GetPolyFillMode());
    }

    protected override void AppendDescription(System.Text.StringBuilder builder) {
        base.AppendDescription(builder);
        // Prints the mode both as a number and by its enum name.
        builder.AppendFormat(ResourceStrings.ResolveString(1898317177), (ushort)GetPolyFillMode(), GetPolyFillMode().ToString()).AppendLine();
    }
}
internal sealed partial class PixelFilterSettings : ContentOperator {
    // Fields
    private float threshold;
    // Constructors
    public PixelFilterSettings() : this(Brush2.xxi, Brush2.xsa, 0.85f) {}
    /// <summary>
    /// Every shorter constructor fills in Brush2.xxi and Brush2.xsa as bounds and 0.85 as the
    /// threshold, then hands off to the three-argument constructor.
    /// </summary>
    public PixelFilterSettings(float threshold) : this(Brush2.xxi, Brush2.xsa, threshold) {}
    public PixelFilterSettings(Brush2 lower, Brush2 upper) : this(lower, upper, 0.85f) {}
    public PixelFilterSettings(Brush2 lower, Brush2 upper, float threshold) {
        SetLowerBound(lower);
        SetUpperBound(upper);
        SetThresholdValue(threshold);
    }
    // Methods
    public Brush2 GetLowerBound() {
        return bddo;
    }

    public void SetLowerBound(Brush2 value) {
        bddo = value;
    }

    public Brush2 GetUpperBound() {
        return bddp;
    }

    public void SetUpperBound(Brush2 value) {
        bddp = value;
    }

    public float GetThresholdValue() {
        return threshold;
    }

    public void SetThresholdValue(float value) {
        threshold = value;
    }

    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel> {
        // Returns a new foj processor given this settings object, the cache, the frame and the
        // options.
        return new foj<TPixel>(cache, this, frame, options);
    }
}
internal sealed class SeekableBufferStream : ExceptionFactory {
    // Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long flushedLength;
    /// <summary>
    /// Every byte read or written passes through this MemoryStream, and reads are served from it
    /// alone. flushedLength counts the leading buffer bytes that Flush has already copied to a
    /// non-seekable stream.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.MemoryStream buffer = new System.IO.MemoryStream();
    // Constructors
    public SeekableBufferStream(System.IO.Stream stream) : base(stream, false) {
        // For a seekable stream the buffer is sized and positioned to match, so positions and
        // lengths line up between the two.
        if (stream.CanSeek) {
            buffer.SetLength(stream.Length);
            buffer.Position = stream.Position;
        }
    }
    // Properties
    public override bool CanRead {
        get {
            return !bjmc();
        }
    }

    public override bool CanSeek {
        get {
            return !bjmc();
        }
    }

    public override long Position {
        get {
            // A non-seekable stream cannot report a position, so the buffer's position is returned
            // instead.
            if (!aGuJKjyjl4hzmUl4d8().CanSeek) {
                return buffer.Position;
            }
            return aGuJKjyjl4hzmUl4d8().Position;
        }

        set {
            // Setting Position always moves the buffer, and also moves the stream when it can
            // seek.
            if (aGuJKjyjl4hzmUl4d8().CanSeek) {
                aGuJKjyjl4hzmUl4d8().Position = value;
            }
            buffer.Position = value;
        }
    }

    public override long Length {
        get {
            if (!aGuJKjyjl4hzmUl4d8().CanSeek) {
                return buffer.Length;
            }
            return aGuJKjyjl4hzmUl4d8().Length;
        }
    }

    // Methods
    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        // The buffer always seeks; when the stream can seek, its result is returned, keeping both
        // positions aligned.
        long position = buffer.Seek(offset, origin);
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            return aGuJKjyjl4hzmUl4d8().Seek(offset, origin);
        }
        return position;
    }

    public override void SetLength(long value) {
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            aGuJKjyjl4hzmUl4d8().SetLength(value);
        }
        buffer.SetLength(value);
    }

    public override int Read(byte[] array, int offset, int count) {
        // Reads come only from the buffer, and the stream's position is then moved to match when
        // it can seek.
        int read = buffer.Read(array, offset, count);
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            aGuJKjyjl4hzmUl4d8().Position = buffer.Position;
        }
        return read;
    }

    public override int ReadByte() {
        int value = buffer.ReadByte();
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            aGuJKjyjl4hzmUl4d8().Position = buffer.Position;
        }
        return value;
    }

    public override void Write(byte[] array, int offset, int count) {
        // A seekable stream receives the bytes at once. Otherwise they wait in the buffer for
        // Flush, and overwriting bytes already flushed throws. Example: after a Flush that set
        // flushedLength to 100, a write at position 90 throws, while a write at 100 is accepted.
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            aGuJKjyjl4hzmUl4d8().Write(array, offset, count);
        } else if (Position < flushedLength) {
            throw ExceptionFactory.bjmd();
        }
        buffer.Write(array, offset, count);
    }

    public override void WriteByte(byte value) {
        if (aGuJKjyjl4hzmUl4d8().CanSeek) {
            aGuJKjyjl4hzmUl4d8().WriteByte(value);
        } else if (Position < flushedLength) {
            throw ExceptionFactory.bjmd();
        }
        buffer.WriteByte(value);
    }

    public override void Flush() {
        buffer.Flush();
        // Only a non-seekable stream receives bytes here, and only those after flushedLength.
        // Example: with buffer length 150 and flushedLength 100, bytes 100 to 149 are copied,
        // flushedLength becomes 150, and the buffer's position is restored.
        if (!aGuJKjyjl4hzmUl4d8().CanSeek && buffer.Length - flushedLength > 0L) {
            long position = buffer.Position;
            buffer.Position = flushedLength;
            buffer.CopyTo(aGuJKjyjl4hzmUl4d8());
            flushedLength = buffer.Length;
            buffer.Position = position;
        }
        aGuJKjyjl4hzmUl4d8().Flush();
    }

    protected override void Dispose(bool disposing) {
        // Pending bytes are flushed before the buffer is dropped and before base.Dispose runs;
        // nulling buffer makes a repeated Dispose skip this step.
        if (disposing && buffer != null) {
            Flush();
            buffer.Dispose();
        }
        buffer = null;
        base.Dispose(disposing);
    }
}
internal sealed class EllipseShape : DrawOptions, IEnabledState, IScalableFontSource, IItemListProvider {
    // Fields
    private readonly IPageItem pageItem;
    private readonly csr path;
    private fac stroke;
    // Constructors
    public EllipseShape(FloatPoint2 center, PageSize2 size) : this(CreateEllipsePath((System.Numerics.Vector2)center, size)) {}
    /// <summary>
    /// A radius becomes a size of twice the radius in both directions.
    /// </summary>
    public EllipseShape(FloatPoint2 center, float radius) : this(center, new PageSize2(radius * 2f, radius * 2f)) {}
    public EllipseShape(float x, float y, float width, float height) : this(new FloatPoint2(x, y), new PageSize2(width, height)) {}
    public EllipseShape(float x, float y, float radius) : this(new FloatPoint2(x, y), new PageSize2(radius * 2f, radius * 2f)) {}
    private float opacity = 1f;
    private EllipseShape(csr path) {
        this.path = path;
        // The opacity field initializer runs before this body, so the IPageItem is created with
        // opacity 1.
        pageItem = new IPageItem((PathGeometry2)path, GetOpacity(), true);
    }
    // Properties
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() {
        return true;
    }

    public System.ReadOnlyMemory<FloatPoint2> Points {
        get {
            return pageItem.amkk();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BoundsF GetBounds() {
        return pageItem.amkh();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public fac GetStroke() {
        return stroke;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStroke(fac value) {
        stroke = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetOpacity() {
        return opacity;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOpacity(float value) {
        opacity = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public dlk __n85dafe1321eb5ff85ed35cf4() {
        return dlk.Closed;
    }

    // Methods
    public DrawOptions ApplyTransform(System.Numerics.Matrix3x2 matrix) {
        // An identity matrix returns this same instance; any other matrix builds a new shape from
        // the transformed path.
        if (!matrix.IsIdentity) {
            return new EllipseShape(path.agqa(matrix));
        }
        return this;
    }

    public void __nea8dcac322bcebc51ac1b747(PathGeometry4.PathBuilder2 builder) {
        builder.__nb6828f4e9d8819b461cbab4f((System.Numerics.Vector2)path.__n875639a4aaaa1e50cce889b6(), true, IsEnabled());
        path.__nea8dcac322bcebc51ac1b747(builder);
        builder.__n07f45a5e1762e1dae4aef948();
    }

    public DrawOptions Simplify() {
        return this;
    }

    public System.Collections.Generic.IEnumerable<IEnabledState> EnumerateSegments() {
        yield return this;
    }

    GlyphPosition2 IScalableFontSource.Scale(float factor) {
        return pageItem.amkl(factor);
    }

    System.Collections.Generic.IReadOnlyList<IPageItem> IItemListProvider.__n63f823f606beff360c8e8398() {
        // A new one-element array is returned on each call.
        return new IPageItem[]{pageItem};
    }
    private static csr CreateEllipsePath(System.Numerics.Vector2 center, PageSize2 size) {
        Guard2.RequireLessThanOrEqual(size.back(), 0f, ResourceStrings.ResolveString(1898439519));
        Guard2.RequireLessThanOrEqual(size.bacm(), 0f, ResourceStrings.ResolveString(1898439507));
        // Example: center (10, 10) and size (20, 10) give radius (10, 5), min (0, 5), max (20, 15)
        // and offset about (5.52, 2.76).
        System.Numerics.Vector2 radius = (System.Numerics.Vector2)size;
        radius /= 2f;
        System.Numerics.Vector2 min = center - radius;
        // 0.5522848 is the usual control-point factor for drawing a quarter ellipse as one cubic
        // Bézier curve.
        System.Numerics.Vector2 offset = radius * 0.5522848f;
        System.Numerics.Vector2 max = center + radius;
        System.Numerics.Vector2 near = center - offset;
        System.Numerics.Vector2 far = center + offset;
        // The 13 points are a start at (min X, center Y) plus four groups of two control points
        // and an end point. They reach the min Y, max X and max Y midpoints in turn and return to
        // the start, so the path closes.
        return new csr(new FloatPoint2[]{(FloatPoint2)new System.Numerics.Vector2(min.X, center.Y), (FloatPoint2)new System.Numerics.Vector2(min.X, near.Y), (FloatPoint2)new System.Numerics.Vector2(near.X, min.Y), (FloatPoint2)new System.Numerics.Vector2(center.X, min.Y), (FloatPoint2)new System.Numerics.Vector2(far.X, min.Y), (FloatPoint2)new System.Numerics.Vector2(max.X, near.Y), (FloatPoint2)new System.Numerics.Vector2(max.X, center.Y), (FloatPoint2)new System.Numerics.Vector2(max.X, far.Y), (FloatPoint2)new System.Numerics.Vector2(far.X, max.Y), (FloatPoint2)new System.Numerics.Vector2(center.X, max.Y), (FloatPoint2)new System.Numerics.Vector2(near.X, max.Y), (FloatPoint2)new System.Numerics.Vector2(min.X, far.Y), (FloatPoint2)new System.Numerics.Vector2(min.X, center.Y)});
    }
}
[External.Wmf.WmfRecord(Type = WmfRecordType.META_TEXTOUT, SizeIsVariable = true)]
internal sealed class TextOutRecord : WmfRecord2 {
    // Fields
    private short charCount;
    private string text;
    private short y;
    private short x;
    // Constructors
    public TextOutRecord() {}
    // Methods
    public short GetCharCount() {
        return charCount;
    }

    public void SetCharCount(short value) {
        charCount = value;
    }

    public string GetText() {
        return text;
    }

    public void SetText(string value) {
        text = value;
    }

    public short GetY() {
        return y;
    }

    public void SetY(short value) {
        y = value;
    }

    public short GetX() {
        return x;
    }

    public void SetX(short value) {
        x = value;
    }

    protected System.Text.Encoding GetEncoding() {
        return TextEncodings.afek();
    }

    public override void Read(System.IO.BinaryReader reader) {
        // A count of zero or less skips the text, leaving the text field as it was.
        SetCharCount(reader.ReadInt16());
        if (GetCharCount() > 0) {
            byte[] bytes = reader.ReadBytes((int)GetCharCount());
            SetText(GetEncoding().GetString(bytes));
            // Text is padded to an even byte count, so an odd count is followed by one skipped
            // byte; a count of 3 consumes 4 bytes before y and x.
            if (GetCharCount() % 2 == 1) {
                reader.ReadByte();
            }
        }
        SetY(reader.ReadInt16());
        SetX(reader.ReadInt16());
    }

    public override void Write(System.IO.BinaryWriter writer) {
        // A null text is written as empty.
        byte[] bytes = GetEncoding().GetBytes(GetText() ?? string.Empty);
        int padding = bytes.Length % 2 == 1 ? 1 : 0;
        // Example: 3 text bytes give 8 + 4 + 2 + 2 = 16.
        SetByteLength((uint)(8 + (bytes.Length + padding) + 2 + 2));
        base.Write(writer);
        // A positive stored count is written as is; otherwise the text byte length is used.
        writer.Write(GetCharCount() > 0 ? GetCharCount() : (short)bytes.Length);
        writer.Write(bytes);
        if (bytes.Length % 2 == 1) {
            writer.Write((byte)0);
        }
        // y is written before x, matching the order Read uses.
        writer.Write(GetY());
        writer.Write(GetX());
    }

    protected override void AppendDescription(System.Text.StringBuilder builder) {
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898316129) + GetCharCount().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898330651) + GetText());
        builder.AppendLine(ResourceStrings.ResolveString(1898316233) + GetY().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316280) + GetX().ToString());
    }
}
