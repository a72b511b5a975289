/// <summary>
/// Holds several unrelated drawing and document helpers. A metafile move-to record keeps one 16-bit
/// point; it reads and writes it Y first, and when drawn it starts a new figure there. PathList
/// owns an ordered set of path shapes, each pointing back to it through owner. It turns them into
/// geometry or into nested PDF number arrays, rebuilds them from those arrays, and calls the
/// context's Clear2 after every public change. Also here are an SVG writing context, a singleton
/// factory, a tile-set reader that reads a fixed sequence of 16-bit fields, and a font collection
/// keyed by base name that round-trips through XML.
/// </summary>
[External.Wmf.WmfRecord(Type = MetafileRecordType.META_MOVETO, Size = 5u)]
internal sealed class WmfMoveTo : WmfRecord2
{
    private short x;

    private short y;

    /// <summary>
    /// Fields stay zero until ReadFrom or the setters run.
    /// </summary>
    public WmfMoveTo()
    {
    }

    public short GetX()
    {
        return x;
    }

    public void SetX(short a)
    {
        x = a;
    }

    public short GetY()
    {
        return y;
    }

    public void SetY(short a)
    {
        y = a;
    }

    /// <summary>
    /// Convert.ToInt16 rounds to the nearest integer, with halves going to even (2.5 becomes 2, 3.5
    /// becomes 4). It throws OverflowException outside -32768..32767.
    /// </summary>
    public void SetPoint(System.Numerics.Vector2 a)
    {
        SetX(System.Convert.ToInt16(a.X));
        SetY(System.Convert.ToInt16(a.Y));
    }

    public System.Numerics.Vector2 GetPoint()
    {
        return new System.Numerics.Vector2(GetX(), GetY());
    }

    /// <summary>
    /// The record stores Y before X, which matches the metafile MOVETO layout. Its declared size of
    /// 5 words is 3 header words plus 2 coordinate words.
    /// </summary>
    public override void ReadFrom(System.IO.BinaryReader a)
    {
        SetY(a.ReadInt16());
        SetX(a.ReadInt16());
    }

    public override void WriteTo(System.IO.BinaryWriter a)
    {
        // The base class writes its part first, then the two coordinates follow in the same
        // Y-then-X order that ReadFrom expects.
        base.WriteTo(a);
        a.Write(GetY());
        a.Write(GetX());
    }

    protected override void AppendDetails(System.Text.StringBuilder a)
    {
        base.AppendDetails(a);
        a.Append(ResourceStrings.GetString(-1865301132) + GetX().ToString());
        a.Append(ResourceStrings.GetString(-1865301234) + GetY().ToString());
    }

