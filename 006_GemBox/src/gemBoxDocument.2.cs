/// <summary>
/// Draws text underlines in single, double, wavy and double-wavy styles: a first run covers the
/// stored bounds, and each extra segment extends the line to the right with its own shape and
/// width, carrying any dash pattern across the joins. Draw picks one routine per style, and those
/// routines share no state beyond the arguments passed in. Alongside it, a PDF dictionary wrapper
/// reads and writes a file path entry and registers a factory for wrapping existing dictionaries. A
/// singleton exposes two strings, two string sets and a jtl factory, a BinaryReader subclass
/// forwards IValueReader calls to its base reader, and an options class validates and stores a
/// minimum/maximum pair, a label and a resolution.
/// </summary>
internal readonly struct UnderlineDecoration {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly UnderlineDecoration.DecorationSegment[] segments;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Pen2 pen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FillKind2 kind;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Bounds bounds;

    public UnderlineDecoration(Pen2 pen, FillKind2 kind, Bounds bounds, UnderlineDecoration.DecorationSegment[] segments) {
        this.pen = pen;
        this.kind = kind;
        this.bounds = bounds;
        this.segments = segments;
    }

    /// <summary>
    /// Double divides thickness by four, so thickness 2 at scale 1.5 gives 0.75. Both wavy styles
    /// ignore thickness and return 0.2 times scale, so scale 10 gives 2. Every other style returns
    /// thickness times scale.
    /// </summary>
    internal static double ScaleForStyle(FillKind2 style, double thickness, double scale) {
        switch (style) {
        case FillKind2.Double:
            return thickness / 4d * scale;
        case FillKind2.Wavy:
        case FillKind2.WavyDouble:
            return 0.2 * scale;
        default:
            return thickness * scale;
        }
    }

    public Pen2 GetTextStyle() {
        return pen;
    }

    public FillKind2 GetStyle() {
        return kind;
    }

    public Bounds GetBounds() {
        return bounds;
    }

    /// <summary>
    /// Returns without drawing when chaf on the pen is true, or for any style other than the four
    /// listed. The single and double routines apply origin to their bounds through baiz, while the
    /// wavy routine applies it through a translation.
    /// </summary>
    internal void Draw(DrawingContextBase context, System.Numerics.Vector2 origin) {
        if (GetTextStyle().chaf()) {
            return;
        }
        switch (GetStyle()) {
        default:
            return;
        case FillKind2.Single:
            DrawSingle(context, origin, GetTextStyle(), GetBounds(), segments);
            return;
        case FillKind2.Double:
            DrawDouble(context, origin, GetTextStyle(), GetBounds(), segments);
            return;
        case FillKind2.Wavy:
            DrawWavy(context, origin, false, GetTextStyle(), GetBounds(), segments);
            return;
        case FillKind2.WavyDouble:
            DrawWavy(context, origin, true, GetTextStyle(), GetBounds(), segments);
            return;
        }
    }

    private static void DrawSingle(DrawingContextBase context, System.Numerics.Vector2 origin, Pen2 pen, Bounds area, UnderlineDecoration.DecorationSegment[] parts) {
        area.baiz(origin.X, origin.Y);
        int rectIndex;
        System.Numerics.Vector2 end;
        int lineIndex;
        System.Numerics.Vector2 start;
        // An empty chak pattern means solid strokes; this flag and the cap kind together choose
        // between stroking lines and filling rectangles.
        bool noDashes = pen.chak().IsEmpty();
        double y;
        bool dashed;
        double dashTotal;
        // A dash pattern or a non-flat cap needs a stroked line, so this branch draws along the
        // vertical middle of the bounds. A plain flat pen fills the bounds as rectangles instead.
        if (!noDashes || pen.chah() != CapKind.Flat) {
            // y is bahw plus half of baia, so bahw 10 and baia 2 give a line at y 11.
            y = area.bahw() + area.baia() / 2d;
            start = PolygonGeometry2.CreateVector(area.bahu(), y);
            end = PolygonGeometry2.CreateVector(area.bahu() + area.bahy(), y);
            context.DrawLine(pen, start, end);
            if (parts != null) {
                dashed = !noDashes;
                dashTotal = (dashed ? pen.chak().GetTotal() : 0.0);
                // Each segment starts where the previous piece ended, so the pieces form one
                // continuous line to the right of the first run.
                for (lineIndex = 0; lineIndex < parts.Length; lineIndex++) {
                    UnderlineDecoration.DecorationSegment segment = parts[lineIndex];
                    // The pen is rebuilt from the segment's shape before every piece, and each
                    // piece starts from the pen left by the one before.
                    pen = pen.chal(segment.GetShape());
                    if (dashed) {
                        WeightedVector dash = pen.chak();
                        // Moves the dash phase forward by the previous piece's length, measured in
                        // multiples of chae, so the pattern continues across the join. Example:
                        // start 0, end 12, chae 2, old scale 1 and total 4 give (6 - (0 - 1)) % 4
                        // = 3.
                        pen = pen.chao(dash.WithScale((end.X / pen.chae() - (start.X / pen.chae() - dash.GetScale())) % dashTotal));
                    }
                    // start and end still hold the previous piece here, so the phase above must be
                    // computed before they move.
                    start.X = end.X;
                    end.X += (float)segment.GetWidth();
                    context.DrawLine(pen, start, end);
                }
            }
        } else {
            // The first run is filled with chad from the pen and has no outline pen; the later
            // rectangles are filled with each segment's shape.
            context.DrawRectangle(pen.chad(), default(Pen2), area);
            if (parts != null) {
                for (rectIndex = 0; rectIndex < parts.Length; rectIndex++) {
                    UnderlineDecoration.DecorationSegment part = parts[rectIndex];
                    // bahv must move the left edge to the old right edge before bahz replaces the
                    // width; swapping the two calls would shift by the new width instead.
                    area.bahv(area.bahu() + area.bahy());
                    area.bahz(part.GetWidth());
                    context.DrawRectangle(part.GetShape(), default(Pen2), area);
                }
            }
        }
    }

    private static void DrawDouble(DrawingContextBase context, System.Numerics.Vector2 origin, Pen2 pen, Bounds area, UnderlineDecoration.DecorationSegment[] parts) {
        area.baiz(origin.X, origin.Y);
        double right;
        double left;
        double width;
        double lineStart;
        double thickness;
        int rectIndex;
        double upperY;
        double lowerY;
        int lineIndex;
        bool noDashes = pen.chak().IsEmpty();
        double upperTop;
        double lowerTop;
        double halfThickness;
        double dashTotal;
        // Flat branch: two rectangles, each chae thick, one at the top of the bounds and one
        // ending at the bottom. With bahw 10, baia 6 and chae 1, they start at y 10 and y 15.
        if (noDashes && pen.chah() == CapKind.Flat) {
            left = area.bahu();
            upperTop = area.bahw();
            lowerTop = area.bahw() + area.baia() - pen.chae();
            width = area.bahy();
            thickness = pen.chae();
            context.DrawRectangle(pen.chad(), default(Pen2), new Bounds(left, upperTop, width, thickness));
            context.DrawRectangle(pen.chad(), default(Pen2), new Bounds(left, lowerTop, width, thickness));
            if (parts != null) {
                for (rectIndex = 0; rectIndex < parts.Length; rectIndex++) {
                    UnderlineDecoration.DecorationSegment part = parts[rectIndex];
                    // left advances by the previous width before width is replaced, which keeps
                    // the rectangles touching edge to edge.
                    left += width;
                    width = part.GetWidth();
                    context.DrawRectangle(part.GetShape(), default(Pen2), new Bounds(left, upperTop, width, thickness));
                    context.DrawRectangle(part.GetShape(), default(Pen2), new Bounds(left, lowerTop, width, thickness));
                }
            }
        } else {
            lineStart = area.bahu();
            right = area.bahu() + area.bahy();
            // Line centres sit half a pen width inside the bounds, so bahw 10, baia 6 and chae 1
            // give strokes at y 10.5 and y 15.5.
            halfThickness = pen.chae() / 2.0;
            upperY = area.bahw() + halfThickness;
            lowerY = area.bahw() + area.baia() - halfThickness;
            context.DrawLine(pen, PolygonGeometry2.CreateVector(lineStart, upperY), PolygonGeometry2.CreateVector(right, upperY));
            context.DrawLine(pen, PolygonGeometry2.CreateVector(lineStart, lowerY), PolygonGeometry2.CreateVector(right, lowerY));
            if (parts != null) {
                dashTotal = (noDashes ? 0.0 : pen.chak().GetTotal());
                for (lineIndex = 0; lineIndex < parts.Length; lineIndex++) {
                    UnderlineDecoration.DecorationSegment segment = parts[lineIndex];
                    pen = pen.chal(segment.GetShape());
                    if (!noDashes) {
                        WeightedVector dash = pen.chak();
                        // Same dash phase carry as in the single routine, using the previous
                        // piece's lineStart and right before they are advanced below.
                        pen = pen.chao(dash.WithScale((right / pen.chae() - (lineStart / pen.chae() - dash.GetScale())) % dashTotal));
                    }
                    lineStart = right;
                    right += segment.GetWidth();
                    context.DrawLine(pen, PolygonGeometry2.CreateVector(lineStart, upperY), PolygonGeometry2.CreateVector(right, upperY));
                    context.DrawLine(pen, PolygonGeometry2.CreateVector(lineStart, lowerY), PolygonGeometry2.CreateVector(right, lowerY));
                }
            }
        }
    }

    /// <summary>
    /// The wave is built from cells 3 units wide on a grid shifted by -0.75. Whole cells are drawn,
    /// and clipping trims any partial cell at either end, so adjacent runs line up on the same
    /// grid.
    /// </summary>
    private static void DrawWavy(DrawingContextBase context, System.Numerics.Vector2 origin, bool isDouble, Pen2 pen, Bounds area, UnderlineDecoration.DecorationSegment[] parts) {
        double left = area.bahu();
        int startCell;
        double startOffset;
        double endOffset;
        int cellCount;
        PathBuilder path;
        double height;
        double right;
        int endCell;
        int segmentIndex;
        double halfWidth = pen.chae() / 2.0;
        double secondOffset;
        double shift;
        // The top of the wave lies half a pen width below the top of the bounds, so the stroke
        // stays inside.
        double baseline = origin.Y + area.bahw() + halfWidth;
        height = area.baia();
        // Double waves split the height in half; the NaN value is only read when isDouble is true.
        secondOffset = (isDouble ? height / 2.0 : double.NaN);
        // Wave amplitude is the available height minus one pen width. For example, baia 4 and chae
        // 1 give 3 for a single wave and 1 for a double wave.
        SizeD waveSize = new SizeD(3.0, (isDouble ? secondOffset : height) - pen.chae());
        // Example: left 5 gives 5.75 / 3, so cell 1 with startOffset 2.75.
        startCell = GetStartCell(left, out startOffset);
        // Cell 1 begins at 3 - 0.75 = 2.25, and 5 - 2.25 = 2.75 is exactly startOffset, so the
        // clip below starts at the text's left edge.
        shift = startCell * 3.0 + -0.75;
        right = left + area.bahy();
        // Example: right 11 falls in cell 3, which spans 8.25 to 11.25, so endOffset is 0.25 and
        // cellCount is 3.
        endCell = GetEndCell(right, out endOffset);
        cellCount = endCell - startCell + 1;
        // Push and Pop confine the translation and clip to this run, so the next segment starts
        // from the original transform.
        context.Push();
        context.PrependTransform(PolygonGeometry2.CreateTranslationMatrix(origin.X + shift, baseline));
        // The clip is in the translated frame. In the example, x runs from 2.75 and the width is 9
        // - 2.75 - 0.25 = 6, which equals right minus left.
        if (startOffset > 0.0 || endOffset > 0.0) {
            context.IntersectClip(new Bounds(startOffset, -halfWidth, cellCount * 3.0 - startOffset - endOffset, height));
        }
        path = CreateWavePath(waveSize, cellCount);
        context.DrawPath(ColorValue2.ayjw, pen, path);
        if (isDouble) {
            // The second wave is shifted down by half the height and drawn with the same path,
            // still inside the pushed state.
            context.PrependTransform(PolygonGeometry2.CreateTranslationMatrix(0d, secondOffset));
            context.DrawPath(ColorValue2.ayjw, pen, path);
        }
        context.Pop();
        if (parts != null) {
            for (segmentIndex = 0; segmentIndex < parts.Length; segmentIndex++) {
                UnderlineDecoration.DecorationSegment segment = parts[segmentIndex];
                // A segment continues in the cell where the previous run stopped. If that run
                // ended exactly on a cell edge, it moves to the next cell; otherwise it skips the
                // part already drawn, so endOffset 0.25 becomes startOffset 2.75.
                startCell = endCell;
                if (endOffset == 0.0) {
                    startCell++;
                    startOffset = 0.0;
                } else {
                    startOffset = 3.0 - endOffset;
                }
                shift = startCell * 3.0 + -0.75;
                right += segment.GetWidth();
                endCell = GetEndCell(right, out endOffset);
                cellCount = endCell - startCell + 1;
                context.Push();
                context.PrependTransform(PolygonGeometry2.CreateTranslationMatrix(origin.X + shift, baseline));
                if (startOffset > 0.0 || endOffset > 0.0) {
                    context.IntersectClip(new Bounds(startOffset, -halfWidth, cellCount * 3.0 - startOffset - endOffset, height));
                }
                pen = pen.chal(segment.GetShape());
                path = CreateWavePath(waveSize, cellCount);
                context.DrawPath(ColorValue2.ayjw, pen, path);
                if (isDouble) {
                    context.PrependTransform(PolygonGeometry2.CreateTranslationMatrix(0d, secondOffset));
                    context.DrawPath(ColorValue2.ayjw, pen, path);
                }
                context.Pop();
            }
        }
    }

    /// <summary>
    /// The position is shifted by 0.75 onto the grid and cut to a cell by integer truncation. The
    /// offset is the distance from the cell's start, in 0 to 3 for non-negative input.
    /// </summary>
    private static int GetStartCell(double position, out double offset) {
        position -= -0.75;
        int cell = (int)(position / 3.0);
        offset = position - cell * 3.0;
        return cell;
    }

    /// <summary>
    /// Uses the same cell rule as GetStartCell, but the offset is the distance from the position to
    /// the end of its cell, so position 6 gives cell 2 and offset 3.
    /// </summary>
    private static int GetEndCell(double position, out double offset) {
        position -= -0.75;
        int cell = (int)(position / 3.0);
        offset = (cell + 1) * 3.0 - position;
        return cell;
    }

    /// <summary>
    /// The path starts at the bottom-left. For each cell it adds two curves, each given two control
    /// points and an end point: one rising to the top at half the cell width, and one falling back
    /// to the bottom at full width. Top is 0 and bottom is the size's height.
    /// </summary>
    private static PathBuilder CreateWavePath(SizeD size, int count) {
        double x;
        int index;
        PathBuilder builder = new PathBuilder();
        PathBuilder.Figure figure = builder.csvq();
        double quarter = size.anzz() * 0.25;
        double half = size.anzz() * 0.5;
        double threeQuarters = size.anzz() * 0.75;
        double width = size.anzz();
        double top = 0.0;
        double bottom = size.aoab();
        x = 0.0;
        double next;
        figure.__n009f3fd79748a6457983b780(PolygonGeometry2.CreateVector(0f, bottom), false, false);
        for (index = 0; index < count; index++) {
            double firstControl = x + quarter;
            double secondControl = x + threeQuarters;
            next = x + width;
            figure.__n0e8689de26058429e4647ebd(PolygonGeometry2.CreateVector(firstControl, bottom), PolygonGeometry2.CreateVector(firstControl, top), PolygonGeometry2.CreateVector(x + half, top), true, true).__n0e8689de26058429e4647ebd(PolygonGeometry2.CreateVector(secondControl, top), PolygonGeometry2.CreateVector(secondControl, bottom), PolygonGeometry2.CreateVector(next, bottom), true, true);
            x = next;
        }
        figure.__n9d2434347907ad9620bdbacc();
        return builder;
    }

    /// <summary>
    /// A piece appended after the main underline run: its shape fills or restyles the piece, and
    /// its width extends the run to the right.
    /// </summary>
    internal readonly struct DecorationSegment {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ColorValue2 shape;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double width;

        public DecorationSegment(ColorValue2 shape, double width) {
            this.shape = shape;
            this.width = width;
        }

        public ColorValue2 GetShape() {
            return shape;
        }

        public double GetWidth() {
            return width;
        }
    }
}

