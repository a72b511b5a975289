/// <summary>
/// Holds several internal pieces that meet in this file. A bitmap layer keeps per-channel tiles,
/// caller-supplied row and mask buffers, and offsets. A format cache registers format sources into
/// per-kind queues and self-keyed dictionaries through FormatCacheHelper, and adapts specific fill
/// sources to the shared FillFormat2 kind. Two record classes parse integers from a byte array at
/// fixed positions, and a generic record base reads and writes a type and reserved word around its
/// body. A text layout runs a PaginationEngine over a container's items, keeps the resulting lines,
/// and measures their width.
/// </summary>
internal sealed class BitmapLayer : System.IDisposable
{
    /// <summary>
    /// Set once by the constructor, true only when the format level equals 193; the setter is
    /// private, so it never changes afterwards.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isSigned;

    /// <summary>
    /// True only when the format level equals 194, so at most one of isSigned and isCompact is ever
    /// true.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isCompact;

    /// <summary>
    /// The only flag with a public setter; the layer stores it and never reads it itself.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isLocked;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte depth;

    /// <summary>
    /// Derived from depth as 2^depth - 1: depth 8 gives 255, depth 16 gives 65535.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float scale;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int height;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte channels;

    /// <summary>
    /// Assigned by callers through SetRowData; the layer never allocates or fills this buffer, and
    /// Dispose leaves it untouched.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] rowData;

    /// <summary>
    /// Like rowData, this buffer is supplied from outside and is not cleared by Dispose.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] maskData;

    /// <summary>
    /// ShiftOffsets and SetVisibility index this array from 0 to channels - 1 without null checks,
    /// so it must hold at least that many non-null tiles before either is called.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Tile[] tiles;

    /// <summary>
    /// Written by ShiftOffsets from a scaled value, or directly through SetOffsetX.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offsetX;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offsetY;

    /// <summary>
    /// The parameters take height before width. Level, depth, scale, size and channel count are
    /// fixed here, because their setters are private.
    /// </summary>
    public BitmapLayer(PackedFlagValue format, byte depth, int height, int width, byte channels)
    {
        SetIsSigned(format.GetLevel() == 193);
        SetIsCompact(format.GetLevel() == 194);
        SetDepth(depth);
        // Example: depth 8 gives Pow(2, 8) - 1 = 255.
        SetScale(System.MathF.Pow(2f, (float)depth) - 1f);
        SetHeight(height);
        SetWidth(width);
        SetChannels(channels);
    }

    public bool GetIsSigned()
    {
        return isSigned;
    }

    private void SetIsSigned(bool value)
    {
        isSigned = value;
    }

    public bool GetIsCompact()
    {
        return isCompact;
    }