    public override void __nff746b11ce04fafd0e72961b(DrawContext a)
    {
        // The same point both opens a fresh figure on the object returned by cwwa and is passed to
        // cwvt.
        var point = new System.Numerics.Vector2(GetX(), GetY());
        a.cwwa().StartFigure(point, false, false);
        a.cwvt(point);
    }
}
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<PathShape2>))]
internal sealed class PathList : System.Collections.Generic.IList<PathShape2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly IShapeFormatting Context;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.List<PathShape2> paths;

    internal PathList(IShapeFormatting a)
        : this(a, new System.Collections.Generic.List<PathShape2>())
    {
    }

    internal PathList(IShapeFormatting a, System.Collections.Generic.List<PathShape2> b)
    {
        Context = a;
        paths = b;
        paths.ForEach((System.Action<PathShape2>)(c => c.owner = this));
    }

    /// <summary>
    /// The returned sink appends each figure through Add, so every StartFigure triggers
    /// NotifyChanged. It also continues from the current last end point.
    /// </summary>
    internal global::PathBuilder.Figure CreateSink()
    {
        return new PathBuilder(this);
    }

    /// <summary>
    /// The flag picks one of two pairings: true uses GetFill with the Clip flag, false uses
    /// GetOutline with the Fill flag. Stroking follows the Stroke flag in both cases. The inner
    /// builder's EndGeometry mirrors this pairing when writing fill modes back.
    /// </summary>
    internal global::PathBuilder BuildGeometry(in System.Numerics.Matrix3x2 a, bool b) => this.BuildGeometry(a, b ? Context.GetFill() : Context.GetOutline(), PaintModeExtensions.HasFlag(Context.__neb2380d421cabf67a7055462(), b ? PaintTarget.Clip : PaintTarget.Fill), PaintModeExtensions.HasFlag(Context.__neb2380d421cabf67a7055462(), PaintTarget.Stroke));

    /// <summary>
    /// c is passed as each figure's second StartFigure argument. d controls both the per-segment
    /// flags and whether a closed shape is marked closed, because a figure counts as closed only
    /// when the shape is closed and d is true.
    /// </summary>
    internal global::PathBuilder BuildGeometry(in System.Numerics.Matrix3x2 a, FillMode b, bool c, bool d)
    {
        // The matrix goes to ctbs on the figure before any point is added, so it applies to every
        // figure this loop emits.
        global::PathBuilder.Figure e = new global::PathBuilder().csvq().EndGeometry(TypeConversions.InvertFillRule(b)).ctbs(a);

        for (int i = 0; i < paths.Count; i++)
        {
            PathShape2 shape = paths[i];
            e.StartFigure(shape.GetStartPoint().ToVector2(), c, shape.GetIsClosed() && d);
            SegmentList segments = shape.GetSegments();
            for (int j = 0; j < segments.Count; j++)
            {
                PairedValue segment = segments[j];
                // A single-value segment is a straight line to its value. Otherwise GetFirst and
                // GetSecond are the curve's control points and GetValue is its end point.
                if (segment.IsSingle())
                {
                    e.AddLine(segment.GetValue().ToVector2(), d, false);
                }
                else
                {
                    e.AddCurve(segment.GetFirst().ToVector2(), segment.GetSecond().ToVector2(), segment.GetValue().ToVector2(), d, false);
                }
            }
        }

        return e.__n9d2434347907ad9620bdbacc();
    }

    internal global::PathBuilder BuildGeometry(Point2D a, bool b) => this.BuildGeometry(a, b ? Context.GetFill() : Context.GetOutline(), PaintModeExtensions.HasFlag(Context.__neb2380d421cabf67a7055462(), b ? PaintTarget.Clip : PaintTarget.Fill), PaintModeExtensions.HasFlag(Context.__neb2380d421cabf67a7055462(), PaintTarget.Stroke));

    /// <summary>
    /// Same walk as the matrix overload, but each point is converted with VectorTo against a
    /// instead of ToVector2, and no matrix is applied.
    /// </summary>
    internal global::PathBuilder BuildGeometry(Point2D a, FillMode b, bool c, bool d)
    {
        global::PathBuilder.Figure e = new global::PathBuilder().csvq().EndGeometry(TypeConversions.InvertFillRule(b));
        for (int i = 0; i < paths.Count; i++)
        {
            PathShape2 shape = paths[i];
            e.StartFigure(shape.GetStartPoint().VectorTo(a), c, shape.GetIsClosed() && d);
            SegmentList segments = shape.GetSegments();
            for (int j = 0; j < segments.Count; j++)
            {
                PairedValue segment = segments[j];
                if (segment.IsSingle())
                {
                    e.AddLine(segment.GetValue().VectorTo(a), d, false);
                }
                else
                {
                    e.AddCurve(segment.GetFirst().VectorTo(a), segment.GetSecond().VectorTo(a), segment.GetValue().VectorTo(a), d, false);
                }
            }
        }

        return e.__n9d2434347907ad9620bdbacc();
    }

    public int Count =>
        paths.Count;

    public PathShape2 this[int a]
    {
        get => paths[a];
        set
        {
            // Passing the shape already stored at this index throws, because its owner is already
            // this list. The old shape is detached only after validation succeeds.
            ValidateNewShape(value, ResourceStrings.GetString(-1865273197));
            paths[a].owner = null;
            value.owner = this;
            paths[a] = value;
            NotifyChanged();
        }
    }

    public void Add(PathShape2 a)
    {
        ValidateNewShape(a, ResourceStrings.GetString(-1864708831));
        a.owner = this;
        paths.Add(a);
        NotifyChanged();
    }

    /// <summary>
    /// Validation runs before the insert, so a failed insert leaves both the list and the shape
    /// unchanged. An out-of-range index still throws from List.Insert after owner has been set.
    /// </summary>
    public void Insert(int a, PathShape2 b)
    {
        ValidateNewShape(b, ResourceStrings.GetString(-1864708831));
        b.owner = this;
        paths.Insert(a, b);
        NotifyChanged();
    }

    public void RemoveAt(int a)
    {
        // The owner is cleared before removal, so the shape can later be added to any list.
        paths[a].owner = null;
        paths.RemoveAt(a);
        NotifyChanged();
    }

    public bool Remove(PathShape2 a)
    {
        // IndexOf returns -1 for null or foreign shapes without searching.
        int index = IndexOf(a);
        if (index >= 0)
        {
            RemoveAt(index);
            NotifyChanged();
            return true;
        }

        return false;
    }

    /// <summary>
    /// NotifyChanged fires only when something was actually removed.
    /// </summary>
    public void Clear()
    {
        if (paths.Count > 0)
        {
            paths.ForEach((System.Action<PathShape2>)(a => a.owner = null));
            paths.Clear();
            NotifyChanged();
        }
    }

    public bool Contains(PathShape2 a) =>
        a?.owner == this;

    public int IndexOf(PathShape2 a)
    {
        if (a?.owner == this)
        {
            return paths.IndexOf(a);
        }

        return -1;
    }

    public void CopyTo(PathShape2[] a, int b)
    {
        paths.CopyTo(a, b);
    }

    public System.Collections.Generic.IEnumerator<PathShape2> GetEnumerator() =>
        paths.GetEnumerator();

    /// <summary>
    /// When byiy reports true, no shape is touched and no notification is raised.
    /// </summary>
    public void Transform(Matrix a)
    {
        if (a.byiy())
        {
            return;
        }

        for (int i = 0, n = paths.Count; i < n; i++)
        {
            paths[i].Transform(a);
        }

        NotifyChanged();
    }

    /// <summary>
    /// Rejects null with ArgumentNullException and an owned shape with ArgumentException, using b
    /// as the parameter name in both.
    /// </summary>
    private static void ValidateNewShape(PathShape2 a, string b)
    {
        if (a is null)
        {
            throw new System.ArgumentNullException(b);
        }

        if (a.owner is not null)
        {
            throw new System.ArgumentException(ResourceStrings.GetString(-1864708845), b);
        }
    }

    private void NotifyChanged()
    {
        Context.Clear2();
    }

    /// <summary>
    /// Internal bulk path: it attaches the given shapes without ownership checks and raises no
    /// notification.
    /// </summary>
    internal void AppendFigures(System.Collections.Generic.List<PathShape2> a)
    {
        a.ForEach(AttachOwner);
        paths.AddRange(a);
    }

    /// <summary>
    /// The shapes keep their order and are appended after the target's existing shapes. This list
    /// ends empty, and neither list is notified.
    /// </summary>
    internal void MoveFiguresTo(PathList a)
    {
        paths.ForEach(b => b.owner = a);
        a.paths.AddRange(paths);
        paths.Clear();
    }

    internal System.Collections.Generic.List<PathShape2> CloneFigures()
    {
        var clones = new System.Collections.Generic.List<PathShape2>(paths.Count);
        for (int i = 0; i < paths.Count; i++)
        {
            clones.Add(paths[i].Clone());
        }

        return clones;
    }

    bool System.Collections.Generic.ICollection<PathShape2>.IsReadOnly =>
        false;

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
        GetEnumerator();

    /// <summary>
    /// The builder's CloseFigure, AddLine and AddCurve all go through here, so they throw
    /// InvalidOperationException until StartFigure has added a shape.
    /// </summary>
    internal PathShape2 GetLast()
    {
        if (paths.Count == 0)
        {
            throw new System.InvalidOperationException(ErrorFactory.cfdh(Context.GetType().Name));
        }

        return paths[paths.Count - 1];
    }

    internal bool HasSegments() =>
        paths.Exists(a => a.GetSegments().zqr());

    /// <summary>
    /// Capacity is preset to the array length because one shape is parsed per element.
    /// </summary>
    internal static PathList FromArray(IShapeFormatting a, PdfArray b, bool c)
    {
        var list = new PathList(a, new System.Collections.Generic.List<PathShape2>(b.Count));
        list.FromArray(b, c);
        return list;
    }

    internal void FromArray(PdfArray a, bool b)
    {
        // Old shapes are detached first so they are not left pointing at this list after being
        // dropped. No notification is raised.
        paths.ForEach(c => c.owner = null);
        paths.Clear();
        for (int i = 0; i < a.Count; i++)
        {
            // Each element is cast to PdfArray, and the cast throws InvalidCastException if the
            // element has another type.
            paths.Add(PathShape2.btyh((PdfArray)ArrayAccessor.cxvy(a, i, PathShape2.defaultArrayType), b));
        }

        // Owners are set only after every element has parsed.
        paths.ForEach(AttachOwner);
    }

    internal PdfArray ToArray()
    {
        var array = PdfArray.cdkw(paths.Count);
        for (int i = 0; i < paths.Count; i++)
        {
            array.Add(paths[i].ToPathData());
        }

        return array;
    }

    internal static PathList FromPathData(IShapeFormatting a, PdfArray b, bool c)
    {
        var list = new PathList(a, new System.Collections.Generic.List<PathShape2>(b.Count));
        list.FromPathData(b, c);
        return list;
    }

    /// <summary>
    /// Mirrors FromArray but parses each element with btyj instead of btyh.
    /// </summary>
    internal void FromPathData(PdfArray a, bool b)
    {
        paths.ForEach(c => c.owner = null);
        paths.Clear();
        for (int i = 0; i < a.Count; i++)
        {
            paths.Add(PathShape2.btyj((PdfArray)ArrayAccessor.cxvy(a, i, PathShape2.defaultArrayType), b));
        }

        paths.ForEach(AttachOwner);
    }

    /// <summary>
    /// Emits one flat number array per figure. Example: a closed figure starting at (0,0) with
    /// lines to (1,0) and (1,1) becomes [0 0 1 0 1 1 0 0], because ClosePath repeats the start
    /// point.
    /// </summary>
    internal PdfArray ToPathData(double a)
    {
        var writer = new PathDataWriter(a);
        for (int i = 0; i < paths.Count; i++)
        {
            PathShape2 shape = paths[i];
            writer.MoveTo(shape.GetStartPoint().ToVector2());
            SegmentList segments = shape.GetSegments();
            for (int j = 0; j < segments.Count; j++)
            {
                PairedValue segment = segments[j];
                if (segment.IsSingle())
                {
                    writer.LineTo(segment.GetValue().ToVector2());
                }
                else
                {
                    writer.AddCurve(segment.GetFirst().ToVector2(), segment.GetSecond().ToVector2(), segment.GetValue().ToVector2());
                }
            }

            if (shape.GetIsClosed())
            {
                writer.ClosePath();
            }
        }

        return writer.GetPathData();
    }

    private void AttachOwner(PathShape2 a)
    {
        a.owner = this;
    }

    /// <summary>
    /// Writes geometry calls back into the owning PathList. The base field ctbm is kept at the
    /// latest point written.
    /// </summary>
    private sealed class PathBuilder : global::PathBuilder.GeometrySinkBase
    {
        private readonly PathList pathList;

        public PathBuilder(PathList a)
        {
            pathList = a;
            // Seeding ctbm with the last figure's end point lets drawing continue from where the
            // existing path stops. With an empty list, ctbm stays at its default.
            if (pathList.Count > 0)
            {
                ctbm = pathList.GetLast().GetEndPoint().ToVector2();
            }
        }

        public override global::PathBuilder.Figure EndGeometry(FillRule a)
        {
            var mode = TypeConversions.ToFillRule(a);
            // Fill mode is written into the outline slot and Clip into the fill slot, matching the
            // pairing BuildGeometry reads.
            if (PaintModeExtensions.HasFlag(pathList.Context.__neb2380d421cabf67a7055462(), PaintTarget.Fill))
            {
                pathList.Context.SetOutline(mode);
            }

            if (PaintModeExtensions.HasFlag(pathList.Context.__neb2380d421cabf67a7055462(), PaintTarget.Clip))
            {
                pathList.Context.SetFill(mode);
            }

            return this;
        }

        public override global::PathBuilder.Figure StartFigure(System.Numerics.Vector2 a, bool b = true, bool c = false)
        {
            ctbm = a;
            // The b argument is ignored, and c is passed to the new shape's constructor.
            pathList.Add(new PathShape2(TypeConversions.ToPoint(ctbm), c));

            return this;
        }

        public override global::PathBuilder.Figure CloseFigure()
        {
            // CloseFigure resets ctbm to the default vector and marks the last shape as closed.
            ctbm = default;
            pathList.GetLast().SetIsClosed(true);
            return this;
        }

        public override global::PathBuilder.Figure AddLine(System.Numerics.Vector2 a, bool b = true, bool c = false)
        {
            ctbm = a;
            pathList.GetLast().GetSegments().Add(new PairedValue(TypeConversions.ToPoint(ctbm)));
            return this;
        }

        public override global::PathBuilder.Figure AddCurve(System.Numerics.Vector2 a, System.Numerics.Vector2 b, System.Numerics.Vector2 c, bool d = true, bool e = false)
        {
            ctbm = c;
            pathList.GetLast().GetSegments().Add(new PairedValue(TypeConversions.ToPoint(a), TypeConversions.ToPoint(b), TypeConversions.ToPoint(ctbm)));
            return this;
        }
    }

    /// <summary>
    /// Singleton for lists that have no real formatting. Every member except Clear2 throws
    /// NotSupportedException, so list edits work but the flag-based BuildGeometry overloads throw.
    /// </summary>
    internal sealed class UnsupportedContext : IShapeFormatting
    {
        private UnsupportedContext()
        {
        }

        public static readonly UnsupportedContext Instance = new UnsupportedContext();

        public PaintTarget __neb2380d421cabf67a7055462()
        {
            throw new System.NotSupportedException();
        }

        public FillMode GetOutline()
        {
            throw new System.NotSupportedException();
        }

        public void SetOutline(FillMode a)
        {
            throw new System.NotSupportedException();
        }

        public FillMode GetFill()
        {
            throw new System.NotSupportedException();
        }

        public void SetFill(FillMode a)
        {
            throw new System.NotSupportedException();
        }

        public LineCapStyle GetShadow()
        {
            throw new System.NotSupportedException();
        }

        public void Clear2()
        {
        }
    }

    /// <summary>
    /// Collects figures into a PdfArray of per-figure arrays. currentFigure is null until the first
    /// MoveTo, so ClosePath or LineTo called before it throws.
    /// </summary>
    private sealed class PathDataWriter : global::PathBuilder.PathDataSinkBase
    {
        private readonly PdfArray pathData;

        private PdfArray currentFigure;

        private System.Numerics.Vector2 startPoint;

        /// <summary>
        /// The base constructor receives a.
        /// </summary>
        public PathDataWriter(double a)
            : base(a)
        {
            pathData = PdfArray.cdkw();
        }

        public PdfArray GetPathData()
        {
            return pathData;
        }

        public override global::PathBuilder.Figure MoveTo(System.Numerics.Vector2 a, bool b = true, bool c = false)
        {
            startPoint = a;
            ctbm = a;
            // The figure array is added to pathData before it is filled, so later appends show up
            // in the result.
            pathData.Add(currentFigure = PdfArray.cdkw(4));
            currentFigure.Add(NumericObject.Create(a.X));
            currentFigure.Add(NumericObject.Create(a.Y));
            return this;
        }

        public override global::PathBuilder.Figure ClosePath()
        {
            // Closing appends the figure's start point again and makes it the current point.
            // startPoint is then reset to default.
            ctbm = startPoint;
            startPoint = default;
            currentFigure.Add(NumericObject.Create(ctbm.X));
            currentFigure.Add(NumericObject.Create(ctbm.Y));
            return this;
        }

        public override global::PathBuilder.Figure LineTo(System.Numerics.Vector2 a, bool b = true, bool c = false)
        {
            ctbm = a;
            currentFigure.Add(NumericObject.Create(a.X));
            currentFigure.Add(NumericObject.Create(a.Y));
            return this;
        }
    }
}
/// <summary>
/// Shared state for one SVG write: the XML writer, an id prefix, sizing options, font resources, a
/// pixels-per-point factor, pending bounds, and a set of used ids.
/// </summary>
internal sealed class SvgContext
{
    /// <summary>
    /// Counter behind NextId. It starts at 0 and is never reset.
    /// </summary>
    private int nextId;

