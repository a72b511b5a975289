internal abstract partial class AnnotationBase : Annotation {
    static AnnotationBase() {
        labelKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222163), PdfObjectType2.String, 399, PdfVersion.PDF_1_1, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        ownerLink = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697578), PdfObjectType2.Dictionary, 399, PdfVersion.PDF_1_3, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        boundsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088639), PdfObjectType2.Rectangle, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        parentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697574), PdfObjectType2.Dictionary, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        contentsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697600), PdfObjectType2.String, 400, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        replyKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697483), PdfObjectType2.Name, 400, PdfVersion.PDF_1_6, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
        flagsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697476), PdfObjectType2.Name, 400, PdfVersion.PDF_1_6, PdfRequirement.Optional, default(System.Nullable<PdfRequirement>));
    }
    private protected AnnotationBase(PdfDictionary dictionary) : base(dictionary) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    private protected sealed override string ReadBaseText() {
        return base.ReadBaseText();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private protected sealed override void WriteBaseText(string value) {
        base.WriteBaseText(value);
        SetBoundsText(null);
    }
    public string Label {
        get {
            return PropertyStore.GetInheritableValue(labelKey)?.ToString();
        }
        set {
            PropertyStore.SetInheritableValue(labelKey, ByteSequence.FromNullable(value));
        }
    }
    internal void SetParentReference(Annotation annotation) {
        PropertyStore.SetInheritableValue(ownerLink, annotation != null ? annotation.GetIndirectReference() : null);
    }
    private Operand GetBounds() {
        return ArrayAccessor.GetArray(PropertyStore, boundsKey);
    }
    private void SetBounds(Operand bounds) {
        PropertyStore.SetInheritableValue(boundsKey, bounds);
    }
    internal string GetBoundsText() {
        return RectangleFormatter.Format(GetBounds());
    }
    internal void SetBoundsText(string text) {
        SetBounds(text != null ? RectangleFormatter.Parse(text, null, 256) : null);
    }
    public AnnotationBase Parent {
        get {
            PdfDictionary dictionary = PropertyStore.GetInheritableValue(parentKey) as PdfDictionary;
            if (dictionary == null) {
                return null;
            }
            return (AnnotationBase)Annotation.FromDictionary(dictionary);
        }
        set {
            PdfDictionary dictionary = PropertyStore;
            PdfKeyDescriptor key = parentKey;
            IndirectObject reference;
            if (value == null) {
                reference = null;
            } else {
                if (!ReferenceEquals(value.OwnerDocument, OwnerDocument) && value.OwnerDocument != null && OwnerDocument != null) {
                    throw new System.ArgumentException(ResourceStrings.GetString(-1864697501), ResourceStrings.GetString(-1864697347));
                }
                reference = value.PropertyStore.GetIndirectObject();
            }
            dictionary.SetInheritableValue(key, reference);
        }
    }
    public void SetReplyType(ReplyType type) {
        PropertyStore.SetInheritableValue(replyKey, type == ReplyType.Reply ? null : EnumConverter.ToName<ReplyType>(type));
    }
    public string Contents {
        get {
            return PropertyStore.GetInheritableValue(contentsKey)?.ToString();
        }
        set {
            PropertyStore.SetInheritableValue(contentsKey, ByteSequence.FromNullable(value));
        }
    }
    internal void SetFlags(PdfVersionNumber flags) {
        if (!IsFlagAllowed(flags)) {
            throw new System.ArgumentException(ErrorMessages2.InvalidEnumValue(flags, typeof(PdfVersionNumber).Name), ResourceStrings.GetString(-1864697374));
        }
        Utf8Sequence name = EnumConverter.ToName<PdfVersionNumber>(flags);
        if (name.Equals((Utf8Sequence)PropertyStore.GetInheritableValue(PdfDictionary.SubtypeKey) ?? (Utf8Sequence)PropertyStore.GetInheritableValue(PdfDictionary.NameKey))) {
            name = null;
        }
        PropertyStore.SetInheritableValue(flagsKey, name);
    }
    private protected virtual bool IsFlagAllowed(PdfVersionNumber flags) {
        return true;
    }
    internal override void CopyFrom(Annotation source) {
        base.CopyFrom(source);
        CopyFrom((AnnotationBase)source);
    }
    private void CopyFrom(AnnotationBase source) {
        Label = source.Label;
        Contents = source.Contents;
        PropertyStore.SetInheritableValue(flagsKey, source.PropertyStore.GetInheritableValue(flagsKey));
        SetBounds(RectangleFormatter.Clone(source.GetBounds()));
    }
}
/// <summary>
/// Expands 1-bit-per-pixel data into the buffer rectangle that starts at (left, top). Bits are read
/// from the most significant bit down. A 0 bit becomes white and a 1 bit becomes black. Each row
/// begins on a fresh byte, and the unused low bits of a row's last byte are skipped. For example, a
/// width of 10 uses two bytes per row: 8 pixels from the first byte and the top 2 bits of the
/// second. The data span must therefore hold height × ceil(width / 8) bytes, or the span indexer
/// throws.
/// </summary>
internal sealed class PixelUnpacker<TPixel> : VectorReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    public PixelUnpacker() {
    }
    public override void UnpackBits(System.ReadOnlySpan<byte> data, ImageBuffer<TPixel> buffer, int left, int top, int width, int height) {
        int x, bit, y, index;
        Color2 setColor, clearColor;
        byte value;
        int count, bitValue;
        TPixel pixel;
        // The pixel value is overwritten through SetFromSource before every store, so starting
        // from its default value is enough.
        pixel = default(TPixel);
        // The index runs on across rows without any extra padding, so rows are packed back to back
        // at byte granularity.
        index = 0;
        setColor = Color2.Black;
        clearColor = Color2.White;
        for (y = top; y < top + height; y++) {
            for (x = left; x < left + width; x += 8) {
                value = data[index++];
                // The last byte of a row may hold fewer than 8 pixels. For example, with left=0,
                // width=10 and x=8, count is min(2, 8) = 2.
                for (count = System.Math.Min(left + width - x, 8), bit = 0; bit < count; bit++) {
                    // Bit 0 of the group maps to mask bit 7. For a byte 0b10100000, the first four
                    // pixels are black, white, black, white.
                    bitValue = value >> 7 - bit & 1;
                    pixel.SetFromSource((ColorSample)(bitValue == 0 ? clearColor : setColor));
                    buffer[x + bit, y] = pixel;
                }
            }
        }
    }
}
internal partial struct Rgb565Color : IVector4Range {
    /// <summary>
    /// Both constructors clamp each channel to [0, 1] and pack it through Pack into 5-6-5 bits. Any
    /// alpha is never stored.
    /// </summary>
    public Rgb565Color(float red, float green, float blue) : this(new System.Numerics.Vector3(red, green, blue)) {
    }
    public Rgb565Color(System.Numerics.Vector3 vector) {
        SetPackedValue(Pack(ref vector));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public readonly ushort GetPackedValue() {
        return packedValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPackedValue(ushort value) {
        packedValue = value;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator ==(Rgb565Color left, Rgb565Color right) {
        return left.Equals(right);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool operator !=(Rgb565Color left, Rgb565Color right) {
        return !left.Equals(right);
    }
    /// <summary>
    /// A new provider is created on each call, but its format info comes from a single static Lazy
    /// shared by all providers.
    /// </summary>
    public readonly Encoder2<Rgb565Color> GetFormat() {
        return new Rgb565Color.ColorFormatProvider();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMinimum(System.Numerics.Vector4 vector) {
        SetMaximum(vector);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 GetMinimum() {
        return GetMaximum();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMaximum(System.Numerics.Vector4 vector) {
        System.Numerics.Vector3 rgb = new System.Numerics.Vector3(vector.X, vector.Y, vector.Z);
        SetPackedValue(Pack(ref rgb));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector4 GetMaximum() {
        return new System.Numerics.Vector4(UnpackRgb(), 1f);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceA source) {
        SetMaximum(source.GetMaximum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceE source) {
        SetMaximum(source.GetMaximum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceB source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceC source) {
        SetMaximum(source.GetMaximum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceD source) {
        SetMaximum(source.GetMaximum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceF source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceG source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceH source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceI source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceJ source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(ColorSample source) {
        SetMaximum(source.GetMaximum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSourceInPlace(ref ColorSample target) {
        target.SetMinimum(GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceK source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetFromSource(NormalizedVector4SourceL source) {
        SetMinimum(source.GetMinimum());
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly System.Numerics.Vector3 UnpackRgb() {
        return new System.Numerics.Vector3((GetPackedValue() >> 11 & 31) * 0.032258064f, (GetPackedValue() >> 5 & 63) * 0.015873017f, (GetPackedValue() & 31) * 0.032258064f);
    }
    /// <summary>
    /// Equality and the hash use only the packed 16 bits. Two colors built from different floats
    /// that round to the same fields are equal.
    /// </summary>
    public override readonly bool Equals(object obj) {
        if (obj is Rgb565Color) {
            Rgb565Color other = (Rgb565Color)obj;
            return Equals(other);
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public readonly bool Equals(Rgb565Color other) {
        return GetPackedValue().Equals(other.GetPackedValue());
    }
    public override readonly string ToString() {
        // The components are handed to the resource format string in Z, Y, X order, and are
        // formatted with the invariant culture.
        System.Numerics.Vector3 rgb = UnpackRgb();
        return System.FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(ResourceStrings.GetString(-1865159799), new object[]{rgb.Z, rgb.Y, rgb.X}));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override readonly int GetHashCode() {
        return GetPackedValue().GetHashCode();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static ushort Pack(ref System.Numerics.Vector3 vector) {
        vector = System.Numerics.Vector3.Clamp(vector, System.Numerics.Vector3.Zero, System.Numerics.Vector3.One);
        return (ushort)(((int)System.Math.Round(vector.X * 31f) & 31) << 11 | ((int)System.Math.Round(vector.Y * 63f) & 63) << 5 | (int)System.Math.Round(vector.Z * 31f) & 31);
    }
    internal sealed partial class ColorFormatProvider : Encoder2<Rgb565Color> {
        /// <summary>
        /// The format info is built once, on first use, and the Lazy is created thread-safe, so
        /// concurrent first calls still produce one instance.
        /// </summary>
        static ColorFormatProvider() {
            formatInfo = new System.Lazy<PixelDepthInfo>(new System.Func<PixelDepthInfo>(() => {
                return PixelDepthInfo.Create<Rgb565Color>(DescriptorOptions.None);
            } ), true);
        }
        public ColorFormatProvider() {
        }
        public override PixelDepthInfo GetFormatInfo() {
            return formatInfo.Value;
        }
    }
}
internal sealed partial class MimePart : PartContainer {
    /// <summary>
    /// A null or empty array leaves contentBytes null. A non-empty array is stored as given,
    /// without passing through the transfer-encoding conversion.
    /// </summary>
    internal MimePart(NameKey contentType, byte[] content) : this(contentType) {
        if (content != null && content.Length != 0) {
            contentBytes = content;
        }
    }
    internal MimePart(NameKey contentType) {
        // Rejects one content-type family, compared on the left part of the type, before the
        // content format is set.
        if (contentType.GetLeft() == ResourceStrings.GetString(-1865052196)) {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865052212));
        }
        SetContentFormat(contentType);
    }
    /// <summary>
    /// Used by Clone and CreateEncodedCopy: the headers are taken as supplied, and non-empty
    /// content is stored unconverted.
    /// </summary>
    internal MimePart(System.Collections.Generic.IList<AddressHeader> headers, byte[] content) : base(headers) {
        if (content != null && content.Length != 0) {
            contentBytes = content;
        }
    }
    public MimePart(NameKey contentType, byte[] content, ContentTransferEncoding encoding, System.Text.Encoding charset) : this(contentType) {
        // The transfer encoding is set first without recoding, so SetContentBytes converts the new
        // bytes under the requested encoding. The charset is then applied without recoding, so
        // those bytes are not reinterpreted.
        SetContentBytes(content, encoding);
        if (charset != null) {
            ApplyCharset(charset, false);
        }
    }
    /// <summary>
    /// The whole stream is copied into memory before delegating to the byte-array constructor.
    /// </summary>
    public MimePart(NameKey contentType, System.IO.Stream stream, ContentTransferEncoding encoding, System.Text.Encoding charset) : this(contentType, DocumentPartCopier.CopyToMemory(stream).ToArray(), encoding, charset) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReadOnly() {
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsSuppressed() {
        return IsDefault();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsDefault() {
        System.Nullable<NameKey> mediaType = GetContentTypePart()?.GetMediaType();
        NameKey expected = FileFormatRegistry.ExtensionFormat27;
        if (!(mediaType.HasValue ? mediaType.GetValueOrDefault() == expected : false) || !(GetContentTypePart()?.Name == ResourceStrings.GetString(-1865052654))) {
            if (GetContentDisposition()?.GetDispositionType() == ResourceStrings.GetString(-1865052179)) {
                return GetContentDisposition()?.FileName == ResourceStrings.GetString(-1865052654);
            }
            return false;
        }
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsComposite() {
        System.Nullable<NameKey> mediaType = GetContentTypePart()?.GetMediaType();
        NameKey expected = FileFormatRegistry.ExtensionFormat29;
        if (!(mediaType.HasValue ? mediaType.GetValueOrDefault() == expected : false) || !(GetContentTypePart()?.Name == ResourceStrings.GetString(-1865052654))) {
            if (GetContentDisposition()?.GetDispositionType() == ResourceStrings.GetString(-1865052179)) {
                return GetContentDisposition()?.FileName == ResourceStrings.GetString(-1865052670);
            }
            return false;
        }
        return true;
    }
    internal ContentDispositionHeader GetContentDisposition() {
        // The three header getters cache the first lookup. A null result is not cached, so each
        // call searches again until a header exists. OnPartsChanged clears a cached header when it
        // is removed.
        if (dispositionHeader == null) {
            dispositionHeader = (ContentDispositionHeader)Parts.Find(MailHeaderField.ContentDisposition);
        }
        return dispositionHeader;
    }
    internal BracketedName GetContentId() {
        if (contentIdHeader == null) {
            contentIdHeader = (BracketedName)Parts.Find(MailHeaderField.ContentId);
        }
        return contentIdHeader;
    }
    internal EnumSetting GetContentTransferEncoding() {
        if (transferEncodingHeader == null) {
            transferEncodingHeader = (EnumSetting)Parts.Find(MailHeaderField.ContentTransferEncoding);
        }
        return transferEncodingHeader;
    }
    public byte[] GetContentBytes2() {
        return contentBytes;
    }
    public ContentTransferEncoding GetEncoding() {
        // Without a Content-Transfer-Encoding header, the part counts as SevenBit.
        if (GetContentTransferEncoding() != null) {
            return GetContentTransferEncoding().GetValue();
        }
        return ContentTransferEncoding.SevenBit;
    }
    public void SetEncoding(ContentTransferEncoding encoding) {
        ApplyEncoding(encoding, true);
    }
    public System.Text.Encoding TextEncoding {
        get {
            // Falls back to ASCII when there is no content type or no charset. Assigning recodes
            // the existing text through ApplyCharset.
            if (GetContentTypePart() == null || GetContentTypePart().GetCharset() == null) {
                return System.Text.Encoding.ASCII;
            }
            return GetContentTypePart().GetCharset();
        }
        set {
            ApplyCharset(value, true);
        }
    }
    public string GetDispositionType() {
        if (GetContentDisposition() != null) {
            return GetContentDisposition().GetDispositionType();
        }
        return null;
    }
    public void SetDispositionType(string type) {
        SetDispositionHeader(type);
    }
    private protected override void OnPartsChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) {
        // Only removals matter. After an add the cache is either still valid or null, and a null
        // cache triggers a fresh lookup.
        if (e.Action == System.ComponentModel.CollectionChangeAction.Remove) {
            switch (((AddressHeader)e.Element).GetKind()) {
            case MailHeaderField.ContentTransferEncoding:
                transferEncodingHeader = null;
                break;
            case MailHeaderField.ContentDisposition:
                dispositionHeader = null;
                break;
            case MailHeaderField.ContentId:
                contentIdHeader = null;
                break;
            }
        }
    }
    internal void ApplyEncoding(ContentTransferEncoding encoding, bool recode) {
        // Nothing happens when the encoding is unchanged. With recode, the current bytes are read
        // out under the old encoding before the header changes, then stored again under the new
        // one. Reversing that order would read them with the wrong encoding. Without recode, only
        // the header changes and the stored bytes stay as they are.
        if (GetEncoding() != encoding) {
            byte[] decoded = recode ? GetDecodedBytes() : null;
            if (transferEncodingHeader == null) {
                transferEncodingHeader = (EnumSetting)Parts.Find(MailHeaderField.ContentTransferEncoding);
            }
            // Adds a header if none exists, and keeps the cache pointing at the new setting;
            // otherwise the existing header is updated in place.
            if (transferEncodingHeader == null) {
                transferEncodingHeader = new EnumSetting(encoding);
                Parts.Add(new AddressHeader(MailHeaderField.ContentTransferEncoding, transferEncodingHeader));
            } else {
                transferEncodingHeader.SetValue(encoding);
            }
            if (decoded != null) {
                SetContentBytes2(decoded);
            }
        }
    }
    internal void ApplyCharset(System.Text.Encoding charset, bool recode) {
        // A null charset means ASCII. With recode, the text is decoded with the old charset before
        // the change and re-encoded with the new one afterwards.
        if (charset == null) {
            charset = System.Text.Encoding.ASCII;
        }
        if (!TextEncoding.Equals(charset)) {
            string text = recode ? GetTextContent() : null;
            // SetCharset needs a content-type part, so a default format from ExtensionFormat01 is
            // created first when none exists.
            if (GetContentTypePart() == null) {
                SetContentFormat(FileFormatRegistry.ExtensionFormat01);
            }
            GetContentTypePart().SetCharset(charset);
            if (text != null) {
                SetTextContent(text);
            }
        }
    }
    internal void SetDispositionHeader(ImageDataSource source) {
        SetDispositionHeader(ContentDispositionExtensions.ToDispositionValue(source));
    }
    internal void SetDispositionHeader(string type) {
        // A null or empty type removes an existing header, and OnPartsChanged then clears the
        // cache. Otherwise the header is created, with the cache set directly, or its type is
        // updated.
        if (string.IsNullOrEmpty(type)) {
            if (GetContentDisposition() != null) {
                Parts.Remove(MailHeaderField.ContentDisposition);
                return;
            }
        } else {
            if (GetContentDisposition() == null) {
                dispositionHeader = new ContentDispositionHeader(type);
                Parts.Add(new AddressHeader(MailHeaderField.ContentDisposition, dispositionHeader));
                return;
            }
            GetContentDisposition().SetDispositionType(type);
        }
    }
    internal void SetContentIdValue(string id) {
        // Only null removes the header. An empty string still creates or updates a Content-ID
        // header.
        if (id == null) {
            if (GetContentId() != null) {
                Parts.Remove(MailHeaderField.ContentId);
                return;
            }
        } else {
            if (GetContentId() == null) {
                contentIdHeader = new BracketedName(id, false);
                Parts.Add(new AddressHeader(MailHeaderField.ContentId, contentIdHeader));
                return;
            }
            GetContentId().SetName(id);
        }
    }
    /// <summary>
    /// Runs the stored bytes through the encoder's Encode for the current transfer encoding. This
    /// reverses the Decode step applied by SetContentBytes2. It returns a new array, or null when
    /// there is no content.
    /// </summary>
    public byte[] GetDecodedBytes() {
        if (contentBytes == null) {
            return null;
        }
        ContentEncoder encoder = ContentEncoder.Create(GetEncoding());
        using (System.IO.MemoryStream output = new System.IO.MemoryStream()) {
            using (DisposableResource input = new ByteListEnumerator(contentBytes)) {
                encoder.Encode(input, output);
                return output.ToArray();
            }
        }
    }
    internal void SetContentBytes(byte[] content, ContentTransferEncoding encoding) {
        ApplyEncoding(encoding, false);
        SetContentBytes2(content);
    }
    internal void SetContentBytes2(byte[] content) {
        // Null or empty input clears the content. Otherwise the bytes pass through Decode for the
        // current transfer encoding before being stored, so the encoding must be set before
        // calling this.
        if (content == null || content.Length == 0) {
            contentBytes = null;
            return;
        }
        ContentEncoder encoder = ContentEncoder.Create(GetEncoding());
        using (DisposableResource input = new ByteListEnumerator(content)) {
            using (System.IO.MemoryStream output = new System.IO.MemoryStream()) {
                encoder.Decode(input, output);
                contentBytes = output.ToArray();
            }
        }
    }
    internal string GetTextContent() {
        if (contentBytes != null) {
            // Decodes with TextEncoding, which means ASCII unless a charset is set.
            return TextEncoding.GetString(GetDecodedBytes());
        }
        return null;
    }
    internal void SetTextContent(string text, System.Text.Encoding charset, ContentTransferEncoding encoding) {
        // The encoding and charset are applied without recoding, since the existing content is
        // replaced right afterwards.
        ApplyEncoding(encoding, false);
        ApplyCharset(charset, false);
        SetTextContent(text);
    }
    internal void SetTextContent(string text, System.Text.Encoding charset) {
        ApplyCharset(charset, false);
        SetTextContent(text);
    }
    internal void SetTextContent(string text) {
        // Empty text clears the content. Otherwise the text is encoded with the current
        // TextEncoding and stored through the transfer-encoding conversion.
        if (string.IsNullOrEmpty(text)) {
            contentBytes = null;
            return;
        }
        SetContentBytes2(TextEncoding.GetBytes(text));
    }
    public override PartContainer Clone() {
        // The clone gets copies of the headers, along with the current content and loaded state.
        MimePart clone = new MimePart(Parts.CloneHeaders(), contentBytes);
        clone.SetContentBytes(GetContentBytes());
        clone.SetLoaded(IsLoaded());
        return clone;
    }
    public override PartContainer FindPart(System.Func<PartContainer, bool> predicate) {
        // A leaf part has no children, so only the part itself is tested against the predicate.
        if (!predicate(this)) {
            return null;
        }
        return this;
    }
    internal override PartContainer CreateEncodedCopy() {
        // Only headers whose IsVersionPart is true are cloned into the copy, and the content array
        // is passed along. One content family, matched on the left part of the format, is recoded
        // to quoted-printable text in ASCII. Every other part is recoded to Base64.
        MimePart copy = new MimePart(System.Linq.Enumerable.ToList<AddressHeader>(System.Linq.Enumerable.Select<AddressHeader, AddressHeader>(System.Linq.Enumerable.Where<AddressHeader>(Parts, header => header.IsVersionPart()), header => header.Clone())), contentBytes);
        if (GetContentFormat().GetLeft() == ResourceStrings.GetString(-1865258864)) {
            copy.ApplyEncoding(ContentTransferEncoding.QuotedPrintable, true);
            copy.ApplyCharset(System.Text.Encoding.ASCII, true);
        } else {
            copy.ApplyEncoding(ContentTransferEncoding.Base64, true);
        }
        return copy;
    }
}
/// <summary>
/// Leaf nodes in a tree of ContentGroup collections. They find neighbouring leaves in document
/// order by stepping into groups and up through owners.
/// </summary>
internal abstract class BoundaryLink : Element6 {
    protected BoundaryLink() {
    }
    /// <summary>
    /// Defaults to false; subclasses may override it.
    /// </summary>
    public virtual bool IsContainer() {
        return false;
    }
    /// <summary>
    /// Takes the next sibling. If that sibling is not a BoundaryLink, it is treated as a
    /// ContentGroup and descended through FirstElement until a link or null is reached. When
    /// nothing is found, the search climbs to the owning element and repeats from there. It returns
    /// null once the owner is no longer an Element6.
    /// </summary>
    public BoundaryLink GetNextElement() {
        Element6 current = this;
        Element6 candidate;
        BoundaryLink link;
        Element6 parent;
        do {
            candidate = current.GetNextSibling();
            link = candidate as BoundaryLink;
            for (; candidate != null && link == null; candidate = ((ContentGroup)candidate).Elements.FirstElement, link = candidate as BoundaryLink) {
            }
            if (link != null) {
                return link;
            }
            parent = current.GetParentCollection().GetOwner() as Element6;
            current = parent;
        } while (parent != null);
        return null;
    }
    /// <summary>
    /// Mirrors GetNextElement, using the previous sibling and descending through LastElement. It
    /// returns as soon as any previous sibling exists on the current level.
    /// </summary>
    public BoundaryLink GetPreviousElement() {
        Element6 current = this;
        Element6 candidate;
        BoundaryLink link;
        Element6 parent;
        do {
            candidate = current.GetPreviousSibling();
            if (candidate != null) {
                link = candidate as BoundaryLink;
                // Every non-link on this path is cast to ContentGroup, so a group whose last
                // element is null ends in a failed cast.
                while (link == null) {
                    candidate = ((ContentGroup)candidate).Elements.LastElement;
                    link = candidate as BoundaryLink;
                }
                return link;
            }
            parent = current.GetParentCollection().GetOwner() as Element6;
            current = parent;
        } while (parent != null);
        return null;
    }
    /// <summary>
    /// Walks up the chain of owners and returns the first one of type T. The walk stops, returning
    /// null, when an owner is not an Element6, so the root collection's owner is never returned.
    /// </summary>
    public T FindAncestor<T>() where T : Element6, ContentGroup {
        ContentGroup owner = GetParentCollection().GetOwner();
        Element6 element = owner as Element6;
        while (element != null) {
            T match = owner as T;
            if (match != null) {
                return match;
            }
            owner = element.GetParentCollection().GetOwner();
            element = owner as Element6;
        }
        return default(T);
    }
}
internal partial class RenderBase<TPixel> : GradientSourceBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    /// <summary>
    /// Applies the 4×5 color matrix from the configuration source to the pixels of the source
    /// region, one chunk at a time.
    /// </summary>
    public RenderBase(ExecutionSettings settings, ConfigurationSourceBase source, Image<TPixel> image, Context context) : base(settings, image, context) {
        scaleSource = source;
    }
    protected override void RunParallelVectorJob(Chunk<TPixel> chunk) {
        // Only the overlap of the chunk and the source region is processed. Its X coordinate
        // becomes the column offset for each row.
        Context region = Context.Intersect(GetSourceRegion(), chunk.GetBounds());
        RenderBase<TPixel>.ScaledVectorWorkItem item = new RenderBase<TPixel>.ScaledVectorWorkItem(region.GetX(), chunk.PixelBuffer, scaleSource.GetMatrix(), Configuration);
        ArrayMarshal.ForEachPixel<RenderBase<TPixel>.ScaledVectorWorkItem, System.Numerics.Vector4>(Configuration, region, in item);
    }
    private readonly partial struct ScaledVectorWorkItem : ISpanWriter<System.Numerics.Vector4> {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ScaledVectorWorkItem(int offset, ImageBuffer<TPixel> buffer, Matrix4x5 matrix, ExecutionSettings settings) {
            rowOffset = offset;
            source = buffer;
            workState = matrix;
            inputContext = settings;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void WriteSpan(int row, System.Span<System.Numerics.Vector4> vectors) {
            System.Span<TPixel> pixels = source.GetRowSpan(row).Slice(rowOffset, vectors.Length);
            Encoder2<TPixel>.Instance.ToVector4(inputContext, pixels, vectors, ImageProcessingFlags.Scale);
            // workState is a readonly field, so Unsafe.AsRef turns its in reference into the ref
            // that TransformColors takes, without copying the matrix.
            LuminanceHelper.TransformColors(vectors, ref System.Runtime.CompilerServices.Unsafe.AsRef<Matrix4x5>(in workState));
            Encoder2<TPixel>.Instance.FromVector4(inputContext, vectors, pixels, ImageProcessingFlags.Scale);
        }
    }
}