    private void SetIsCompact(bool value)
    {
        isCompact = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public byte GetDepth()
    {
        return depth;
    }

    private void SetDepth(byte value)
    {
        depth = value;
    }

    public float GetScale()
    {
        return scale;
    }

    private void SetScale(float value)
    {
        scale = value;
    }

    public int GetWidth()
    {
        return width;
    }

    private void SetWidth(int value)
    {
        width = value;
    }

    public int GetHeight()
    {
        return height;
    }

    private void SetHeight(int value)
    {
        height = value;
    }

    /// <summary>
    /// BoxSize receives height first and width second, the same order the constructor takes them
    /// in.
    /// </summary>
    public BoxSize GetSize()
    {
        return new BoxSize(GetHeight(), GetWidth());
    }

    public byte GetChannels()
    {
        return channels;
    }

    private void SetChannels(byte value)
    {
        channels = value;
    }

    public byte[] GetRowData()
    {
        return rowData;
    }

    public void SetRowData(byte[] value)
    {
        rowData = value;
    }

    public byte[] GetMaskData()
    {
        return maskData;
    }

    public void SetMaskData(byte[] value)
    {
        maskData = value;
    }

    public Tile[] GetTiles()
    {
        return tiles;
    }

    public void SetTiles(Tile[] value)
    {
        tiles = value;
    }

    public int GetOffsetX()
    {
        return offsetX;
    }

    public void SetOffsetX(int value)
    {
        offsetX = value;
    }

    public int GetOffsetY()
    {
        return offsetY;
    }

    public void SetOffsetY(int value)
    {
        offsetY = value;
    }

    /// <summary>
    /// Unlike GetSize, this passes the X offset first and the Y offset second.
    /// </summary>
    public BoxSize GetOffset()
    {
        return new BoxSize(GetOffsetX(), GetOffsetY());
    }

    /// <summary>
    /// Byte operands widen to int, so the product cannot wrap: 3 channels at depth 8 gives 24.
    /// </summary>
    public int GetStride()
    {
        return GetChannels() * GetDepth();
    }

    /// <summary>
    /// Each tile is disposed with a null check. The array is then set to null, so a second call
    /// does nothing.
    /// </summary>
    public void Dispose()
    {
        if (GetTiles() != null)
        {
            for (int i = 0; i < GetTiles().Length; i++)
            {
                GetTiles()[i]?.Dispose();
            }

            SetTiles(null);
        }
    }

    /// <summary>
    /// Offsets are stored from AlphaPremultiplier.Scale, applied to height with x * 8 and to width
    /// with y * 8. For x = 2 the second argument is 16. Each channel's tile then gets the unscaled
    /// x and y.
    /// </summary>
    public void ShiftOffsets(int x, int y)
    {
        SetOffsetX((int)AlphaPremultiplier.Scale((uint)GetHeight(), (uint)(x * 8)));
        SetOffsetY((int)AlphaPremultiplier.Scale((uint)GetWidth(), (uint)(y * 8)));

        for (int i = 0; i < GetChannels(); i++)
        {
            GetTiles()[i].ShiftOffsets(x, y);
        }
    }

    /// <summary>
    /// Forwards the flag to the tile of each channel; it needs the tiles array to be set, because
    /// unlike Dispose it does not check for null.
    /// </summary>
    public void SetVisibility(bool visible)
    {
        for (int i = 0; i < GetChannels(); i++)
        {
            GetTiles()[i].SetVisibility(visible);
        }
    }
}
/// <summary>
/// Provides binding filters for shape, fill, paragraph and character formats, and converters for
/// those kinds plus line and text-box formats. Every Add overload hands its queue, its dictionary,
/// the value 500 and this cache to FormatCacheHelper.Register.
/// </summary>
internal sealed class FormatCache : IBindingFilter<GemBox.Presentation.ShapeFormatData>, IBindingFilter<FillFormat2>, IBindingFilter<GemBox.DrawingML.SolidFillFormatData>, IBindingFilter<GemBox.DrawingML.PatternFillFormatData>, IBindingFilter<GemBox.DrawingML.GradientFillFormatData>, IBindingFilter<GemBox.DrawingML.PictureFillFormatData>, IBindingFilter<GemBox.Presentation.TextParagraphFormatData>, IBindingFilter<GemBox.Presentation.TextCharacterFormatData>, IConverter<GemBox.Presentation.ShapeFormatData>, IConverter<FillFormat2>, IConverter<GemBox.DrawingML.SolidFillFormatData>, IConverter<GemBox.DrawingML.PatternFillFormatData>, IConverter<GemBox.DrawingML.GradientFillFormatData>, IConverter<GemBox.DrawingML.PictureFillFormatData>, IConverter<GemBox.DrawingML.LineFormatData>, IConverter<GemBox.Presentation.TextBoxFormatData>, IConverter<GemBox.Presentation.TextParagraphFormatData>, IConverter<GemBox.Presentation.TextCharacterFormatData>
{
    /// <summary>
    /// Registered sources wait here by kind. The four specific fill kinds all share fillQueue once
    /// wrapped.
    /// </summary>
    private readonly System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.ShapeFormatData>> shapeQueue = new System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.ShapeFormatData>>();

    private readonly System.Collections.Generic.Queue<IFormatSource<FillFormat2>> fillQueue = new System.Collections.Generic.Queue<IFormatSource<FillFormat2>>();

    private readonly System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.TextParagraphFormatData>> paragraphQueue = new System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.TextParagraphFormatData>>();

    private readonly System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.TextCharacterFormatData>> characterQueue = new System.Collections.Generic.Queue<IFormatSource<GemBox.Presentation.TextCharacterFormatData>>();