    private readonly System.Xml.XmlWriter writer;

    private readonly string idPrefix;

    private readonly SizeD options;

    private readonly IFontWriter resources;

    private readonly double pixelsPerPoint;

    private readonly System.Collections.Generic.List<Bounds> pendingItems = new System.Collections.Generic.List<Bounds>();
    /// <summary>
    /// Uses ordinal comparison, so ids that differ only in case are treated as different.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<string> usedIds = new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal);

    /// <summary>
    /// The default factor 1.3333333333333333 equals 4/3.
    /// </summary>
    internal SvgContext(System.Xml.XmlWriter a, string b, SizeD c, IFontWriter d, double e = 1.3333333333333333)
    {
        writer = a;
        idPrefix = b;
        options = c;
        resources = d;
        pixelsPerPoint = e;
    }

    internal System.Xml.XmlWriter GetXmlWriter()
    {
        return writer;
    }

    internal string GetIdPrefix()
    {
        return idPrefix;
    }

    internal SizeD GetOptions()
    {
        return options;
    }

    internal IFontWriter GetResources()
    {
        return resources;
    }

    internal double GetPixelsPerPoint()
    {
        return pixelsPerPoint;
    }

    internal System.Collections.Generic.List<Bounds> GetPendingItems()
    {
        return pendingItems;
    }

