/*
 * Holds several unrelated internal types. BitReader hands out bits least-significant first from a
 * 64-bit window that it refills byte by byte from a pooled buffer. AnnotationCollection3 builds a
 * page's annotations: each Add method creates an annotation, inserts it, sets flags and a
 * string-table title, and then edits its appearance. ApplyRedactions gathers the areas of
 * redaction annotations, passes them to several page-level routines, and then removes those
 * annotations along with their popups. The remaining types are two content-stream operators, a
 * function-based shading with its per-point sampler, a pass-through transform, an integer node and
 * two color-matrix effects.
 */
#pragma warning disable
/// <summary>
/// Keeps a 64-bit window in which bit 0 is the next unread bit. Reads take their bits from the low
/// end, and refills push whole bytes in at the top, so the input is consumed byte by byte in
/// little-endian bit order.
/// </summary>
internal sealed class BitReader : BufferHolderBase
{
    /// <summary>
    /// Window of up to 64 loaded bits, shifted by bitOffset before use; bytes enter at bits 56 to
    /// 63.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ulong bitBuffer;

    /// <summary>
    /// Total byte count of the source, used as the stop point for refills.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long length;

    /// <summary>
    /// Index of the next byte not yet copied into bitBuffer.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long position;

    /// <summary>
    /// Number of bits already consumed from the bottom of bitBuffer. FillBitBuffer keeps it below 8
    /// while bytes remain, and past the end of the input it keeps growing.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int bitOffset;

    /// <summary>
    /// Once set, ReadBits returns 0 and IsAtEnd reports true.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool failed;

    /// <summary>
    /// Fills the window from the first 8 bytes without checking the length, so the owner's memory
    /// needs at least 8 bytes or the span indexing throws.
    /// </summary>
    public BitReader(System.Buffers.IMemoryOwner<byte> owner)
    {
        SetBuffer(owner);
        length = owner.Memory.Length;
        bitBuffer = 0;
        bitOffset = 0;
        SetFailed(false);

        // Byte i lands at bits 8*i to 8*i+7. For example, bytes 0x01, 0x02 give a window of
        // 0x0201, and the first bit read is bit 0 of byte 0.
        ulong buffer = 0;
        System.Span<byte> bytes = GetBuffer().Memory.Span;
        
        for (int i = 0; i < 8; i++)
        {
            buffer |= (ulong)bytes[i] << 8 * i;
        }

        bitBuffer = buffer;
        // Eight bytes are now in the window, so refills continue from byte 8.
        position = 8;
    }

    /// <summary>
    /// Loads the buffer through azpc and then reads it back through GetBuffer. Unlike the owner
    /// constructor, it copies only as many bytes as exist, up to 8.
    /// </summary>
    public BitReader(System.IO.Stream stream, uint size, MemoryPool pool)
    {
        long count = size;
        // The int cast of size is what azpc receives, while length keeps the full uint value.
        azpc(stream, (int)size, pool);
        length = count;
        bitBuffer = 0;
        bitOffset = 0;
        SetFailed(false);
        
        // Caps the initial load at 8 bytes. With size 5, only bytes 0 to 4 are copied into bits 0
        // to 39, and position becomes 5.
        if (count > 8) {
            count = 8;
        }

        int i;
        ulong buffer = 0;
        System.Span<byte> bytes = GetBuffer().Memory.Span;

        for (i = 0; i < count; i++) {
            buffer |= (ulong)bytes[i] << 8 * i;
        }

        bitBuffer = buffer;
        position = count;
    }

    /// <summary>
    /// Entry n has the low n bits set, from n = 0 up to 24, which is why ReadBits accepts counts of
    /// 24 or less.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] BitMasks = new uint[] { 0, 1, 3, 7, 15, 31, 63, 127, 255, 511, 1023, 2047, 4095, 8191, 16383, 32767, 65535, 131071, 262143, 524287, 1048575, 2097151, 4194303, 8388607, 16777215 };

    public bool HasFailed()
    {
        return failed;
    }

    public void SetFailed(bool value)
    {
        failed = value;
    }