    /// <summary>
    /// Each dictionary maps a format value to the same type, so a lookup with an equal value can
    /// yield an already stored instance. How entries are added is decided inside
    /// FormatCacheHelper.Register.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<GemBox.Presentation.ShapeFormatData, GemBox.Presentation.ShapeFormatData> shapeCache = new System.Collections.Generic.Dictionary<GemBox.Presentation.ShapeFormatData, GemBox.Presentation.ShapeFormatData>();

    private readonly System.Collections.Generic.Dictionary<FillFormat2, FillFormat2> fillCache = new System.Collections.Generic.Dictionary<FillFormat2, FillFormat2>();

    private readonly System.Collections.Generic.Dictionary<GemBox.DrawingML.LineFormatData, GemBox.DrawingML.LineFormatData> lineCache = new System.Collections.Generic.Dictionary<GemBox.DrawingML.LineFormatData, GemBox.DrawingML.LineFormatData>();

    private readonly System.Collections.Generic.Dictionary<GemBox.Presentation.TextBoxFormatData, GemBox.Presentation.TextBoxFormatData> textBoxCache = new System.Collections.Generic.Dictionary<GemBox.Presentation.TextBoxFormatData, GemBox.Presentation.TextBoxFormatData>();

    private readonly System.Collections.Generic.Dictionary<GemBox.Presentation.TextParagraphFormatData, GemBox.Presentation.TextParagraphFormatData> paragraphCache = new System.Collections.Generic.Dictionary<GemBox.Presentation.TextParagraphFormatData, GemBox.Presentation.TextParagraphFormatData>();

    private readonly System.Collections.Generic.Dictionary<GemBox.Presentation.TextCharacterFormatData, GemBox.Presentation.TextCharacterFormatData> characterCache = new System.Collections.Generic.Dictionary<GemBox.Presentation.TextCharacterFormatData, GemBox.Presentation.TextCharacterFormatData>();

    public FormatCache()
    {
    }

    public void Add(IFormatSource<GemBox.Presentation.ShapeFormatData> source)
    {
        FormatCacheHelper.Register<GemBox.Presentation.ShapeFormatData>(shapeQueue, source, 500, shapeCache, this);
    }

    public void Add(IFormatSource<GemBox.Presentation.TextParagraphFormatData> source)
    {
        FormatCacheHelper.Register<GemBox.Presentation.TextParagraphFormatData>(paragraphQueue, source, 500, paragraphCache, this);
    }

    public void Add(IFormatSource<GemBox.Presentation.TextCharacterFormatData> source)
    {
        FormatCacheHelper.Register<GemBox.Presentation.TextCharacterFormatData>(characterQueue, source, 500, characterCache, this);
    }

    public void Add(IFormatSource<FillFormat2> source)
    {
        FormatCacheHelper.Register<FillFormat2>(fillQueue, source, 500, fillCache, this);
    }

    /// <summary>
    /// Solid, pattern, gradient and picture fill sources go through WrapFill, so they share the
    /// single FillFormat2 queue and cache with plain fill sources.
    /// </summary>
    public void Add(IFormatSource<GemBox.DrawingML.SolidFillFormatData> source)
    {
        FormatCacheHelper.Register<FillFormat2>(fillQueue, WrapFill<GemBox.DrawingML.SolidFillFormatData>(source), 500, fillCache, this);
    }

    public void Add(IFormatSource<GemBox.DrawingML.PatternFillFormatData> source)
    {
        FormatCacheHelper.Register<FillFormat2>(fillQueue, WrapFill<GemBox.DrawingML.PatternFillFormatData>(source), 500, fillCache, this);
    }

    public void Add(IFormatSource<GemBox.DrawingML.GradientFillFormatData> source)
    {
        FormatCacheHelper.Register<FillFormat2>(fillQueue, WrapFill<GemBox.DrawingML.GradientFillFormatData>(source), 500, fillCache, this);
    }

    public void Add(IFormatSource<GemBox.DrawingML.PictureFillFormatData> source)
    {
        FormatCacheHelper.Register<FillFormat2>(fillQueue, WrapFill<GemBox.DrawingML.PictureFillFormatData>(source), 500, fillCache, this);
    }