    internal System.Collections.Generic.HashSet<string> GetUsedIds()
    {
        return usedIds;
    }

    /// <summary>
    /// Post-increment makes the first id end in 0, then 1, and so on. Invariant culture keeps the
    /// digits the same in every locale.
    /// </summary>
    internal string NextId()
    {
        return ResourceStrings.GetString(-1864924592) + nextId++.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    internal void WriteFragment(System.Xml.XmlWriter a, string b)
    {
        // When any pending items or used ids exist, the markup is handed to SvgLayoutRewriter.
        // Only otherwise is it copied unchanged.
        if (GetPendingItems().Count != 0 || GetUsedIds().Count != 0)
        {
            new SvgLayoutRewriter(this).WriteProcessedSvg(a, b);
            return;
        }

        var textReader = new System.IO.StringReader(b);
        var settings = new System.Xml.XmlReaderSettings();
        // Fragment conformance accepts several top-level nodes or bare text instead of requiring
        // one root element.
        settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;

        using var reader = System.Xml.XmlReader.Create(textReader, settings);
        // The first Read moves onto the first node. Each WriteNode copies a node and moves past
        // it, so the loop ends at EOF. An empty string writes nothing.
        reader.Read();
        while (!reader.EOF)
        {
            a.WriteNode(reader, false);
        }
    }
}
internal sealed class ItemReference
{
    private readonly Reference reference;