    /// <summary>
    /// Returns the next count bits, with the first bit in bit 0 of the result. If the reader has
    /// failed or count is above 24, it returns 0 and consumes nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public uint ReadBits(int count)
    {
        if (!HasFailed() && count <= 24) {
            // The peek happens before any refill, so the window must already hold count unread
            // bits. After a ReadBits call, bitOffset is below 8 while input remains, which leaves
            // at least 56 bits. After SkipBits the offset may be larger.
            ulong value = PeekBits() & BitMasks[count];
            bitOffset += count;
            // Example: with the low window byte 0b10110101 and bitOffset 0, ReadBits(3) returns
            // 0b101, which is 5, and bitOffset becomes 3. No bytes move until the offset reaches
            // 8.
            FillBitBuffer();
            return (uint)value;
        }

        return 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool ReadBit()
    {
        return ReadBits(1) != 0;
    }

    /// <summary>
    /// Only advances the offset and does not refill. A following ReadBits then peeks from a window
    /// with fewer fresh bits until a refill happens, either through ReadBits itself or through
    /// RefillIfLow.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SkipBits(int count)
    {
        bitOffset += count;
    }

    /// <summary>
    /// Gives the unread bits aligned at bit 0. The shift is masked to 0 to 63, so offsets of 64 and
    /// above wrap around rather than yielding zero.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ulong PeekBits()
    {
        return bitBuffer >> (bitOffset & 63);
    }

    /// <summary>
    /// Refills only when at least 32 bits are used up. For example, after SkipBits(40) the window
    /// still holds exactly 24 unread bits, so one ReadBits(24) is fine, but a refill is needed
    /// before reading more.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void RefillIfLow()
    {
        if (bitOffset >= 32) {
            Refill();
        }
    }

    /// <summary>
    /// True once failed, or when every byte has been loaded and the offset has gone past 64. An
    /// offset of exactly 64 does not count as the end.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool IsAtEnd()
    {
        return HasFailed() || (position == length && bitOffset > 64);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void Refill()
    {
        FillBitBuffer();
    }

    /// <summary>
    /// Drops one consumed byte from the bottom and shifts in the next input byte at the top,
    /// repeating while a whole byte is consumed. Example: bitOffset 19 makes two passes, leaving
    /// bitOffset 3 and advancing position by 2.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private void FillBitBuffer()
    {
        System.Span<byte> bytes = GetBuffer().Memory.Span;

        // When the input is exhausted the loop stops, and bitOffset keeps rising with each read.
        // The right shift in PeekBits then supplies zero bits above the loaded data.
        while (bitOffset >= 8 && position < length) {
            bitBuffer >>= 8;
            bitBuffer |= (ulong)bytes[(int)position] << 56;
            position++;
            bitOffset -= 8;
        }
    }
}

/// <summary>
/// Immutable wrapper around one int. The override returns a fresh node carrying the same value.
/// </summary>
internal sealed class IntegerNode : hns
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int value;

    public IntegerNode(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return value;
    }

    /// <summary>
    /// Builds a new node rather than returning this, so the caller receives a distinct instance
    /// with an equal value.
    /// </summary>
    public override INode __n8a5f3afcdc3201be165e0e14()
    {
        return new IntegerNode(GetValue());
    }
}

/// <summary>
/// Member that does nothing to its input: the factor is 1 and the value mapping returns its
/// argument unchanged.
/// </summary>
internal readonly struct IdentityTransform : Brush2
{
    [System.Runtime.CompilerServices.SpecialName]
    public float __n3ff42030e8714e954fb4fcc6() => 1.0f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float __nc37b0d32efbc4b2c75bd2b44(float value) => value;

    /// <summary>
    /// Hands this struct to the frame by readonly reference, so the frame calls back into these
    /// members without making a copy.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void __ne593a5a23af2e0eff7d6fb1a<TPixel>(ImageFrame<TPixel> frame) where TPixel : unmanaged, IPixel<TPixel> => frame.ApplyTransform(in this);
}

/// <summary>
/// Creates, tracks and attaches the annotations of one page. Every creator inserts the annotation
/// before it configures the annotation, and every appearance change sits between an mrm() call and
/// an mrn() call.
/// </summary>
internal sealed class AnnotationCollection3 : ItemCollectionBase<hie>
{
    /// <summary>
    /// Stored into each inserted item's cfuc and cleared again on removal. This is how an item
    /// records which collection it belongs to.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly ImageContext page;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly TypedEntry EntryDescriptor = new TypedEntry(PdfObjectType.Dictionary, 440, ReferenceFlags.Required, ReferenceFlags.RequiredIndirect);

    internal AnnotationCollection3(ImageContext page, IGeometryHolder holder) : base(holder, EntryDescriptor)
    {
        this.page = page;
    }

    /// <summary>
    /// Sizes its box from the icon through hx rather than from a width and height, and adds NoZoom
    /// and NoRotate to Print. The file-attachment and sound creators follow the same pattern.
    /// </summary>
    public dpo AddComment(double x, double y)
    {
        // x and y are the position passed to BoundingBox3.CreateAt; only AddHighlight,
        // AddUnderline and AddStrikeOut build their box from edges.
        dpo annotation = dpo.aofj(BoundingBox3.CreateAt(x, y, hx.luh(hx.luf(AnnotationIcon3.Comment))));
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print | FlagSet.NoZoom | FlagSet.NoRotate);
        annotation.cfwa = StringTable.bvwc(-1060961635);
        bic appearance = annotation.aofk();
        // Appearance settings are applied only after Add and the flag setup, and the same order
        // repeats in every creator below.
        appearance.mrm();
        appearance.yuq(AnnotationIcon3.Comment);
        appearance.yus(ColorSpecification2.mkd(1.0, 0.819611, 0.0));
        appearance.mrn();
        return annotation;
    }