    /// <summary>
    /// A source that already implements IFormatSource&lt;FillFormat2&gt; is returned as is, which
    /// avoids wrapping it a second time; any other source gets a new adapter.
    /// </summary>
    private static IFormatSource<FillFormat2> WrapFill<TFillFormatData>(IFormatSource<TFillFormatData> source) where TFillFormatData : FillFormat2
    {
        if (source is IFormatSource<FillFormat2> fill)
        {
            return fill;
        }

        IFormatSource<FillFormat2> adapter = new FillFormatAdapter<TFillFormatData>(source);
        return adapter;
    }

    /// <summary>
    /// Lets a source of one specific fill type act as a FillFormat2 source. Reads upcast the inner
    /// value; writes cast back to TFill.
    /// </summary>
    private sealed class FillFormatAdapter<TFill> : IFormatSource<FillFormat2> where TFill : FillFormat2
    {
        private readonly IFormatSource<TFill> inner;

        internal FillFormatAdapter(IFormatSource<TFill> source)
        {
            inner = source;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public FillFormat2 GetValue()
        {
            return inner.GetValue();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetValue(FillFormat2 value)
        {
            // The cast throws InvalidCastException if a non-null value of another fill type is
            // passed; null passes through to the inner source.
            inner.SetValue((TFill)value);
        }
    }
}
internal sealed class ExtendedRecord : BaseRecord
{
    public int Code;

    public int Size;

    public Reference Origin;

    public Reference Target;

    public int Marker;

    /// <summary>
    /// Each field is read from data at a fixed position relative to offset: Code at 0, Size and
    /// Origin at 4, Target and Marker at 12. The base receives offset + 8 as its last argument.
    /// </summary>
    protected internal ExtendedRecord(int type, byte[] data, int offset, int length) : base(type, data, offset, offset + 8)
    {
        Code = ByteReader.ReadInt32(data, offset);
        Size = ByteReader.ReadInt32(data, offset + 4);
        Origin = ByteReader.ReadReference(data, offset + 4);
        Target = ByteReader.ReadReference(data, offset + 12);
        Marker = ByteReader.ReadInt32(data, offset + 12);
    }
}
internal sealed class IndexedRecord : BaseRecord
{
    public int Version;

    public int Reserved;

    public int Count;

    public int[] entries;

    /// <summary>
    /// The header holds three 32-bit values; 16-bit entries follow from offset + 12.
    /// </summary>
    protected internal IndexedRecord(int type, byte[] data, int offset, int length) : base(type, data, offset, offset + 8)
    {
        Version = ByteReader.ReadInt32(data, offset);
        Reserved = ByteReader.ReadInt32(data, offset + 4);
        Count = ByteReader.ReadInt32(data, offset + 8);
        // Counts the whole 2-byte slots left after the header, never below 0. With data.Length 30
        // and offset 0 this gives (30 - 12) / 2 = 9.
        int available = System.Math.Max(0, (data.Length - offset - 12) / 2);
        // Clamps the declared Count to the range 0 to available. With 9 slots, a Count of 20 gives
        // 9 entries and a Count of -1 gives 0.
        int entryCount = Count < 0 ? 0 : System.Math.Min(Count, available);
        entries = new int[entryCount];
        for (int i = 0; i < entryCount; i++)
        {
            // Masking with 65535 reads each 16-bit value as unsigned, so a stored -1 becomes
            // 65535.
            entries[i] = ByteReader.ReadInt16(data, offset + 12 + i * 2) & 65535;
        }
    }

    /// <summary>
    /// Joins table strings with the base text, the declared Count and the number of entries
    /// actually read, which can be smaller than Count.
    /// </summary>
    public override string ToString()
    {
        return new System.Text.StringBuilder(StringTable.Get(-1060705824)).Append(base.ToString()).Append(StringTable.Get(-1060759013)).Append(System.Convert.ToString(Count)).Append(StringTable.Get(-1060758938)).Append(System.Convert.ToString(entries.Length)).Append(StringTable.Get(-1060758928)).Append(']')
            .ToString();
    }

    /// <summary>
    /// Maps the 16-bit range onto 0 to 1: 65535 gives 1.0 and 0 gives 0.0.
    /// </summary>
    public static double ToFraction(int value)
    {
        return value / 65535d;
    }

    /// <summary>
    /// Inverse of ToFraction, rounding half up: 1.0 gives Floor(65535.5) = 65535, and 0.5 gives
    /// Floor(32768.0) = 32768, before the cast to short.
    /// </summary>
    public static short ToShortScaled(double value)
    {
        return (short)System.Math.Floor(value * 65535d + 0.5);
    }