internal sealed class FileOpenSettings : PdfObjectWrapper {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor filePathKey;

    static FileOpenSettings() {
        // Builds the descriptor for the file path key and registers a factory that wraps existing
        // dictionaries in this type.
        filePathKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223737), (PdfObjectType2)80, 430, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DataSource2.bnmd(TypeFactory.axri(FileOpenSettings.SettingsFactory.Instance.Create));
    }

    private FileOpenSettings(PdfDictionary dictionary) : base(dictionary) {
    }

    /// <summary>
    /// Wraps a new default dictionary, then sets its name entry to OpenFile through the override
    /// below.
    /// </summary>
    internal static FileOpenSettings Create() {
        FileOpenSettings settings = new FileOpenSettings(PdfObjectWrapper.CreateDefaultOwner());
        settings.__n261a26a857acbe9fc60148c4();
        return settings;
    }

    internal override void __n261a26a857acbe9fc60148c4() {
        SetNameEntry(ActionType.OpenFile);
    }

    public override ActionType CreateEntry() {
        return ActionType.OpenFile;
    }

    public string GetFilePath() {
        // Reads through GetInheritableValue with the same key that SetFilePath writes.
        return CacheEntry2.aied(bnpm.GetInheritableValue(filePathKey));
    }

    public void SetFilePath(string value) {
        bnpm.SetInheritableValue(filePathKey, CacheEntry2.aidb(value).__n40a31f4507e2f97af99c23f0().cpuf(false));
    }

    [System.Serializable]
    private sealed class SettingsFactory {
        public static readonly SettingsFactory Instance = new SettingsFactory();

        public SettingsFactory() {
        }

        /// <summary>
        /// Each call wraps the given dictionary in a new instance; the private constructor is
        /// reachable only here and in Create.
        /// </summary>
        internal FileOpenSettings Create(PdfDictionary dictionary) {
            return new FileOpenSettings(dictionary);
        }
    }
}

