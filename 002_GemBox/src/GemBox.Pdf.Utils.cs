/// <summary>
/// Holds small internal helpers for image decoding and rendering. DecoderFactory2 picks a block
/// decoder from the compression kind and passes each decoder only the arguments its format needs.
/// ScaledPair compares two brushes and a scale for equality. VisualRecorder hands out recording
/// surfaces; when one is closed, what it recorded is flattened into a new WPF DrawingVisual, which
/// is then stored on the recorder. TextPositionReader reads a stream one byte at a time with one
/// byte of lookahead and tracks position, line and column. RenderState2 holds per-element flags,
/// names and styles, and caches a resolved graphics state built from the raw one.
/// </summary>
internal static class DecoderFactory2
{
    public static SeekableBlockReader CreateDecoder(
        ImageCache imageCache,
        CompressionType compression,
        MemoryPoolBase memoryPool,
        PhotometricInterpretation photometric,
        int width,
        int height,
        PredictorSettings predictor,
        DecodeBuffer buffer,
        T4Options t4Options,
        byte[] jpegTables,
        FaxParameters faxParameters,
        ByteOrder byteOrder
    )
    {
        // Deflate and Lzw get the predictor, the decode buffer and a flag that is true only for
        // big-endian byte order. The three fax formats get faxParameters and photometric. Only
        // JPEG uses imageCache and jpegTables. A branch ignores any argument it does not pass on.
        switch (compression)
        {
            case CompressionType.None:
                return new UncompressedDecoder(memoryPool, width, height);

            case CompressionType.PackBits:
                return new PackBitsDecoder(memoryPool, width, height);

            case CompressionType.Deflate:
                return new DeflateDecoder(memoryPool, width, height, predictor, buffer, byteOrder == ByteOrder.BigEndian);

            case CompressionType.Lzw:
                return new LzwDecoder(memoryPool, width, height, predictor, buffer, byteOrder == ByteOrder.BigEndian);

            case CompressionType.T4:
                return new T4Decoder(memoryPool, faxParameters, width, height, t4Options, photometric);

            case CompressionType.T6:
                return new PixelWriter(memoryPool, faxParameters, width, height, photometric);

            case CompressionType.HuffmanRle:
                return new HuffmanRleDecoder(memoryPool, faxParameters, width, height, photometric);

            case CompressionType.Jpeg:
                return new JpegDecoder2(imageCache, memoryPool, width, height, jpegTables, photometric);
        }
        // Any compression value without a case ends here, including values outside the enum, so
        // this method never returns null.
        throw DecoderErrors.afqj(ResourceStrings.ResolveString(1898403127));
    }
}

internal sealed partial class ScaledPair : Equatable
{
    private readonly float scale;

    public ScaledPair(Brush2 first, Brush2 second, float scale)
    {
        baly = first;
        this.scale = scale;
        balz = second;
    }

    public float GetScale()
    {
        return scale;
    }

    public Brush2 GetFirst()
    {
        return baly;
    }

    public Brush2 GetSecond()
    {
        return balz;
    }

    /// <summary>
    /// Pairs are equal only when both brushes match in the same order and the scales match under
    /// float ==. Swapped brushes compare unequal, and a NaN scale makes a pair unequal even to
    /// itself.
    /// </summary>
    public override bool Equals(Equatable other)
    {
        if (other is ScaledPair pair)
        {
            if (GetFirst().Equals(pair.GetFirst()))
            {
                if (GetSecond().Equals(pair.GetSecond()))
                {
                    return GetScale() == pair.GetScale();
                }
            }
            return false;
        }
        return false;
    }
}

internal sealed class VisualRecorder
{
    /// <summary>
    /// Stays null until a surface from CreateSurface is closed, and each later Close replaces it.
    /// </summary>
    private System.Windows.Media.DrawingVisual visual;

    public VisualRecorder()
    {
    }

    public System.Windows.Media.DrawingVisual GetVisual()
    {
        return visual;
    }

    internal void SetVisual(System.Windows.Media.DrawingVisual value)
    {
        visual = value;
    }

    /// <summary>
    /// Each call returns a new surface bound to this recorder, so the surface that closes last
    /// decides what GetVisual returns.
    /// </summary>
    public DrawingContext3 CreateSurface(BrushFactory2 brushFactory)
    {
        return new RecordingSurface(this, brushFactory);
    }

    private sealed class RecordingSurface : DrawingContextRecorder
    {
        private readonly VisualRecorder owner;

        public RecordingSurface(VisualRecorder owner, BrushFactory2 brushFactory) : base(brushFactory, true)
        {
            this.owner = owner;
        }

        public override void Close()
        {
            // The base close runs first, and only then is CurrentGroup flattened into a fresh
            // visual.
            base.Close();
            System.Windows.Media.DrawingVisual visual = new System.Windows.Media.DrawingVisual();
            // Disposing the context ends RenderOpen, which commits the drawn content to the visual
            // before the owner receives it.
            using (System.Windows.Media.DrawingContext context = visual.RenderOpen())
            {
                DrawingFlattener.DrawFlattened(context, CurrentGroup, true);
            }
            owner.SetVisual(visual);
        }
    }
}