    /// <summary>
    /// Divides by 256, not 65535, so 128 gives 0.5 and 256 gives 1.0.
    /// </summary>
    public static double ToEightBitFraction(int value)
    {
        return value / 256d;
    }

    /// <summary>
    /// Index must be below entries.Length, which the constructor may have clamped below Count.
    /// </summary>
    public int GetEntry(int index)
    {
        return entries[index];
    }
}
/// <summary>
/// Both overloads wrap the factor in FloatValue2 and call Multiply, passing the rectangle through
/// when one is given.
/// </summary>
internal static class ScaleExtensions
{
    public static CacheBase ScaleBy(this CacheBase cache, float factor)
    {
        return cache.Multiply(new FloatValue2(factor));
    }

    public static CacheBase ScaleBy(this CacheBase cache, float factor, BoxRect rect)
    {
        return cache.Multiply(new FloatValue2(factor), rect);
    }
}
/// <summary>
/// Lays out a TextContainer's items as paragraphs. It serves as its own annotation collection and
/// as the root bounded shape, and takes bounds and offsets from the parent it is attached to.
/// </summary>
internal sealed class TextRunLayout : IParagraphStore, AnnotationCollection, IBoundedShape
{
    private TextContainer container;

    private Geometry3 geometry;

    private PaginationEngine engine;

    /// <summary>
    /// Filled by the layout engine through IParagraphStore.SetFonts; GetLines and the width
    /// computation read it.
    /// </summary>
    private System.Collections.Generic.List<BoxElement> elements;

    /// <summary>
    /// Set by ApplyFormatting. It stays true unless the single-run shortcut succeeds, and
    /// GetHeaderRange returns null when it is false.
    /// </summary>
    private bool needsLayout;

    private double computedWidth;

    /// <summary>
    /// An explicit width set through SetWidth. When it is null, GetWidth falls back to
    /// computedWidth.
    /// </summary>
    private double? width;

    private ContentSource source;

    private System.Collections.Generic.List<Annotation4> annotations;

    private Bounds2 frameBounds;

    /// <summary>
    /// GetBounds and GetOuterBounds delegate here, so AttachParent must be called before either is
    /// used.
    /// </summary>
    private IBoundedShape parent;

    private double horizontalOffset;

    private double verticalOffset;

    internal TextRunLayout(TextContainer container, ContentSource source, Geometry3 geometry)
    {
        this.container = container;
        this.geometry = geometry;
        this.source = source;
    }

    internal Bounds2 GetFrameBounds()
    {
        return frameBounds;
    }

    internal void SetFrameBounds(Bounds2 bounds)
    {
        frameBounds = bounds;
    }

    /// <summary>
    /// Offsets are copied once at attach time; later changes to the parent's offsets are not seen.
    /// </summary>
    internal void AttachParent(IBoundedShape shape)
    {
        parent = shape;
        horizontalOffset = shape.GetHorizontalOffset();
        verticalOffset = shape.GetVerticalOffset();
    }

    /// <summary>
    /// Decides whether the content is a single run of blank text that can be laid out with the
    /// default font, and otherwise does a full layout. Either way, it finishes by measuring the
    /// lines.
    /// </summary>
    internal void ApplyFormatting()
    {
        needsLayout = true;
        // The shortcut applies only when the last item is an ElementItem with exactly one
        // FormattedText element. Every element of that text must be a break node of kind None or
        // Blank, or a run of only whitespace. Empty runs pass, because All is true on an empty
        // sequence.
        if (System.Linq.Enumerable.LastOrDefault<LayoutItem>(container.GetItems()) is ElementItem item && item.Elements.GetCount() == 1 && System.Linq.Enumerable.First<TextElement3>(item.Elements) is External.Rendering.DocumentObjectModel.FormattedText text && System.Linq.Enumerable.All<TextElement3>(text.Elements, element =>
        {
            if (element is LayoutNode3 node)
            {
                BreakKind kind = node.Owner();
                bool result;

                if (kind == BreakKind.None || kind == BreakKind.Blank)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }

                return result;
            }

            if (element is TextRun2 run)
            {
                return System.Linq.Enumerable.All<char>(run.GetText(), char.IsWhiteSpace);
            }

            return false;
        }))
        {
            // The original font is kept so it can be restored if the trial layout does not yield a
            // single-item last line.
            Paint2 font = text.Font;
            text.Font = item.GetDefaultFont();
            ItemList3 list = new ItemList3(container);
            list.Add(item);
            engine = new PaginationEngine(this, source, container.GetItems(), true);
            engine.LayoutItems(null);
            // Success means the last line's render info is a Subpath with one item. The default
            // font is then kept and the second layout is skipped.
            if (elements != null && elements.Count > 0 && System.Linq.Enumerable.LastOrDefault<BoxElement>(elements).GetRenderInfo() is Subpath path && path.ItemCount() == 1)
            {
                needsLayout = false;
            }
            else
            {
                text.Font = font;
                needsLayout = true;
            }
        }