/// <summary>
/// Exposes one shared instance; the two string getters return resource strings, and each call to
/// the jtl method builds a new jtl.
/// </summary>
internal sealed class ItemDescriptor : IProducer<jtl>, ICatalog {
    private ItemDescriptor() {
    }

    private static readonly ItemDescriptor instance = new ItemDescriptor();

    public static ItemDescriptor GetInstance() {
        return instance;
    }

    public string __nc642ffeab99186602cc3bc47() {
        return ResourceStrings.GetString(-1865275003);
    }

    public string GetDescription() {
        return ResourceStrings.GetString(-1865272275);
    }

    public System.Collections.Generic.IEnumerable<string> __nbce5d129b3e99e546e939f87() {
        return jbj.caub;
    }

    public System.Collections.Generic.IEnumerable<string> GetMimeTypes() {
        return jbj.cauc;
    }

    public jtl __n1045af1bc5b44f757cbac58a() {
        return new jtl();
    }
}

internal sealed class BinaryStreamReader : System.IO.BinaryReader, IValueReader {
    public BinaryStreamReader(TableStream stream) : base(stream) {
    }

    public BinaryStreamReader(System.IO.MemoryStream stream) : base(stream) {
    }

    /// <summary>
    /// Reads straight from BaseStream, so it may return fewer bytes than the buffer holds, and 0 at
    /// end of stream.
    /// </summary>
    public int ReadIntoBuffer(byte[] buffer) {
        return base.BaseStream.Read(buffer, 0, buffer.Length);
    }

