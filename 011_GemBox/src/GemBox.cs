
internal sealed partial class ScratchBuffers : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly MemoryPool pool;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Buffers.IMemoryOwner<int> firstBuffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Buffers.IMemoryOwner<int> secondBuffer;

    public ScratchBuffers(MemoryPool memoryPool)
    {
        pool = memoryPool;
    }

    public void Write(Matrix2D<float> matrix, BoxRect bounds)
    {
        Write(matrix.akhz, matrix.akhy, bounds);
    }

    /// <summary>
    /// The disposed flag makes repeat calls do nothing. Either buffer field may be null, so each is
    /// disposed through a null-conditional call.
    /// </summary>
    public void Dispose()
    {
        if (!disposed)
        {
            firstBuffer?.Dispose();
            secondBuffer?.Dispose();
            disposed = true;
        }
    }
}

/// <summary>
/// Holds the drawing state for one PdfDocument. It sets itself as the document's auas on
/// construction and clears it on Dispose. Each cache (encoded images, glyph images, tessellated
/// shapes, sub-documents, 256-byte lookup tables, span and mask buffers) is created on first use,
/// so a session that never needs one never allocates it.
/// </summary>
internal sealed class DrawingSession : System.IDisposable, FontCache
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfDocument document;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SaveFormat format;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Nullable<DocumentPartKind> partKind;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool useSpans;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ObjectSource2 options;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DeviceKind renderMode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool debugFlag;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<ImageElement.ImageCacheKey, ImageElement.EncodedImage> paths;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<System.ValueTuple<PdfAnnotation, BoundsRect, bool, int, int>, ImageElement.EncodedImage> glyphs;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<RenderKey, CachedShape> cachedShapes;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<PdfValue, PdfDocument> subContexts;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SpanBuffer spanBuffer;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Tessellator tessellator;

    /// <summary>
    /// Maps each VectorOperation to the start offset of its table inside lookupBytes. GetGlyphSlice
    /// grows both together.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Collections.Generic.Dictionary<VectorOperation, int> lookupOffsets;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ByteBuffer4<byte> lookupBytes;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private MaskBuffer maskBuffer;

    /// <summary>
    /// Stores the settings that later lazy members are built from, and sets document.auas to this
    /// session. Dispose sets it back to null.
    /// </summary>
    public DrawingSession(PdfDocument pdfDocument, SaveFormat saveFormat, ObjectSource2 source, System.Nullable<DocumentPartKind> kind = default, DeviceKind mode = DeviceKind.Screen, bool spans = true, bool debug = false)
    {
        document = pdfDocument;
        format = saveFormat;
        options = source;
        partKind = kind;
        renderMode = mode;
        useSpans = spans;
        debugFlag = debug;
        document.auas = this;
    }

    public ObjectSource2 GetOptions()
    {
        return options;
    }

    public DeviceKind GetRenderMode()
    {
        return renderMode;
    }

    public bool GetDebugFlag()
    {
        return debugFlag;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public Canvas2 Canvas
    {
        get
        {
            return document.aual;
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.Generic.Dictionary<ImageElement.ImageCacheKey, ImageElement.EncodedImage> Paths
    {
        get
        {
            // Created on first access. Dispose reads the field rather than this property, so an
            // untouched cache is never allocated just to be emptied.
            return paths ?? (paths = new System.Collections.Generic.Dictionary<ImageElement.ImageCacheKey, ImageElement.EncodedImage>());
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.Generic.Dictionary<System.ValueTuple<PdfAnnotation, BoundsRect, bool, int, int>, ImageElement.EncodedImage> Glyphs
    {
        get
        {
            return glyphs ?? (glyphs = new System.Collections.Generic.Dictionary<System.ValueTuple<PdfAnnotation, BoundsRect, bool, int, int>, ImageElement.EncodedImage>());
        }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Collections.Generic.Dictionary<PdfValue, PdfDocument> SubContextMap
    {
        get
        {
            return subContexts ?? (subContexts = new System.Collections.Generic.Dictionary<PdfValue, PdfDocument>());
        }
    }

    public SpanBuffer GetSpanBuffer()
    {
        // Built once with this session's document, format, part kind and span setting, with false
        // as its last argument. Later calls return the same instance, which Dispose releases.
        return spanBuffer ?? (spanBuffer = new SpanBuffer(document, format, partKind, useSpans, false));
    }

    /// <summary>
    /// Disposes every image in the Paths and Glyphs caches, each sub-document in SubContextMap and
    /// the span buffer. Caches that were never created and null entries are skipped. Only after
    /// that is the document's auas reference cleared.
    /// </summary>
    public void Dispose()
    {
        if (paths != null)
        {
            foreach (ImageElement.EncodedImage image in paths.Values) image?.Dispose();
        }
        if (subContexts != null)
        {
            foreach (PdfDocument subContext in subContexts.Values) subContext?.Dispose();
        }

        if (spanBuffer != null) spanBuffer.Dispose();
        if (glyphs != null)
        {
            foreach (ImageElement.EncodedImage glyph in glyphs.Values) glyph?.Dispose();
        }

        document.auas = null;
    }

    public void DrawPrimitive(int index, RenderTarget target, DrawingContextBase context)
    {
        // Picks the entry at index from document.aubh() and hands it to RenderContext3.bobu with
        // this session, so that drawing can reach the session's caches.
        RenderContext3.bobu(document.aubh()[index], target, this, context);
    }

    /// <summary>
    /// Returns null both when no shape was ever added and when the key is absent. Callers can test
    /// for null before calling AddShape.
    /// </summary>
    public CachedShape FindCachedShape(RenderKey key)
    {
        if (cachedShapes == null) return null;
        CachedShape shape;
        if (cachedShapes.TryGetValue(key, out shape)) return shape;
        return null;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so a key must not already be cached. Every shape
    /// gets the same lazily created Tessellator instance. The return value comes from the new
    /// shape's bzli().
    /// </summary>
    public CachedShape.jgk AddShape(RenderKey key, out CachedShape shape)
    {
        shape = new CachedShape(key, tessellator ?? (tessellator = new Tessellator()));
        (cachedShapes ?? (cachedShapes = new System.Collections.Generic.Dictionary<RenderKey, CachedShape>())).Add(key, shape);
        return shape.bzli();
    }

    /// <summary>
    /// Returns a 256-entry window into the shared lookupBytes for the operation, building the table
    /// on first request. Its offset is the buffer length before the fill. For example, if the first
    /// operation appends a full table it gets offset 0, and the next new one gets 256. A null
    /// operation gets an empty slice positioned at the current end.
    /// </summary>
    public CharBuffer<byte> GetGlyphSlice(VectorOperation operation)
    {
        ByteBuffer4<byte> buffer = lookupBytes ?? (lookupBytes = new ByteBuffer4<byte>());
        int count = buffer.Count;
        if (operation == null) return new CharBuffer<byte>(buffer, count, 0);
        int offset;
        if (!(lookupOffsets ?? (lookupOffsets = new System.Collections.Generic.Dictionary<VectorOperation, int>())).TryGetValue(operation, out offset))
        {
            FillLookupTable(operation);
            lookupOffsets.Add(operation, count);
            offset = count;
        }

        return new CharBuffer<byte>(buffer, offset, 256);
    }

    /// <summary>
    /// Appends bytes to the end of lookupBytes for input indices 0 to 255, one per index where the
    /// operation call returns false. Each index byte is converted by BackgroundType.zlw, and each
    /// output by BackgroundType.zlx.
    /// </summary>
    private void FillLookupTable(VectorOperation operation)
    {
        int index;
        ByteBuffer4<byte> buffer = lookupBytes;
        buffer.bnsz(256);
        System.Span<double> input, output;
        // One two-element stack buffer is split into a one-value input span and a one-value output
        // span. It is reused for all 256 calls, so the loop allocates nothing on the heap.
        System.Span<double> values = stackalloc double[2];
        input = values.Slice(0, 1);
        output = values.Slice(1);
        for (index = 0; index < 256; index++)
        {
            input[0] = BackgroundType.zlw((byte)index);
            System.Exception error;
            if (!operation.__n12ceb52edef2ecdee23ddbc2(input, output, out error))
            {
                buffer.bnta(BackgroundType.zlx(output[0]));
            }
        }
    }

    MaskBuffer FontCache.__nb56f726b5c1d306011f93979()
    {
        // Created once, on first request, from whether a part kind was given to the constructor.
        return maskBuffer ?? (maskBuffer = new MaskBuffer(partKind.HasValue));
    }
}

internal sealed partial class ShapeAnnotation : ShapeElementBase
{
    /// <summary>
    /// Passes the result of shapeSource.__n134d211ec1f5141df25a11ca() to the base constructor and
    /// keeps shapeSource in source.
    /// </summary>
    internal ShapeAnnotation(ShapeSource shapeSource) : base(shapeSource.__n134d211ec1f5141df25a11ca())
    {
        source = shapeSource;
    }

    public double GetStrokeWidth()
    {
        return mpk();
    }

    public void SetStrokeWidth(double value)
    {
        mpl(value);
    }

    public BorderStyle GetLineStyle()
    {
        return mpm();
    }

    public void SetLineStyle(BorderStyle value)
    {
        mpn(value);
    }

    public CellValue GetBorderColor()
    {
        return mpo();
    }

    public void SetBorderColor(CellValue value)
    {
        mpp(value);
    }

    public System.Nullable<ColorSpecification2> GetStrokeColor()
    {
        return mol();
    }

    public void SetStrokeColor(System.Nullable<ColorSpecification2> value)
    {
        mom(value);
    }

    public double GetAngle()
    {
        return mor();
    }

    /// <summary>
    /// The value is written through both mos and moq.
    /// </summary>
    public void SetAngle(double value)
    {
        mos(value);
        moq(value);
    }

    public System.Nullable<ColorSpecification2> GetFillColor()
    {
        return mon();
    }

    public void SetFillColor(System.Nullable<ColorSpecification2> value)
    {
        moo(value);
    }

    /// <summary>
    /// Wraps a FormField's widget group, builds one path shape if the annotation has a fill or a
    /// visible stroke, then registers the field through mrl. The budg call precedes the path work
    /// and budh(false, false) follows it.
    /// </summary>
    private protected override void DrawShape()
    {
        ShapePath path;
        ChildGroup group;
        double strokeWidth;
        bool hasStroke;
        FormField field = new FormField(cfam, moa().bnfi().bzhv());
        group = field.FieldWidget;
        group.budg();
        bool hasFill;
        double angle;
        AnnotationFlags flags;
        System.Nullable<ColorSpecification2> fillColor = GetFillColor();
        hasFill = fillColor.HasValue;
        strokeWidth = GetStrokeWidth();
        System.Nullable<ColorSpecification2> strokeColor = GetStrokeColor();
        // A stroke counts only with a positive width and a colour. For example, width 0 with a
        // colour set draws no stroke, and width 2 with no colour draws none either.
        hasStroke = strokeWidth > 0d && strokeColor.HasValue;
        if (hasFill | hasStroke)
        {
            path = group.waj().bcxa(null);
            BoundsRect bounds = mrr(ShapeSource.bplg, true);
            // With a stroke, yty receives minus half the stroke width, so a width of 4 passes -2.
            if (hasStroke) bounds.yty(-strokeWidth / 2d);
            flags = moa().__ne4deb69d6c81fcf14ac379dc();
            // Only Square and Circle add geometry. Any other flag value leaves the path empty,
            // though the fill and stroke settings below are still applied.
            switch (flags)
            {
                case AnnotationFlags.Square:
                    path.AddRectangle(new Point4(bounds.yto(), bounds.ytp()), new Size3(bounds.yts(), bounds.ytt()));
                    break;
                case AnnotationFlags.Circle:
                    // The ellipse centre is the midpoint of the two bound pairs and its size is
                    // half of yts and ytt. For example, yto 10, ytq 30, yts 20 gives a centre x of
                    // 20 and a size of 10.
                    path.AddEllipse(new Point4((bounds.yto() + bounds.ytq()) / 2d, (bounds.ytp() + bounds.ytr()) / 2d), new Size3(bounds.yts() / 2d, bounds.ytt() / 2d));
                    break;
            }

            // The same angle value is passed to StrokeWidth in the fill branch and to X in the
            // stroke branch.
            angle = GetAngle();
            if (hasFill)
            {
                path.IsVisible(true);
                path.Stroke(fillColor.GetValueOrDefault());
                path.StrokeWidth(angle);
            }

            if (hasStroke)
            {
                path.IsHitTestable(true);
                path.Y(strokeWidth);
                path.Background(strokeColor.GetValueOrDefault());
                // Only a Dashed line style passes the border colour value on to the path.
                if (GetLineStyle() == BorderStyle.Dashed)
                {
                    path.__n6ad830e992322f1bffa15edf(GetBorderColor());
                }

                path.X(angle);
            }
        }

        // Runs whether or not a path was built, so the field is registered with mrl even for an
        // annotation with no fill and no stroke.
        group.budh(false, false);
        mrl(jlj.Normal, eus.awcf, field);
    }
}

/// <summary>
/// Holds per-node formatting and flag values for a Host, together with an ElementAdapter bound to
/// this node. GetParentCore returns null, so this node reports no parent collection.
/// </summary>
internal sealed class DocumentState : ChainedNode
{
    private FontFace font;
    private FontFace resolvedFont;
    private ImportOptions layout;
    private System.Nullable<double> fontSize;
    private readonly ElementAdapter renderer;
    private readonly Host host;
    private Paint2 fillBrush;
    private Paint2 strokeBrush;
    private string label;
    private bool bold;
    private bool italic;
    private int level;
    private bool hidden;
    private bool locked;
    private bool underlined;

    public DocumentState(Host owner)
    {
        renderer = new ElementAdapter(this);
        host = owner;
    }

    public ElementAdapter GetRenderer()
    {
        return renderer;
    }

    public Host GetHost()
    {
        return host;
    }

    public Paint2 GetFillBrush()
    {
        return fillBrush;
    }

    public void SetFillBrush(Paint2 value)
    {
        fillBrush = value;
    }

    public Paint2 GetStrokeBrush()
    {
        return strokeBrush;
    }

    public void SetStrokeBrush(Paint2 value)
    {
        strokeBrush = value;
    }

    public FontFace GetFont()
    {
        return font;
    }

    /// <summary>
    /// Clears the resolved copy so the next GetResolvedFont clones the new font instead of
    /// returning a copy of the old one.
    /// </summary>
    public void SetFont(FontFace value)
    {
        font = value;
        resolvedFont = null;
    }

    public FontFace GetResolvedFont()
    {
        // Clones font on first call and caches the clone until SetFont replaces the font.
        return resolvedFont ?? (resolvedFont = ChartStyleHelpers.CloneStyle(font));
    }

    public ImportOptions GetLayout()
    {
        return layout ?? (layout = new ImportOptions());
    }

    public double GetFontSize()
    {
        // Returns 0 when no size was ever set. HasFontSize tells that case apart from an explicit
        // 0.
        return fontSize.GetValueOrDefault();
    }

    public void SetFontSize(double value)
    {
        fontSize = new System.Nullable<double>(value);
    }

    public bool HasFontSize()
    {
        return fontSize.HasValue;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool GetBold()
    {
        return bold;
    }

    public void SetBold(bool value)
    {
        bold = value;
    }

    public bool GetItalic()
    {
        return italic;
    }

    public void SetItalic(bool value)
    {
        italic = value;
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public bool GetHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }

    public bool GetLocked()
    {
        return locked;
    }

    public void SetLocked(bool value)
    {
        locked = value;
    }

    public bool GetUnderlined()
    {
        return underlined;
    }

    public void SetUnderlined(bool value)
    {
        underlined = value;
    }

    /// <summary>
    /// True for levels 15 and above. SetLevel does not clamp, so any int can be stored.
    /// </summary>
    public bool IsAtMaxLevel()
    {
        return GetLevel() >= 15;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override CollectionRoot GetParentCore()
    {
        return null;
    }
}

/// <summary>
/// A record holding a name and a value string. Its body is the name, a separator value, then the
/// value.
/// </summary>
internal sealed class NameRecord2 : TypedBase<NameRecord2>
{
    private static readonly FieldDescriptor<ushort>.Descriptor RecordType = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1060855130), 12);
    private static readonly FieldDescriptor<ushort>.Descriptor Separator = new FieldDescriptor<ushort>.Descriptor(StringTable.bvwc(-1061034847), 60);
    private static readonly FieldDescriptor<uint>.hge FlagsField = new FieldDescriptor<uint>.hge(StringTable.bvwc(-1061034832), 1015u);
    private static readonly FieldDescriptor<uint>.hgd ExtraField = new FieldDescriptor<uint>.hgd(StringTable.bvwc(-1061034850));
    private string name;
    private string value;

    public NameRecord2() : base(RecordType) { }

    public string GetName()
    {
        return name;
    }

    public void SetName(string text)
    {
        name = text;
    }

    public string GetValue()
    {
        return value;
    }

    public void SetValue(string text)
    {
        value = text;
    }

    protected override void WriteBody(RecordWriter writer)
    {
        // The name is written with a null encoding argument, while the value below is written with
        // Encoding.Unicode. The remaining arguments are the same for both.
        writer.cakg(GetName(), null, true, false, 1);
        writer.Write(Separator.bmtt());
        writer.cakg(GetValue(), System.Text.Encoding.Unicode, true, false, 1);
    }

    /// <summary>
    /// Starts from the RecordType descriptor's default and sets both strings to empty rather than
    /// leaving them null.
    /// </summary>
    public static NameRecord2 CreateDefault()
    {
        NameRecord2 record = new NameRecord2();
        record.__n592ff25a8c100359db146ec6(RecordType.bmtt());
        record.SetName(string.Empty);
        record.SetValue(string.Empty);
        return record;
    }

    /// <summary>
    /// Copies this record's current __n4c2562484e7cecb63bc03a2e() value and both strings. Strings
    /// are immutable, so sharing them gives an independent record.
    /// </summary>
    public override NameRecord2 Clone()
    {
        NameRecord2 record = new NameRecord2();
        record.__n592ff25a8c100359db146ec6(__n4c2562484e7cecb63bc03a2e());
        record.SetName(GetName());
        record.SetValue(GetValue());
        return record;
    }
}

/// <summary>
/// Maps integer sample values in 0..maxInput to shorts through a precomputed table. The table uses
/// the piecewise curve of the sRGB encoding: 3294.6 is 12.92 × 255, while 269.025 and 14.025 are
/// 1.055 × 255 and 0.055 × 255.
/// </summary>
internal sealed class ToneLookupTable
{
    private static readonly string NewLine = System.Environment.NewLine;
    public static readonly double linearScale = 3294.6;
    private short[] table;
    private int maxInput;
    private SampleTable samples;

    /// <summary>
    /// Builds maxValue + 1 entries from the resource's first source and subtracts offset from every
    /// entry.
    /// </summary>
    public ToneLookupTable(ResourceBase resource, int maxValue, int offset)
    {
        // Construction requires GetChannelCount() to return 0; any other count throws
        // ArgumentException.
        if (resource.GetChannelCount() != 0)
        {
            throw new System.ArgumentException(StringTable.bvwc(-1060759464));
        }

        maxInput = maxValue;
        table = new short[maxValue + 1];
        samples = SampleTable.bwan(resource.Sources[0], maxValue + 1);
        int index = 0;
        // The linear branch covers leading samples up to 0.0031308 and stops at the first larger
        // sample. Every later index then uses the power branch. For example, sample 0.001 gives
        // floor(3.2946 + 0.5) = 3, minus offset.
        for (; index <= maxValue && samples.bwam[index] <= 0.0031308; index++)
        {
            table[index] = (short)(System.Math.Floor(linearScale * samples.bwam[index] + 0.5) - offset);
        }

        for (; index <= maxValue; index++)
        {
            // Power branch with exponent 1/2.4. For example, sample 0.5 gives 0.5^(1/2.4) ≈
            // 0.7492, × 269.025 ≈ 201.54, − 14.025 = 187.52, and floor(188.02) = 188, minus
            // offset.
            table[index] = (short)(System.Math.Floor(269.025 * System.Math.Pow(samples.bwam[index], 0.4166666666666667) - 14.025 + 0.5) - offset);
        }
    }

    /// <summary>
    /// Lists the curve constants, maxInput, the table length and the sample table text, wrapped by
    /// hbn.bldc and closed with ']'.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder(StringTable.bvwc(-1060759144));
        System.Text.StringBuilder body = new System.Text.StringBuilder(StringTable.bvwc(-1060752627));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759046)).Append(System.Convert.ToString(12.92));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759101)).Append(System.Convert.ToString(0.0031308));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759046)).Append(System.Convert.ToString(12.92));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759259)).Append(System.Convert.ToString(linearScale));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759374)).Append(System.Convert.ToString(0.4166666666666667));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759281)).Append(System.Convert.ToString(269.025));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759277)).Append(System.Convert.ToString(14.025));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759184)).Append(System.Convert.ToString(maxInput));
        body.Append(NewLine).Append(StringTable.bvwc(-1060759208) + table.Length.ToString() + StringTable.bvwc(-1060758875));
        body.Append(NewLine).Append(StringTable.bvwc(-1060758849) + samples.ToString());
        result.Append(hbn.bldc(StringTable.bvwc(-1060752627), body));
        return result.Append(']').ToString();
    }

    public void Apply(IntPixelGrid source, IntPixelGrid target)
    {
        int index, value;
        int[] input = (int[])source.GetData();
        int[] output = (int[])target.GetData();
        // The target's array is replaced only when it is null or shorter than the source's. A
        // longer array is reused, and entries past the processed count keep their old contents.
        if (output == null || output.Length < input.Length)
        {
            output = new int[input.Length];
            target.SetData(output);
        }

        // Copies the six grid properties from source so the target describes the same layout as
        // the data written below.
        target.bxqo = source.bxqo;
        target.bxqn = source.bxqn;
        target.bxqq = source.bxqq;
        target.bxqp = source.bxqp;
        target.bxqr = source.bxqr;
        target.bxqs = source.bxqs;
        // Processes bxqq × bxqp entries, which can be fewer than the array length.
        for (index = 0; index < source.bxqq * source.bxqp; index++)
        {
            value = input[index];
            // Clamps to the table's index range. For example, with maxInput 255, −7 maps to entry
            // 0 and 300 to entry 255.
            if (value < 0)
            {
                value = 0;
            }
            else if (value > maxInput)
            {
                value = maxInput;
            }

            output[index] = table[value];
        }
    }

    /// <summary>
    /// Same mapping as the integer overload, with float arrays; the short table values are stored
    /// as floats.
    /// </summary>
    public void Apply(FloatMatrix source, FloatMatrix target)
    {
        int index, value;
        float[] input = (float[])source.GetValues();
        float[] output = (float[])target.GetValues();
        if (output == null || output.Length < input.Length)
        {
            output = new float[input.Length];
            target.SetValues(output);
        }

        target.bxqo = source.bxqo;
        target.bxqn = source.bxqn;
        target.bxqq = source.bxqq;
        target.bxqp = source.bxqp;
        target.bxqr = source.bxqr;
        target.bxqs = source.bxqs;
        for (index = 0; index < source.bxqq * source.bxqp; index++)
        {
            // The cast truncates toward zero before clamping, so 3.9 uses entry 3 and −0.5 becomes
            // 0.
            value = (int)input[index];
            if (value < 0)
            {
                value = 0;
            }
            else if (value > maxInput)
            {
                value = maxInput;
            }

            output[index] = table[value];
        }
    }
}