        // Runs when the shortcut did not apply or did not succeed, replacing the engine from the
        // trial layout.
        if (needsLayout)
        {
            engine = new PaginationEngine(this, source, container.GetItems(), true);
            engine.LayoutItems(null);
        }

        // Measured from a fresh copy of the lines; before ApplyFormatting runs, computedWidth
        // stays 0.
        computedWidth = BoxElement.ComputeSpan(GetLines(), false);
    }

    public bool ContainsMatchingRun()
    {
        if (annotations != null)
        {
            return annotations.FindIndex(annotation => annotation.IsMatching()) >= 0;
        }

        return false;
    }

    /// <summary>
    /// Before and after are passed by reference to every annotation's selection and are never reset
    /// in between, so each ends up true if any annotation sets it.
    /// </summary>
    public bool CollectRunFlags(int index, out bool before, out bool after)
    {
        before = false;
        after = false;
        if (annotations != null)
        {
            for (int i = 0; i < annotations.Count; i++)
            {
                annotations[i].GetSelection().CollectFlags(index, ref before, ref after);
            }
        }

        return before | after;
    }

    /// <summary>
    /// Returns true at the first inline annotation whose target run kind is neither None nor
    /// Paragraph.
    /// </summary>
    public bool HasNonParagraphContent()
    {
        if (annotations != null)
        {
            for (int i = 0; i < annotations.Count; i++)
            {
                Annotation4 annotation = annotations[i];
                bool matches = annotation.IsInline();

                if (matches)
                {
                    RunKind kind = annotation.GetTarget().GetRun().GetKind();
                    matches = !(kind == RunKind.None || kind == RunKind.Paragraph);
                }

                if (matches)
                {
                    return true;
                }
            }
        }

        return false;
    }

    Geometry3 IParagraphStore.GetGeometry()
    {
        return geometry;
    }

    internal TextContainer GetLayoutSource()
    {
        return container;
    }

    AnnotationCollection IParagraphStore.GetNumbering()
    {
        return this;
    }

    bool IParagraphStore.IsNested()
    {
        return false;
    }