    public int ReadIntoBuffer(byte[] buffer, int count) {
        return base.BaseStream.Read(buffer, 0, count);
    }

    /// <summary>
    /// Seeks to an absolute position and then reads. The stream stays after the bytes read, and
    /// fewer than count bytes come back near the end.
    /// </summary>
    public byte[] ReadBytesAt(long position, int count) {
        base.BaseStream.Seek(position, System.IO.SeekOrigin.Begin);
        return ReadBytes(count);
    }

    System.IO.Stream IValueReader.GetStream() {
        return base.BaseStream;
    }

    void IValueReader.Reset() {
        // Close on BinaryReader also closes the stream it was built on.
        base.Close();
    }

    int IValueReader.GetPosition() {
        // PeekChar returns the next character without advancing, or -1 at end of stream or when
        // the stream cannot seek.
        return base.PeekChar();
    }

    int IValueReader.__nf5147081492306ff8137df00() {
        return base.Read();
    }

    int IValueReader.__nf5147081492306ff8137df00(byte[] buffer, int index, int count) {
        return base.Read(buffer, index, count);
    }

    int IValueReader.__nf5147081492306ff8137df00(char[] buffer, int index, int count) {
        return base.Read(buffer, index, count);
    }

    bool IValueReader.__n6a24574cef9e9772acdd74c1() {
        return base.ReadBoolean();
    }