    private readonly string name;

    internal ItemReference(Reference a, string b)
    {
        reference = a;
        name = b;
    }

    public Reference GetReference()
    {
        return reference;
    }

    public string GetName()
    {
        return name;
    }

    public override string ToString()
    {
        // The null format provider means the resource format string is applied with the current
        // culture.
        return GetReference().ToString() + string.Format(null, ResourceStrings.GetString(-1865086219), GetName());
    }
}
/// <summary>
/// Stateless singleton. Its string members return resource text, and its two creation methods
/// return a new ImageEncoder or LayerItem on each call.
/// </summary>
internal sealed class DefaultFactory : FactoryBase<ImageEncoder, LayerItem>, IProducer<ImageEncoder>, ICatalog, IAnnotated
{
    private DefaultFactory()
    {
    }

    private static readonly DefaultFactory instance = new DefaultFactory();
    public static DefaultFactory GetInstance()
    {
        return instance;
    }

    public string __nc642ffeab99186602cc3bc47()
    {
        return ResourceStrings.GetString(-1865280403);
    }

    public string GetDisplayName()
    {
        return ResourceStrings.GetString(-1865278036);
    }

    public System.Collections.Generic.IEnumerable<string> __nbce5d129b3e99e546e939f87()
    {
        return ResourceNames.auod;
    }