    /// <summary>
    /// An explicit width wins over the measured one; before any layout and without a set width, the
    /// result is 0.
    /// </summary>
    public double GetWidth()
    {
        return width ?? GetComputedWidth();
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetComputedWidth()
    {
        return computedWidth;
    }

    /// <summary>
    /// When layout is needed, the header range takes the frame's left, top and width with
    /// double.MaxValue height, so height never limits it.
    /// </summary>
    Anchor IParagraphStore.GetHeaderRange()
    {
        if (!needsLayout)
        {
            return null;
        }

        return new Bounds2(GetFrameBounds().GetLeft(), GetFrameBounds().GetTop(), GetFrameBounds().GetWidth(), double.MaxValue);
    }

    Anchor IParagraphStore.GetFooterRange()
    {
        return null;
    }

    /// <summary>
    /// A List argument is stored by reference, so later changes to it show here; any other IList is
    /// copied.
    /// </summary>
    void IParagraphStore.SetFonts(System.Collections.Generic.IList<BoxElement> items)
    {
        elements = items as System.Collections.Generic.List<BoxElement> ??
               new System.Collections.Generic.List<BoxElement>(items);
    }

    BreakKind2 IParagraphStore.ResolveRange(AnimationState state)
    {
        return BreakKind2.None;
    }

    /// <summary>
    /// Returns a new copy on every call, and an empty array rather than null before the engine has
    /// supplied lines.
    /// </summary>
    internal BoxElement[] GetLines()
    {
        if (elements != null)
        {
            return elements.ToArray();
        }

        return System.Array.Empty<BoxElement>();
    }

    bool AnnotationCollection.HasAnnotations()
    {
        return annotations != null && annotations.Count > 0;
    }

    /// <summary>
    /// Creates the list on first request so callers can add to it; HasAnnotations does not create
    /// it.
    /// </summary>
    System.Collections.Generic.List<Annotation4> AnnotationCollection.GetAnnotations()
    {
        if (annotations == null)
        {
            annotations = new System.Collections.Generic.List<Annotation4>();
        }

        return annotations;
    }

    Bounds3 AnnotationCollection.AdjustBounds(in Bounds3 bounds, double offset)
    {
        return GeometryOps.AdjustBounds(this, in bounds, offset);
    }

    /// <summary>
    /// Without wrapping in the container, NoFit reports success and no geometry checks run.
    /// </summary>
    bool AnnotationCollection.TryFitBefore(in Bounds3 bounds, bool force, out double? position, out bool moved, out Bounds3 result)
    {
        if (!container.HasWrapping())
        {
            return NoFit(in bounds, out position, out moved, out result);
        }

        return GeometryOps.TryFitBefore(this, in bounds, force, out position, out moved, out result);
    }

    bool AnnotationCollection.TryFitAfter(in Bounds3 bounds, bool force, out double? position, out bool moved, out Bounds3 result)
    {
        if (!container.HasWrapping())
        {
            return NoFit(in bounds, out position, out moved, out result);
        }

        return GeometryOps.TryFitAfter(this, in bounds, force, out position, out moved, out result);
    }

    /// <summary>
    /// Always succeeds with no position, no movement and a default result.
    /// </summary>
    private static bool NoFit(in Bounds3 bounds, out double? position, out bool moved, out Bounds3 result)
    {
        position = null;
        moved = false;
        result = default(Bounds3);
        return true;
    }

    Bounds3 IBoundedShape.GetBounds()
    {
        return parent.GetBounds();
    }

    void IBoundedShape.SetBounds(Bounds3 bounds)
    {
        // Bounds belong to the parent, so setting them here throws NotSupportedException;
        // SetOuterBounds does the same.
        throw new System.NotSupportedException();
    }

    Bounds3 IBoundedShape.GetOuterBounds()
    {
        return parent.GetOuterBounds();
    }

    void IBoundedShape.SetOuterBounds(Bounds3 bounds)
    {
        throw new System.NotSupportedException();
    }

    double IBoundedShape.GetHorizontalOffset()
    {
        return horizontalOffset;
    }

    double IBoundedShape.GetVerticalOffset()
    {
        return verticalOffset;
    }

    bool IBoundedShape.ContainsAnnotation(Annotation4 annotation)
    {
        return false;
    }

    Bounds3 IBoundedShape.GetAnnotationBounds(Annotation4 annotation)
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Returns this layout rather than the parent, so a walk up to the root stops here.
    /// </summary>
    IBoundedShape IBoundedShape.GetRoot()
    {
        return this;
    }
}
internal abstract partial class RecordBase<TRecord> : TypedBase<TRecord> where TRecord : RecordBase<TRecord>, new()
{
    /// <summary>
    /// Stored from the constructor; reservedValue holds the 32-bit value read between the record
    /// type and the body.
    /// </summary>
    private readonly FieldDescriptor<uint> reservedField;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private uint reservedValue;

    protected RecordBase(FieldDescriptor<ushort> typeField, FieldDescriptor<uint> reservedField) : base(typeField)
    {
        this.reservedField = reservedField;
    }

    public virtual uint GetReservedValue()
    {
        return reservedValue;
    }

    /// <summary>
    /// Reads a 16-bit type, then a 32-bit reserved value, then the body; Write emits the same
    /// order, so the two must be changed together.
    /// </summary>
    public override void Read(ExtendedBinaryReader reader)
    {
        SetRecordType(reader.ReadUInt16());
        SetReservedValue(reader.ReadUInt32());
        ReadBody(reader);
    }

    public override void Write(RecordWriter writer)
    {
        writer.Write(GetRecordType());
        writer.Write(GetReservedValue());
        WriteBody(writer);
    }
}