/// <summary>
/// Handles one double property as a NumericValue, read and written through the property set's
/// SecondPart(). Any PdfValue passed in must be a NumericValue, or the casts throw
/// InvalidCastException.
/// </summary>
internal sealed class ColorValueHandler : IPropertyStore
{
    public ColorValueHandler() { }

    [System.Runtime.CompilerServices.SpecialName]
    public VersionedName GetColorTable()
    {
        return Annotation2.bael;
    }

    public void ApplyRule(ColorRange range, Annotation2 annotation)
    {
        // A missing line width is applied as 0.
        GraphicsStateExtensions.SetStrokeWidth(range, annotation.GetLineWidth().GetValueOrDefault(), true);
    }

    public PdfValue GetProperty(PropertySet properties)
    {
        return NumericValue.Create(properties.SecondPart().bubz());
    }

    public void SetProperty(PropertySet properties, PdfValue value)
    {
        properties.SecondPart().buca(((NumericValue)value).GetDouble());
    }

    /// <summary>
    /// Equality and hashing both go through DoubleComparer.lvc, so two values it treats as equal
    /// also hash alike.
    /// </summary>
    public bool IsSameValue(PdfValue first, PdfValue second)
    {
        return DoubleComparer.lvc.Equals(((NumericValue)first).GetDouble(), ((NumericValue)second).GetDouble());
    }