    public System.Collections.Generic.IEnumerable<string> GetReservedNames()
    {
        return ResourceNames.auoe;
    }

    public ImageEncoder __n1045af1bc5b44f757cbac58a()
    {
        return new ImageEncoder();
    }

    public LayerItem CreateContent()
    {
        return new LayerItem();
    }
}
/// <summary>
/// Reads tile dimensions and a count from the segment input and cuts one wide table into
/// equal-width tiles. Build must run before GetTiles or GetTileCount return anything useful.
/// </summary>
internal sealed class TileSetBuilder : BuilderBase
{
    private readonly ParameterStore parameters = new ParameterStore();
    private int tileWidth;

    private int tileHeight;

    private int decodedCount;

    private ExternalTable[] tiles;

    private int tileCount;

    public TileSetBuilder(SegmentReader2 a)
        : base(a)
    {
    }

    /// <summary>
    /// Read order matters: one parameter short, then width, then height, then a four-short header.
    /// Each read consumes input for the next one.
    /// </summary>
    public override void Build()
    {
        ReadParameters();
        tileWidth = InputReader.awwh();
        tileHeight = InputReader.awwh();
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865164183) + tileWidth.ToString() + ResourceStrings.GetString(-1865164216) + tileHeight.ToString());
        }

        short[] header = new short[4];
        InputReader.awwh(header);
        decodedCount = ArrayDecoder.atqb(header);
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865164098) + decodedCount.ToString());
        }

        // Enabled only when the stored value is exactly 1.
        bool isEnabled = parameters.aeds(ResourceStrings.GetString(-1865164280)) is 1;
        int level = parameters.aeds(ResourceStrings.GetString(-1865164165));
        if (!isEnabled)
        {
            DiagnosticSink.aoef(level, null);
            DiagnosticSink.aoeh();
        }

        // The first X offset depends on tileWidth, so these arrays must be built after the width
        // is read.
        var offsetsX = new short[] { (short)-tileWidth, -3, 2, -2 };
        var offsetsY = new short[] { 0, -1, -2, -2 };
        // The table holds decodedCount + 1 tiles side by side. Example: with decodedCount 2 and
        // width 8, the table is 24 wide and the tiles start at 0, 8 and 16.
        tileCount = decodedCount + 1;
        var table = new ExternalTable(tileCount * tileWidth, tileHeight, DiagnosticSink, PixelFormat, TileOptions);
        table.bddk(0);
        table.bddg(isEnabled, level, false, false, null, offsetsX, offsetsY, ScaleConfig.agno() - 7);
        var result = new ExternalTable[tileCount];
        // offset advances by tileWidth per iteration, so each slice begins where the previous one
        // ends.
        for (int i = 0, offset = 0; i < tileCount; i++, offset += tileWidth)
        {
            result[i] = table.bddq(offset, 0L, tileWidth, tileHeight);
        }

        tiles = result;
    }

    /// <summary>
    /// Null until Build has run.
    /// </summary>
    public ExternalTable[] GetTiles() =>
        tiles;

    private void ReadParameters()
    {
        short value = InputReader.awwh();
        parameters.__n7bc23fd78d384bf612f96f22(value);
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865164116) + value.ToString());
        }
    }

    public ParameterStore GetParameters() => this.parameters;

    public int GetTileCount() => this.tileCount;
}
/// <summary>
/// Font entries keyed by base name. The key comparer is Ordinal or OrdinalIgnoreCase depending on
/// the document's brdk().cved() setting.
/// </summary>
internal sealed class NamedItemCollection2 : System.Collections.ObjectModel.KeyedCollection<string, FontKey4>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly DocumentModel3 document;

    /// <summary>
    /// The threshold of 10 means KeyedCollection builds its lookup dictionary only once the count
    /// exceeds 10. Until then, TryGetItem scans Items.
    /// </summary>
    internal NamedItemCollection2(DocumentModel3 a) : base((System.Collections.Generic.IEqualityComparer<string>)(a.brdk().cved() ? System.StringComparer.Ordinal : System.StringComparer.OrdinalIgnoreCase), 10)
    {
        document = a;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public new FontKey4 this[string a] =>
        a is not null && TryGetItem(a, out var item) ? item : null;

    public FontKey4 GetOrAdd(string a, ResourceEntry b)
    {
        return GetOrAdd((string)null, a, b);
    }

    public FontKey4 GetOrAdd(string a, string b, ResourceEntry c)
    {
        // Resolves the third key part from the document and the entry through behr, and builds the
        // key with the flag false. The string overloads pass true.
        return GetOrAdd(a, b, FontNameResolver2.behr(document.__nc642ffeab99186602cc3bc47(), c.__nc642ffeab99186602cc3bc47()), false);
    }

    public FontKey4 GetOrAdd(string a, string b)
    {
        return GetOrAdd((string)null, a, b, true);
    }

    public FontKey4 GetOrAdd(string a, string b, string c)
    {
        return GetOrAdd(a, b, c, true);
    }

    public FontKey4 GetOrAdd(string a, string b, string c, bool d)
    {
        _ = document.brdk();
        // Matching uses the composite key from BuildKey, not the base name. This scan is linear
        // even when the dictionary exists.
        var item = System.Linq.Enumerable.FirstOrDefault(Items, i => i.GetKey() == FontKey4.BuildKey(document.__nc642ffeab99186602cc3bc47(), b, c, d));
        if (item == null)
        {
            // Without an explicit name, numbering starts from Count + 1 and moves up past any
            // taken name. An explicit name that is already used makes AddItem throw
            // ArgumentException.
            item = new FontKey4(document, a ?? GenerateUniqueName(this.Count + 1), b, c, d);
            AddItem(item);
        }

        return item;
    }

    /// <summary>
    /// Family names are compared with ==, which is ordinal and case-sensitive whatever the key
    /// comparer is.
    /// </summary>
    public System.Collections.Generic.IEnumerable<FontKey4> WhereNamed(string a) =>
        System.Linq.Enumerable.Where(this, c => c.GetFamilyName() == a);

    public FontKey4 FindByName(string a) =>
        System.Linq.Enumerable.FirstOrDefault(this, b => b.GetFamilyName() == a);

    /// <summary>
    /// Throws InvalidOperationException when more than one entry has the family name.
    /// </summary>
    public FontKey4 FindSingleByName(string a) =>
        System.Linq.Enumerable.SingleOrDefault(WhereNamed(a));

    public void RemoveByName(string a)
    {
        // ToList copies the matches first, so removing items does not modify the sequence being
        // enumerated.
        foreach (FontKey4 item in System.Linq.Enumerable.ToList(WhereNamed(a)))
        {
            Remove(item.GetBaseName());
        }
    }

    /// <summary>
    /// Example: with base names ending in 3 and 4 taken and a = 3, the loop moves to 4 and then
    /// returns 5. The check uses the collection's comparer, so case is ignored when that comparer
    /// ignores it.
    /// </summary>
    public string GenerateUniqueName(int a)
    {
        var name = ResourceStrings.GetString(-1865388873) + a.ToString();
        while (System.Linq.Enumerable.Any(Items, c => Comparer.Equals(c.GetBaseName(), name)))
        {
            name = ResourceStrings.GetString(-1865388873) + (++a).ToString();
        }

        return name;
    }

    protected override string GetKeyForItem(FontKey4 a) =>
        a.GetBaseName();

    internal void AddItem(FontKey4 a)
    {
        // Goes through InsertItem so the key index stays in step with the list. A duplicate base
        // name throws ArgumentException.
        InsertItem(Count, a);
    }

    public bool TryGetItem(string a, out FontKey4 b)
    {
        if (Dictionary is not null)
        {
            return Dictionary.TryGetValue(a, out b);
        }

        foreach (FontKey4 item in Items)
        {
            // This fallback matches the dictionary's behaviour because both use the same comparer.
            if (Comparer.Equals(GetKeyForItem(item), a))
            {
                b = item;
                return true;
            }
        }

        b = null;
        return false;
    }

    /// <summary>
    /// Reads entries only when the root passes both checks against expected strings, and each child
    /// is filtered the same way. Items are appended to existing ones, not replacing them.
    /// </summary>
    internal void LoadFromXml(XmlNodeCursor a)
    {
        if (a.GetChildren().attm() == ResourceStrings.GetString(-1865392103) && (string)a.GetChildren() == ResourceStrings.GetString(-1865389553))
        {
            using (var nodes = a.GetNodes())
            {
                while (nodes.MoveNext())
                {
                    XmlNodeCursor node = nodes.Current;
                    if (node.GetChildren().attm() == ResourceStrings.GetString(-1865392103) && (string)node.GetChildren() == ResourceStrings.GetString(-1865389445))
                    {
                        AddItem(new FontKey4(document,
                            node[ResourceStrings.GetString(-1865392058)],
                            node[ResourceStrings.GetString(-1865392051)],
                            node[ResourceStrings.GetString(-1865389440)],
                            node[ResourceStrings.GetString(-1865391965)] == ResourceStrings.GetString(-1865391982)));
                    }
                }
            }
        }
    }

    internal void SaveToStream(System.IO.Stream a)
    {
        // The using declaration disposes the wrapper once WriteXml returns.
        using var writer = XmlWriterWrapper.Create(a, null);
        WriteXml(writer);
    }

    internal void WriteXml(XmlWriterWrapper a)
    {
        a.WriteXmlDeclaration(ResourceStrings.GetString(-1865059620), ResourceStrings.GetString(-1865060303), true);
        using (a.WriteStartElement(ResourceStrings.GetString(-1865389553), ResourceStrings.GetString(-1865392103)))
        {
            // Children are written in collection order, and LoadFromXml rebuilds them in that
            // order.
            foreach (var i in this)
            {
                using (a.WriteStartElement(ResourceStrings.GetString(-1865389445)))
                {
                    a.WriteAttribute(ResourceStrings.GetString(-1865392058), i.GetBaseName());
                    a.WriteAttribute(ResourceStrings.GetString(-1865392051), i.GetFamilyName());
                    a.WriteAttribute(ResourceStrings.GetString(-1865389440), i.GetVariant());
                    // The flag attribute is written only for vertical items. Omitting it reads
                    // back as false.
                    if (i.IsVertical())
                    {
                        a.WriteAttribute(ResourceStrings.GetString(-1865391965), ResourceStrings.GetString(-1865391982));
                    }
                }
            }
        }
    }
}