internal sealed class TextPositionReader : SourceStream, System.IDisposable
{
    private System.IO.Stream stream;

    private readonly bool leaveOpen;

    /// <summary>
    /// Starts as a line feed (10) so the first byte read begins a line: line moves from -1 to 0 and
    /// column from -1 to 1.
    /// </summary>
    private int previous = 10;

    /// <summary>
    /// Line and column stay -1 until the first ReadChar. Lines are counted from 0, and the first
    /// byte on a line has column 1.
    /// </summary>
    private int line = -1;

    private int column = -1;

    private long position;

    private int peeked;

    public TextPositionReader(System.IO.Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
        // One byte is read at construction, so PeekByte gives a value before any ReadChar, and -1
        // for an empty stream.
        peeked = this.stream.ReadByte();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.IO.Stream GetStream()
    {
        return stream;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetPosition()
    {
        return position;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPosition(long value)
    {
        // Position only advances through ReadChar and cannot be set.
        throw new System.NotSupportedException();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetLineNumber()
    {
        return line;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetColumnNumber()
    {
        return column;
    }

    public int PeekByte()
    {
        return peeked;
    }

    public int ReadChar()
    {
        if (peeked >= 0)
        {
            int last = previous;
            previous = peeked;
            peeked = stream.ReadByte();
            // A new line starts after LF, or after a CR not followed by LF. Trace "a\r\nb":
            // reading '\n' sees last 13 with previous 10, so nothing changes; reading 'b' sees
            // last 10, so line increases and column becomes 1. CRLF therefore counts as one break.
            if (last == 10 || last == 13 && previous != 10)
            {
                line++;
                column = 0;
            }
            position++;
            column++;
            return previous;
        }
        // At end of stream this returns the negative lookahead and leaves position, line and
        // column unchanged.
        return peeked;
    }

    /// <summary>
    /// Replaces the value that PeekByte returns and that the next ReadChar yields; the counters are
    /// not adjusted, and a negative value makes the reader act as if at end of stream.
    /// </summary>
    public void SetPeeked(int value)
    {
        peeked = value;
    }

    public void Dispose()
    {
        // When leaveOpen is set, the caller keeps ownership of the stream. Otherwise the stream is
        // disposed once and set to null, so a repeated Dispose does nothing.
        if (!leaveOpen && stream != null)
        {
            stream.Dispose();
            stream = null;
        }
    }
}

internal sealed class RenderState2 : Component
{
    private readonly ResourceBinding changes;
    private readonly BoxLayout parent;
    private GraphicsState rawData;
    private GraphicsState resolvedData;
    private MetadataContainer styles;
    private System.Nullable<double> opacity;
    private TextStyle fromValue;
    private TextStyle toValue;
    private string name;
    private bool isHidden;
    private bool isLocked;
    private int level;
    private bool isSelected;
    private bool isVisible;
    private bool isDirty;

    public RenderState2(BoxLayout parent)
    {
        changes = new ResourceBinding(this);
        this.parent = parent;
    }

    public ResourceBinding GetChanges()
    {
        return changes;
    }

    public BoxLayout GetParent()
    {
        return parent;
    }

    public TextStyle GetFromValue()
    {
        return fromValue;
    }

    public void SetFromValue(TextStyle value)
    {
        fromValue = value;
    }

    public TextStyle GetToValue()
    {
        return toValue;
    }

    public void SetToValue(TextStyle value)
    {
        toValue = value;
    }

    public GraphicsState GetRawData()
    {
        return rawData;
    }

    public void SetRawData(GraphicsState value)
    {
        rawData = value;
        // Clearing the cache makes the next GetResolvedData rebuild from the new raw value.
        resolvedData = null;
    }

    public GraphicsState GetResolvedData()
    {
        // Built from rawData on the first call and cached, so changes made to the returned object
        // last until the next SetRawData.
        return resolvedData ?? (resolvedData = StyleHelpers.CloneStyle(rawData));
    }

    public MetadataContainer GetStyles()
    {
        // Created on first access, so this getter never returns null.
        return styles ?? (styles = new MetadataContainer());
    }

    public double GetOpacity()
    {
        // Returns 0 when no opacity has been set; HasOpacity tells that apart from an explicit 0.
        return opacity.GetValueOrDefault();
    }

    public void SetOpacity(double value)
    {
        opacity = value;
    }

    public bool HasOpacity()
    {
        return opacity.HasValue;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public bool GetIsDirty()
    {
        return isDirty;
    }

    public void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    public bool IsDeepLevel()
    {
        // A level of 15 or more counts as deep, so 14 returns false and 15 returns true.
        return GetLevel() >= 15;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override WrappedCollection __ndd7e089cfed7d7b9d56bc646()
    {
        return null;
    }
}