    byte IValueReader.ReadByte() {
        return base.ReadByte();
    }

    byte[] IValueReader.__n72ba661c6faf197781b55d28(int count) {
        return base.ReadBytes(count);
    }

    char IValueReader.ReadChar() {
        return base.ReadChar();
    }

    char[] IValueReader.ReadChars(int count) {
        return base.ReadChars(count);
    }

    decimal IValueReader.__n06f4d80bffe26a0155db981b() {
        return base.ReadDecimal();
    }

    double IValueReader.__n8fc5830592e712190dffa0a9() {
        return base.ReadDouble();
    }

    short IValueReader.ReadInt16() {
        return base.ReadInt16();
    }

    int IValueReader.ReadInt32() {
        return base.ReadInt32();
    }

    long IValueReader.__n5fb768caec6f6b8b8e2e91a4() {
        return base.ReadInt64();
    }

    sbyte IValueReader.ReadSByte() {
        return base.ReadSByte();
    }

    float IValueReader.__nb5a0d026facb52bc2b5dcf57() {
        return base.ReadSingle();
    }

    string IValueReader.ReadString() {
        return base.ReadString();
    }

    ushort IValueReader.ReadUInt16() {
        return base.ReadUInt16();
    }

    uint IValueReader.ReadUInt32() {
        return base.ReadUInt32();
    }