    public exg AddFreeText(double x, double y, double width, double height)
    {
        exg annotation = exg.awrs(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.awry(dgr.None);
        SourceAdapter appearance = annotation.awrt();
        appearance.mrm();
        appearance.SetDouble(0.0);
        appearance.SetJsValue(ColorConstants.bono);
        appearance.mrn();
        return annotation;
    }

    public bpc AddTextComment(double x, double y, double width, double height)
    {
        bpc annotation = bpc.aavb(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.bnfs(null);
        annotation.aavn(dfr.TextComment);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961553);
        eae appearance = annotation.aavc();
        appearance.mrm();
        appearance.aqsl(0);
        appearance.mrn();
        return annotation;
    }

    public bpc AddTextBox(double x, double y, double width, double height)
    {
        bpc annotation = bpc.aavb(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.bnfs(null);
        annotation.aavn(dfr.TextBox);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961546);
        eae appearance = annotation.aavc();
        appearance.mrm();
        appearance.aqsv(ColorSpecification2.mkd(1, 1, 1));
        appearance.mrn();
        return annotation;
    }

    public ShapeSource AddSquare(double x, double y, double width, double height)
    {
        ShapeSource annotation = ShapeSource.bplj(BoundingBox3.CreateAt(x, y, new Size3(width, height)), AnnotationFlags.Square);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060685211);
        ShapeAnnotation appearance = annotation.bplk();
        appearance.mrm();
        appearance.SetStrokeColor(ColorConstants.bonj);
        appearance.mrn();
        return annotation;
    }

    /// <summary>
    /// Takes edges rather than a size. For example, left 10, bottom 20, right 110, top 70 becomes a
    /// square at (10, 20) that is 100 wide and 50 high. Reversed edges give a negative size.
    /// </summary>
    public ShapeSource AddSquareWithText(string text, double left, double bottom, double right, double top)
    {
        ShapeSource annotation = AddSquare(left, bottom, right - left, top - bottom);
        // The text is set after AddSquare has already inserted the annotation, so the annotation
        // is in the collection before cfvy changes.
        annotation.cfvy = text;
        return annotation;
    }