    public int ComputeHash(PdfValue value)
    {
        return DoubleComparer.lvc.GetHashCode(((NumericValue)value).GetDouble());
    }
}

/// <summary>
/// Wraps a raw byte payload that can be read as UTF-8 XML or copied out.
/// </summary>
internal sealed class XmlPayload : IValueProvider<XmlPayload>
{
    private byte[] payload;

    public XmlPayload() : this((byte[])null) { }

    public XmlPayload(byte[] data)
    {
        SetPayload(data);
    }

    /// <summary>
    /// The copy shares the other instance's byte array reference rather than duplicating it.
    /// </summary>
    private XmlPayload(XmlPayload other)
    {
        Guard.NotNull<XmlPayload>(other, StringTable.bvwc(-1060744719));
        SetPayload(other.GetPayload());
    }

    internal byte[] GetPayload()
    {
        return payload;
    }

    private void SetPayload(byte[] data)
    {
        payload = data;
    }

    public System.Xml.Linq.XDocument ToXDocument()
    {
        byte[] data = GetPayload();
        // A null payload yields null rather than an empty document.
        if (data == null) return null;
        int length = data.Length;
        int index;
        // Walks from the last byte down to index 1, reducing length by one for each byte equal to
        // 0 or 15. Index 0 is never examined. For example, a 10-byte payload whose last two bytes
        // are 0 is parsed as 8 bytes.
        for (index = length - 1; index > 0; index--)
        {
            byte value = data[index];
            bool isPadding;
            if (value == 0 || value == 15)
            {
                isPadding = true;
            }
            else
            {
                isPadding = false;
            }

            if (isPadding)
            {
                length--;
            }
        }

        // Only the first length bytes are exposed to the reader, decoded as UTF-8.
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data, 0, length))
        {
            using (System.IO.StreamReader reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8))
            {
                return System.Xml.Linq.XDocument.Load(reader);
            }
        }
    }

    /// <summary>
    /// Returns an independent copy, so changes to the result do not reach the payload.
    /// </summary>
    public byte[] ToByteArray()
    {
        byte[] copy = new byte[GetPayload().Length];
        System.MemoryExtensions.AsSpan<byte>(GetPayload()).CopyTo(copy);
        return copy;
    }

    public XmlPayload GetValue()
    {
        // The new instance comes from the private copy constructor and so refers to the same
        // payload array.
        return new XmlPayload(this);
    }
}