    ulong IValueReader.ReadUInt64() {
        return base.ReadUInt64();
    }
}

internal sealed class ImageRenderOptions {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int minimum;

    /// <summary>
    /// Defaults allow every value from 0 up to int.MaxValue.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int maximum = int.MaxValue;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string label;

    private PageOrientation parent;

    /// <summary>
    /// NaN marks an unset resolution, which GetResolutionInches replaces with 300.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double resolution = double.NaN;

    public int GetFormatVersion() {
        return 1;
    }

    public void SetFormatVersion(int value) {
        // The version is fixed at 1; any attempt to set it throws.
        throw new System.PlatformNotSupportedException(ResourceStrings.GetString(-1864895118));
    }

    public PageOrientation GetParent() {
        return parent;
    }

    public void SetParent(PageOrientation value) {
        parent = value;
    }

    public int GetMinimum() {
        return minimum;
    }

    /// <summary>
    /// Only negatives are rejected here, while SetMaximum compares against the current minimum, so
    /// setting minimum before maximum keeps the pair ordered.
    /// </summary>
    public void SetMinimum(int value) {
        if (value < 0) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864742330), (object)value, ResourceStrings.GetString(-1864961970));
        }
        minimum = value;
    }

    public int GetMaximum() {
        return maximum;
    }

    public void SetMaximum(int value) {
        if (value < GetMinimum()) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864742325), (object)value, StringFormatter.ameg(GetMinimum()));
        }
        maximum = value;
    }

    public string GetLabel() {
        // Falls back to a resource string when no label has been set or it was set to null.
        return label ?? ResourceStrings.GetString(-1865303751);
    }

    public void SetLabel(string value) {
        label = value;
    }

    public double GetResolution() {
        return resolution;
    }

    public void SetResolution(double value) {
        if (value <= 0.0) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864742224), (object)value, StringFormatter.ameh(0));
        }
        resolution = value;
    }

    internal double GetResolutionInches() {
        // Any value that is not positive, including the NaN default, uses 300. The result is dots
        // per 72 units, so 300 gives about 4.17 and 144 gives 2.
        return ((resolution > 0.0 ? resolution : 300.0) / 72.0);
    }
}