    public ShapeSource AddCircle(double x, double y, double width, double height)
    {
        ShapeSource annotation = ShapeSource.bplj(BoundingBox3.CreateAt(x, y, new Size3(width, height)), AnnotationFlags.Circle);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1061021230);
        ShapeAnnotation appearance = annotation.bplk();
        appearance.mrm();
        appearance.SetStrokeColor(ColorConstants.bonj);
        appearance.mrn();
        return annotation;
    }

    public ShapeSource AddCircleWithText(string text, double left, double bottom, double right, double top)
    {
        ShapeSource annotation = AddCircle(left, bottom, right - left, top - bottom);
        annotation.cfvy = text;
        return annotation;
    }

    /// <summary>
    /// Converts the size to edges. For example, x 10, y 20, width 100, height 12 gives right 110
    /// and top 32, and that one rectangle serves as both the box and the marked area.
    /// </summary>
    public fkk AddHighlight(double x, double y, double width, double height)
    {
        double right = x + width;
        double top = y + height;
        return AddHighlight(x, y, right, top, new Bounds4(x, y, right, top));
    }

    public fkk AddHighlight(Bounds4 area)
    {
        return AddHighlight(area.mma(), area.mmb(), area.mmc(), area.mmd(), area);
    }

    /// <summary>
    /// Highlight, underline and strike-out share this shape and differ in flag, title and color.
    /// Only the highlight also calls camf.
    /// </summary>
    private fkk AddHighlight(double left, double bottom, double right, double top, Bounds4 area)
    {
        fkk annotation = fkk.badm(BoundingBox3.Create(left, bottom, right, top), AnnotationFlags.Highlight);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060905336);
        jjv appearance = annotation.bado();
        appearance.mrm();
        // The area is added to badt() on the annotation itself, between the two appearance calls.
        annotation.badt().Add(area);
        appearance.camd(ColorSpecification2.mkd(1.0, 0.384308, 0.0));
        appearance.camf(0.399994);
        appearance.mrn();
        return annotation;
    }

    public fkk AddUnderline(double x, double y, double width, double height)
    {
        double right = x + width;
        double top = y + height;
        return AddUnderline(x, y, right, top, new Bounds4(x, y, right, top));
    }

    public fkk AddUnderline(Bounds4 area)
    {
        return AddUnderline(area.mma(), area.mmb(), area.mmc(), area.mmd(), area);
    }

    private fkk AddUnderline(double left, double bottom, double right, double top, Bounds4 area)
    {
        fkk annotation = fkk.badm(BoundingBox3.Create(left, bottom, right, top), AnnotationFlags.Underline);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060905605);
        jjv appearance = annotation.bado();
        appearance.mrm();
        annotation.badt().Add(area);
        appearance.camd(ColorSpecification2.mkd(0.0745087, 0.450974, 0.909805));
        appearance.mrn();
        return annotation;
    }

    public fkk AddStrikeOut(double x, double y, double width, double height)
    {
        double right = x + width;
        double top = y + height;
        return AddStrikeOut(x, y, right, top, new Bounds4(x, y, right, top));
    }

    public fkk AddStrikeOut(Bounds4 area)
    {
        return AddStrikeOut(area.mma(), area.mmb(), area.mmc(), area.mmd(), area);
    }

    private fkk AddStrikeOut(double left, double bottom, double right, double top, Bounds4 area)
    {
        fkk annotation = fkk.badm(BoundingBox3.Create(left, bottom, right, top), AnnotationFlags.StrikeOut);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961595);
        jjv appearance = annotation.bado();
        appearance.mrm();
        annotation.badt().Add(area);
        appearance.camd(ColorSpecification2.mkd(0.972549, 0.392151, 0.392151));
        appearance.mrn();
        return annotation;
    }

    public eeu AddInk(double x, double y, double width, double height)
    {
        eeu annotation = eeu.aryw(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961579);
        aej appearance = annotation.aryx();
        appearance.mrm();
        appearance.rim(ColorSpecification2.mkd(0.752945, 0.215683, 0.768631));
        appearance.mrn();
        return annotation;
    }

    /// <summary>
    /// buas receives x1 and y1 by reference and can move them before they are used as the box
    /// origin. This is why the size must be computed before CreateAt.
    /// </summary>
    public iju AddLine(double x1, double y1, double x2, double y2, DocumentStatus style)
    {
        Size3 size = iju.buas(ref x1, ref y1, x2, y2, style);
        iju annotation = iju.buan(BoundingBox3.CreateAt(x1, y1, size));
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        // The title comes from the line style through buat, rather than from a fixed string-table
        // entry.
        annotation.cfwa = iju.buat(style);
        iux appearance = annotation.buao();
        appearance.mrm();
        appearance.bwng(style);
        appearance.bwni(ColorSpecification2.mkd(0.898026, 0.133331, 0.215683));
        appearance.mrn();
        return annotation;
    }

    public ShapeSource2 AddPolygon(double x, double y, double width, double height)
    {
        ShapeSource2 annotation = ShapeSource2.bquq(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961759);
        ShapeStrokeElement appearance = annotation.bqur();
        appearance.mrm();
        appearance.SetStrokeBrush(ColorConstants.bonj);
        appearance.mrn();
        return annotation;
    }

    /// <summary>
    /// Uses the specification from FileSpecification.Create as it is. AddFileAttachment2
    /// additionally calls ResetLocation, and the string overload of AddFileAttachment3 builds the
    /// specification with FromPath.
    /// </summary>
    internal FileAttachmentAnnotation AddFileAttachment(double x, double y, string path)
    {
        return AddFileAttachment3(x, y, FileSpecification.Create(path));
    }

    public FileAttachmentAnnotation AddFileAttachment2(double x, double y, string path)
    {
        FileSpecification fileSpec = FileSpecification.Create(path);
        fileSpec.ResetLocation();
        return AddFileAttachment3(x, y, fileSpec);
    }

    public FileAttachmentAnnotation AddFileAttachment3(double x, double y, string path)
    {
        return AddFileAttachment3(x, y, FileSpecification.FromPath(path, null, false, 0, out PdfString _));
    }

    /// <summary>
    /// The file specification is assigned before Add, and the file name shown is taken from that
    /// specification.
    /// </summary>
    private FileAttachmentAnnotation AddFileAttachment3(double x, double y, FileSpecification fileSpec)
    {
        FileAttachmentAnnotation annotation = FileAttachmentAnnotation.Create(BoundingBox3.CreateAt(x, y, hx.luh(hx.luf(AnnotationIcon2.Paperclip))));
        annotation.FileSpec = fileSpec;
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print | FlagSet.NoZoom | FlagSet.NoRotate);
        annotation.SetFileName(fileSpec.GetFileName());
        annotation.cfwa = StringTable.bvwc(-1060961738);
        dfs appearance = annotation.GetFileSpec();
        appearance.mrm();
        appearance.alzo(AnnotationIcon2.Paperclip);
        appearance.alzq(ColorSpecification2.mkd(0.25, 0.333328, 1.0));
        appearance.mrn();
        return annotation;
    }

    /// <summary>
    /// A null or empty path throws ArgumentNullException before any file is opened.
    /// </summary>
    internal aag AddSound(double x, double y, string path, double rate)
    {
        if (string.IsNullOrEmpty(path)) {
            throw new System.ArgumentNullException(StringTable.bvwc(-1060961764), StringTable.bvwc(-1060905054));
        }

        using System.IO.Stream data = FileOpener.bzql(path, false, false, out _);
        // The using declaration disposes the file stream only after the overload returns. By then
        // the overload has already copied all of the data into the new PdfStream.
        return AddSound(x, y, data, rate);
    }

    /// <summary>
    /// Copies the sound data, from the current position of data to its end, into a new
    /// Flate-filtered PdfStream and records rate in its dictionary.
    /// </summary>
    internal aag AddSound(double x, double y, System.IO.Stream data, double rate)
    {
        if (data == null) {
            throw new System.ArgumentNullException(StringTable.bvwc(-1060961769), StringTable.bvwc(-1060905054));
        }

        PdfStream stream = PdfStream.CreateAndRegister();
        stream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);
        int length;

        // The write stream is opened in decoded mode, so the raw bytes go in and the filter
        // encodes them. Leaving the using block closes the write stream before its decoded length
        // is read.
        using (System.IO.Stream output = stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default)) {
            data.CopyTo(output);
        }

        // A missing decoded length counts as 0, which keeps the size caption below from being set.
        System.Nullable<int> decodedLength = stream.rrt();
        length = decodedLength.GetValueOrDefault();
        // The decoded length is cleared on the stream after its value has been captured into
        // length.
        stream.SetDecodedLength(null);

        stream.GetDictionary().bikz(aag.qjc, NumericValue.Create(rate));
        return AddSound(x, y, stream, length);
    }

    /// <summary>
    /// The length comes from the stream overload above and is used here only for the size caption.
    /// </summary>
    private aag AddSound(double x, double y, PdfStream stream, int length)
    {
        aag annotation = aag.qje(BoundingBox3.CreateAt(x, y, hx.luh(hx.luf(AnnotationIcon.Sound))));
        annotation.qjj(stream);
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print | FlagSet.NoZoom | FlagSet.NoRotate);

        // The caption is set only for 1024 bytes or more, using whole kilobytes from integer
        // division. For example, 5000 bytes gives 4.
        if (length >= 1024) {
            annotation.qjh(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, StringTable.bvwc(-1060961686), length / 1024));
        }

        annotation.cfwa = StringTable.bvwc(-1060961716);
        ffd appearance = annotation.qjf();
        appearance.mrm();
        appearance.ayvx(AnnotationIcon.Sound);
        appearance.ayvz(ColorSpecification2.mkd(0.25, 0.333328, 1.0));
        appearance.mrn();
        return annotation;
    }

    public PdfWidgetAnnotation AddRedaction(double x, double y, double width, double height)
    {
        PdfWidgetAnnotation annotation = PdfWidgetAnnotation.Create(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
        Add(annotation);
        annotation.bnfs(null);
        annotation.bngd(FlagSet.Print);
        annotation.cfwa = StringTable.bvwc(-1060961701);
        hve appearance = annotation.GetAppearance();
        appearance.mrm();
        appearance.bqhx(ColorSpecification2.mkd(0, 0, 0));
        appearance.bqid(ColorConstants.bonm);
        appearance.bqif(0.0);
        appearance.bqih(new FontDescriptor2(StringTable.bvwc(-1060889830)));
        appearance.bqil(ColorConstants.bonm);
        appearance.mrn();
        return annotation;
    }

    /// <summary>
    /// Runs in two passes: it first collects every redaction area and applies them all to the page,
    /// and only then removes the redaction annotations. As a result, the page routines see the
    /// complete set of areas in one call each.
    /// </summary>
    public void ApplyRedactions()
    {
        System.Collections.Generic.List<Bounds4> areas = new System.Collections.Generic.List<Bounds4>();
        int index;
        int count = Count;

        // Null entries are skipped by the null-conditional check.
        for (int i = 0; i < count; i++) {
            hie annotation = this[i];

            if (annotation?.__ne4deb69d6c81fcf14ac379dc() == AnnotationFlags.Redact) {
                PdfWidgetAnnotation redaction = (PdfWidgetAnnotation)annotation;
                var widgets = redaction.GetWidgets();

                // Each redaction contributes its widget areas if it has any. Otherwise it
                // contributes the single area returned by CreateAppearanceEntry(false).
                if (widgets.Count > 0) {
                    areas.AddRange(widgets);
                } else {
                    areas.Add(redaction.CreateAppearanceEntry(false));
                }
            }
        }

        // With no redaction annotations the list stays empty, and neither the page nor the
        // collection is touched.
        if (areas.Count > 0) {
            evq.awkh(page, areas);                
            ghv.bfye(page, areas);
            ImageMaskWriter.ApplyMasks(page, areas);
            ady.rgm(page, areas);

            // The group is fetched once and passed to each redaction's ApplyBoundingBox before
            // that redaction is removed.
            ChildGroup group = page.byyw();
            System.Collections.Generic.List<hie> popups = null;
            count = Count;

            // RemoveAt shifts later items down, so index and count are both decremented. For
            // example, with [A, R1, R2, B], removing R1 at index 1 leaves R2 at index 1, which the
            // next pass then checks.
            for (index = 0; index < count; index++) {
                hie item = this[index];

                if (item?.__ne4deb69d6c81fcf14ac379dc() == AnnotationFlags.Redact) {
                    PdfWidgetAnnotation redaction = (PdfWidgetAnnotation)item;
                    redaction.ApplyBoundingBox(group);
                    hie popup = redaction.bqvt();

                    // The popup is unlinked from its redaction and only collected here. Removing
                    // popups inside this loop would shift indices the loop still relies on.
                    if (popup != null) {
                        redaction.bqvu(null);
                        (popups ??= new System.Collections.Generic.List<hie>()).Add(popup);
                    }

                    RemoveAt(index);
                    index--;
                    count--;
                }
            }

            // Popups are removed by reference only after the redactions are gone.
            if (popups != null) {
                for (int i = 0; i < popups.Count; i++) {
                    hie popup = popups[i];
                    Remove(popup);
                }
            }
        }
    }

    /// <summary>
    /// Only dictionary values become items, and any other value maps to null.
    /// </summary>
    private protected override hie ToItem(PdfValue value)
    {
        return (value is PdfDictionary dictionary) ? hie.bnff(dictionary) : null;
    }

    private protected override PdfValue ToKey(hie item)
    {
        return item.__n134d211ec1f5141df25a11ca();
    }

    /// <summary>
    /// A null item has no position, and the method returns -1 without calling the base lookup.
    /// </summary>
    private protected override int IndexOfItem(hie item)
    {
        return (item == null) ? -1 : base.IndexOfItem(item);
    }

    /// <summary>
    /// Rejects a null item, and also an item whose cfuc is already set. An annotation attached
    /// elsewhere must therefore be removed there before it can be inserted here.
    /// </summary>
    private protected override void __nccd2fb62270e82227db5d352(int index, hie item, bool replace)
    {
        Guard2.NotNull(item, StringTable.bvwc(-1060848248));

        if (item.cfuc != null) {
            throw new System.ArgumentException(MessageFormatter2.nzb(StringTable.bvwc(-1060961368), StringTable.bvwc(-1060961356)));
        }
    }

    /// <summary>
    /// Attaches the item to this collection's page once it is inserted.
    /// </summary>
    private protected override void __n372b808100599907f0e0eaf9(hie item)
    {
        item.cfuc = page;
    }

    /// <summary>
    /// Clears the page link on removal, so the item can be inserted again later.
    /// </summary>
    private protected override void __neae7bf3f7e13a094c9182a69(hie item)
    {
        if (item != null) {
            item.cfuc = null;
        }
    }
}

/// <summary>
/// Content operator that passes an integer operand to the sink. Its identifying properties return
/// fixed values, and validation is delegated to OperatorFactory.alpo.
/// </summary>
internal sealed class GeneralStateOperator : ColorFunctionBase
{
    public GeneralStateOperator()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 __ncc7194c645b41bc2d8b97da4() => ColorSpace5.j;

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState __n3c0f66b940c74e82b259d28b() => GraphicsState.GeneralGraphicsState;

    [System.Runtime.CompilerServices.SpecialName]
    public int __n6bcef0eff565d4a5ecd1c1fc() => 135;

    public void __n5280d3b05feb6cca5b6aeea8(ContentOperandList operands, OperandSink sink)
    {
        // Expects operands[0] to be a PdfInteger; the cast throws for any other operand type.
        sink.__nb67e790557ad1bf3f2aea29f(((PdfInteger)operands[0])!.bqgd());
    }

    public ErrorInfo __nfffc278baddccaa555611c39(ContentOperandList operands)
    {
        return OperatorFactory.alpo(this, operands);
    }
}

/// <summary>
/// Content operator that takes no operand value. Its execution only notifies the sink, and
/// validation goes through OperatorFactory.alpn.
/// </summary>
internal sealed class CompatibilityStateOperator : ColorFunctionBase
{
    public CompatibilityStateOperator()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 __ncc7194c645b41bc2d8b97da4() => ColorSpace5.EX;

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState __n3c0f66b940c74e82b259d28b() => GraphicsState.Compatibility;

    [System.Runtime.CompilerServices.SpecialName]
    public int __n6bcef0eff565d4a5ecd1c1fc() => 90;

    public void __n5280d3b05feb6cca5b6aeea8(ContentOperandList operands, OperandSink sink)
    {
        sink.__n77efd154cd3adbaa78f9ebf6();
    }

    public ErrorInfo __nfffc278baddccaa555611c39(ContentOperandList operands)
    {
        return OperatorFactory.alpn(this, operands);
    }
}

/// <summary>
/// Shading backed by a dictionary with optional Domain and Matrix arrays and a required Functions
/// entry. BuildAppearance combines these into a FunctionSampler for per-point evaluation.
/// </summary>
internal sealed class FunctionBasedShading : PdfAnnotation
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName DomainEntry = new VersionedName(StringTable.bvwc(-1061097817), PdfObjectType.Array, 193, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName MatrixEntry = new VersionedName(StringTable.bvwc(-1060954250), PdfObjectType.Array, 193, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName FunctionsEntry = new VersionedName(StringTable.bvwc(-1061097804), PdfObjectType.Array | PdfObjectType.Dictionary | PdfObjectType.Stream, 193, PdfVersion.PDF_1_0, ReferenceFlags.Required);

    /// <summary>
    /// Registers a dictionary factory so that existing dictionaries are wrapped through the private
    /// constructor.
    /// </summary>
    static FunctionBasedShading() => ObjectSource.tnn(PdfObjectFactory.ForDictionary<FunctionBasedShading>(dictionary => new FunctionBasedShading(dictionary)));

    private FunctionBasedShading(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// A null function throws ArgumentNullException. Otherwise the domain is copied from the first
    /// two entries of the function's bigt().
    /// </summary>
    public FunctionBasedShading(Colorant function, ColorSpace colorSpace = null) : base(ShadingType.FunctionBased, colorSpace)
    {
        if (function == null) {
            throw new System.ArgumentNullException(StringTable.bvwc(-1061100637));
        }

        SetFunctions(new Colorant[] { function } );
        PointList functionDomain = function.bigt();
        PointList domain = new PointList(2);
        domain.Add(functionDomain[0]);
        domain.Add(functionDomain[1]);
        Domain = domain;
    }

    /// <summary>
    /// SetFunctions runs first and throws for a null or empty list. This keeps the Max and Min
    /// calls below from ever seeing an empty sequence.
    /// </summary>
    public FunctionBasedShading(System.Collections.Generic.IList<Colorant> functions, ColorSpace colorSpace = null) : base(ShadingType.FunctionBased, colorSpace)
    {
        SetFunctions(functions);
        PointList domain = new PointList(2);
        // Each axis takes the largest lower bound and the smallest upper bound, which is the
        // overlap of all the domains. For example, [0, 1] and [0.5, 2] give [0.5, 1].
        domain.Add(new BlendMode3(System.Linq.Enumerable.Max(functions, function => function.bigt()[0].klk()), System.Linq.Enumerable.Min(functions, function => function.bigt()[0].kll())));
        domain.Add(new BlendMode3(System.Linq.Enumerable.Max(functions, function => function.bigt()[1].klk()), System.Linq.Enumerable.Min(functions, function => function.bigt()[1].kll())));
        Domain = domain;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ShadingType __nca10e6fda3b942f788037f5c() => ShadingType.FunctionBased;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PointList Domain
    {
        set
        {
            // Null removes the entry, and any count other than 2 throws ArgumentException. A
            // domain whose two entries both equal klh is stored as no entry, so the default is
            // never written out.
            axjy.bikz(DomainEntry, value == null ? (DataNode2)null : value.Count == 2 ?

                (value[0] == BlendMode3.klh && value[1] == BlendMode3.klh ? null : value.storage.GetEditableVersion(false)) :

                throw new System.ArgumentException(RangeFormatter.bqkx(2),
                    StringTable.bvwc(-1061100618)));
        }
    }

    /// <summary>
    /// Falls back to klh when no domain is stored, which matches what the setter omits.
    /// </summary>
    public BlendMode3 GetDomainLow()
    {
        return Domain?[0] ?? BlendMode3.klh;
    }

    /// <summary>
    /// Rebuilds the full two-entry list with the current high value, because the setter only
    /// replaces the whole list. GetDomainHigh and SetDomainHigh mirror this.
    /// </summary>
    public void SetDomainLow(BlendMode3 value)
    {
        PointList domain = new PointList(2);
        domain.Add(value);
        domain.Add(GetDomainHigh());
        Domain = domain;
    }

    public BlendMode3 GetDomainHigh()
    {
        return Domain?[1] ?? BlendMode3.klh;
    }

    public void SetDomainHigh(BlendMode3 value)
    {
        PointList domain = new PointList(2);
        domain.Add(GetDomainLow());
        domain.Add(value);
        Domain = domain;
    }

    /// <summary>
    /// Reads the Matrix entry and converts it through bvlx, despite the method name.
    /// </summary>
    public AffineTransform2 GetBoundingBox()
    {
        return AffineTransform2.bvlx((PdfArray)axjy.biky(MatrixEntry));
    }

    /// <summary>
    /// An empty transform removes the Matrix entry instead of writing it.
    /// </summary>
    public void SetBoundingBox(AffineTransform2 value)
    {
        axjy.bikz(MatrixEntry, value.IsEmpty() ? null : value.ToMatrixValues());
    }

    /// <summary>
    /// Sets the matrix so that the domain rectangle maps onto the rectangle at origin with the
    /// given size, then returns this for chaining.
    /// </summary>
    public FunctionBasedShading UpdateBounds(Point4 origin, Size3 size)
    {
        BlendMode3 domainX, domainY;
        PointList domain = Domain;

        if (domain != null) {
            domainX = domain[0];
            domainY = domain[1];
        } else {
            domainX = BlendMode3.klh;
            domainY = BlendMode3.klh;
        }

        // Width and height are upper minus lower bound. For example, a domain of [0, 1] by [0, 1]
        // with origin (100, 200) and size (50, 20) maps the unit square onto 100 to 150 by 200 to
        // 220.
        SetBoundingBox(AffineTransform2.CreateRectMapping(new BoundsRect(domainX.klk(), domainY.klk(), domainX.kll() - domainX.klk(), domainY.kll() - domainY.klk()),
            new BoundsRect(origin.bslh(), origin.bsli(), size.bzcg(), size.bzch())));

        return this;
    }

    public System.Collections.Generic.IList<Colorant> GetFunctions()
    {
        return axko(FunctionsEntry);
    }

    /// <summary>
    /// A null or empty list throws ArgumentNullException before anything is stored.
    /// </summary>
    public void SetFunctions(System.Collections.Generic.IList<Colorant> functions)
    {
        SetFunctions(FunctionsEntry, functions is { Count: > 0 } ? functions :
            throw new System.ArgumentNullException(StringTable.bvwc(-1061100663)),
            2);
    }

    /// <summary>
    /// Reads the domain, matrix and functions at the time of the call, so later setter calls affect
    /// only appearances built afterwards.
    /// </summary>
    private protected override Brush5 BuildAppearance() => new FunctionSampler(GetDomainLow(), GetDomainHigh(),
        GetBoundingBox(), Functions2.uel(GetFunctions()));

    /// <summary>
    /// Maps each point through the transform, checks the result against both domain intervals, and
    /// only then evaluates the combined function.
    /// </summary>
    private sealed class FunctionSampler : Brush5
    {
        private readonly BlendMode3 domainX;
        private readonly BlendMode3 domainY;
        private readonly AffineTransform2 transform;
        private readonly VectorOperation function;

        public FunctionSampler(BlendMode3 domainX, BlendMode3 domainY, AffineTransform2 transform, VectorOperation function)
        {
            this.domainX = domainX;
            this.domainY = domainY;

            // A transform that cannot be inverted throws here, so sampling never starts with one.
            if (!transform.IsInvertible()) {
                throw new System.InvalidOperationException();
            }

            this.transform = transform;
            this.function = function;
        }

        /// <summary>
        /// Returns true only when the mapped point lies within both domains and the function call
        /// returns false. Outside the domain the function is skipped and output is left as it was.
        /// </summary>
        public override bool __n8a8a0ccff5414629448f3f22(double x, double y, System.Span<double> output)
        {
            System.Span<double>
                input = stackalloc double[2];

            // The references alias the stack span, so TransformPointTo writes its result directly
            // into the function input.
            ref var inputX = ref input[0];
            ref var inputY = ref input[1];

            transform.TransformPointTo(x, y, ref inputX, ref inputY);

            return domainX.kln(inputX)
                && domainY.kln(inputY)
                && !function.__n12ceb52edef2ecdee23ddbc2(input, output, out _);
        }
    }
}

/// <summary>
/// Color-matrix effect built on the matrix from ColorMatrices.GetDeuteranomaly; the class adds
/// nothing to MatrixEffect beyond that choice.
/// </summary>
internal sealed class DefaultEncodingProvider : MatrixEffect
{
    public DefaultEncodingProvider() : base(ColorMatrices.GetDeuteranomaly())
    {
    }
}

/// <summary>
/// Color-matrix effect built on the matrix from ColorMatrices.GetTritanomaly, otherwise identical
/// to the class above.
/// </summary>
internal sealed class AlternateEncodingProvider : MatrixEffect
{
    public AlternateEncodingProvider() : base(ColorMatrices.GetTritanomaly())
    {
    }
}
