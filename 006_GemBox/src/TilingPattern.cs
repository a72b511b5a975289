/*
 * Builds a pattern object on a PDF dictionary, with typed descriptors for six required entries.
 * Setters and getters use inheritable dictionary values, and a content stream is created lazily as
 * the pattern's view. Tile makes a new pattern whose content holds copies of a drawing of this
 * one, placed singly, in a row or column of three, or in a 3 by 3 grid, depending on how the
 * stored width and height compare with the bounds. The explicit interface members let the pattern
 * act as a page-like host, exposing its bounds, resources and content streams and refusing or
 * nulling page-only features.
 */
using static System.Math;

using System;
using System.Diagnostics;

internal sealed partial class TilingPattern : PdfObjectBase2, IPageHost, IPageSource, IPageGeometry {
    /// <summary>
    /// Descriptors for the six entries this type reads and writes. Each is built once in the static
    /// constructor with a name from a resource string, a value type, and otherwise identical
    /// arguments.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor VisibleKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor RotationKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor RectKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor WidthKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor HeightKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor AppearanceKey;
    /// <summary>
    /// Lazily created content stream; EnsureView fills it and AttachView clears it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ContentStream2 view;

    /// <summary>
    /// After the descriptors are set, registers a factory with DataSource2 that wraps an existing
    /// dictionary in a TilingPattern through the private constructor.
    /// </summary>
    static TilingPattern() {
        VisibleKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1865264189),
            PdfObjectType2.Number,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        RotationKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1864706026),
            PdfObjectType2.Number,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        RectKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1864705231),
            PdfObjectType2.Array,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        WidthKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1864706043),
            PdfObjectType2.Number,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        HeightKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1864706039),
            PdfObjectType2.Number,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        AppearanceKey = new PdfKeyDescriptor(
            ResourceStrings.GetString(-1864705923),
            PdfObjectType2.Dictionary,
            183,
            PdfVersion.PDF_1_0,
            PdfRequirement.Required);

        DataSource2.bnmd(TypeFactory.axri<TilingPattern>(x => new TilingPattern(x)));
    }

    /// <summary>
    /// Chains with a bounding box at the origin whose size, like the separate width and height
    /// arguments, comes from pattern's Width and Height.
    /// </summary>
    public TilingPattern(PdfDocument2 page, PageDimensions pattern) :
        this(
            page,
            true,
            1,
            BoundingBox2.aiak(0, 0, pattern.Width(), pattern.Height()),
            pattern.Width(),
            pattern.Height()) { }

    private TilingPattern(PdfDictionary dictionary) : base(dictionary) { }

    internal override void __n261a26a857acbe9fc60148c4() {
        SetNumberValue(EntryType.Tiling);
    }

    public ContentStream2 EnsureView() {
        // The first call creates and caches the stream. Later calls return the same instance until
        // AttachView sets it back to null.
        return view ?? (view = new ContentStream2(this, null, false));
    }

    internal void AttachView(ContentStream2 value) {
        // Update/remove patternStream.
        if (value != null) {
            // A non-null value gets bttm called on it and is then linked to this object through
            // LinkManager.bgpy using value.csks(). With null, only LinkManager.bgpp(this) is
            // called.
            value.bttm();
            LinkManager.bgpy(this, value.csks(), null);
        }
        else
            LinkManager.bgpp(this);

        // The cache is dropped in both branches, so the next EnsureView builds a new stream.
        view = null;
    }

    private protected override bool CheckVisibility() {
        return bpwv();
    }

    public void SetVisible(bool value) {
        // True is stored as 1 and false as 2, not 0.
        bzjx.SetInheritableValue(VisibleKey, CachedNumber.FromInt32(value ? 1 : 2));
    }

    internal void SetRotation(int value) {
        bzjx.SetInheritableValue(RotationKey, CachedNumber.FromInt32(value));
    }

    public void SetRect(BoundingBox2 value) {
        // A null rectangle passes null on through the conditional access.
        bzjx.SetInheritableValue(RectKey, value?.Source.cpuf(false));
    }

    public void SetBounds(double x, double y, double width, double height) {
        SetRect(BoundingBox2.aiak(x, y, width, height));
    }

    public double GetWidth() {
        return ((NumericObject)bzjx.GetInheritableValue(WidthKey)).GetValue();
    }

    public void SetWidth(double value) {
        var dictionary = bzjx;
        var key = WidthKey;
        // Zero is rejected before anything is written. Negative widths are accepted, and
        // NeedsResize and Tile use their absolute value.
        if (value == 0)
            throw new ArgumentException(ResourceStrings.GetString(-1864705977), ResourceStrings.GetString(-1864705857));
        dictionary.SetInheritableValue(key, NumericObject.Create(value));
    }

    public double GetHeight() {
        return ((NumericObject)bzjx.GetInheritableValue(HeightKey)).GetValue();
    }

    public void SetHeight(double value) {
        var dictionary = bzjx;
        var key = HeightKey;
        // Same zero check as SetWidth, with a different resource string for the parameter name.
        if (value == 0)
            throw new ArgumentException(ResourceStrings.GetString(-1864705977), ResourceStrings.GetString(-1864705884));
        dictionary.SetInheritableValue(key, NumericObject.Create(value));
    }

    internal void SetAppearance(CategoryDefinitions value) {
        bzjx.SetInheritableValue(AppearanceKey, value?.__n40a31f4507e2f97af99c23f0().cpuf(true));
    }

    internal bool NeedsResize() {
        var bBox = bpwz();
        // Compares absolute sizes, so a stored width of -120 against a box aiap of 100 gives 120 >
        // 100 and returns true.
        return Abs(GetWidth()) > bBox.aiap() || Abs(GetHeight()) > bBox.aiaq();
    }

    internal FormXObject CreateDrawing(PdfDocument2 page, bool createXObject) {
        // Creates a FormXObject from this pattern's bounds and links it to this pattern. The media
        // box is copied from GetArrayValue only when createXObject is set.
        var xObject = new FormXObject(page, bpwz().aiav());
        LinkManager.bgpq(xObject, this);

        if (createXObject)
            xObject.SetMediaBox(GetArrayValue());

        return xObject;
    }

    /// <summary>
    /// Returns this unchanged when both stored sizes equal the bounds and bpwv holds. Otherwise it
    /// builds a new pattern with CreateTile, places copies of one drawing into its content,
    /// optionally colours each copy, and copies GetArrayValue onto the result. changeTransform
    /// stays true except in the final branch with a non-empty centerOfRotation, where it takes the
    /// ExceedsTile result.
    /// </summary>
    internal TilingPattern Tile(ColorValue4? color, DoubleRect centerOfRotation, out bool changeTransform) {
        changeTransform = true;

        var originalBBox = (DoubleRect) bpwz();

        var angle = GetWidth();
        var skewAngle = GetHeight();

        // cos and sin are the absolute width and height. angle and skewAngle keep their signs and
        // serve as the step offsets between copies below.
        var cos = Abs(angle);
        var sin = Abs(skewAngle);

        double startX;
        double endX;
        double startY;
        double endY;

        TilingPattern result;
        ContentStream2 resultAction;

        // A negative difference means the stored size is smaller than the bounds. For example,
        // width 80 in a bounds width of 100 gives newX -20.
        var newX = cos - originalBBox.Width;
        var newY = sin - originalBBox.Height;

        if (newX == 0 && newY == 0 && bpwv())
            return this;

        var page = cyze;
        // One drawing of the current pattern. Each branch below places this same object into the
        // new content at least once.
        var antiRotation = CreateDrawing(page, false);

        // Both sizes are smaller, so the tile is centred in the bounds. Half the shortfall is the
        // inset: newX -20 gives startX 10, so an 80-wide tile starts 10 units inside a 100-wide
        // box.
        if (newX < 0 && newY < 0) {
            startX = -newX / 2;
            startY = -newY / 2;

            result = CreateTile(page, originalBBox.X + startX, originalBBox.Y + startY, cos, sin, true, out resultAction);

            endY = -skewAngle;
            for (var i = 0; i < 3; i++) {
                endX = -angle;
                for (var j = 0; j < 3; j++) {
                    // Each grid copy is added by calling cpxn on the object reached through csks,
                    // cpxj and csks from the tile's content.
                    var facadeCenter = resultAction
                        .csks()
                        .cpxj()
                        .csks()
                        .cpxn(antiRotation);

                    // Offsets step from -angle through 0 to angle, and from -skewAngle through 0
                    // to skewAngle, so the copy with i and j both 1 sits at 0,0.
                    facadeCenter.qhk = Matrix.byjh(endX, endY);

                    if (color != null) {
                        // The same colour is passed to both calls for each copy.
                        facadeCenter.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                        facadeCenter.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
                    }

                    endX += angle;
                }

                endY += skewAngle;
            }
        }
        else if (newX < 0) {
            startX = -newX / 2;

            result = CreateTile(page, originalBBox.X + startX, originalBBox.Y, cos, sin, true, out resultAction);

            // Row offsets are -angle, 0 and angle on X, with Y fixed at 0.
            startX = -angle;
            for (var i = 0; i < 3; i++) {
                var facadeCenter = resultAction
                    .csks()
                    .cpxj()
                    .csks()
                    .cpxn(antiRotation);

                facadeCenter.qhk = Matrix.byjh(startX, 0);

                if (color != null) {
                    facadeCenter.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                    facadeCenter.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
                }

                startX += angle;
            }
        }
        else if (newY < 0) {
            startY = -newY / 2;

            result = CreateTile(page, originalBBox.X, originalBBox.Y + startY, cos, sin, true, out resultAction);

            // Column offsets are -skewAngle, 0 and skewAngle on Y, with X fixed at 0.
            startY = -skewAngle;
            for (var i = 0; i < 3; i++) {
                var facadeCenter = resultAction
                    .csks()
                    .cpxj()
                    .csks()
                    .cpxn(antiRotation);

                facadeCenter.qhk = Matrix.byjh(0, startY);

                if (color != null) {
                    facadeCenter.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                    facadeCenter.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
                }

                startY += skewAngle;
            }
        }
        else {
            // Neither size is smaller. With an empty centerOfRotation, the tile keeps the stored
            // size at the bounds' origin and gets no extra copies.
            if (centerOfRotation.IsEmpty())
                result = CreateTile(page, originalBBox.X, originalBBox.Y, cos, sin, false, out resultAction);
            else {
                // Measures how many tile positions the centerOfRotation rectangle spans on each
                // axis, keeping only the maximum positions and the per-axis results.
                var exceeds = ExceedsTile(
                    centerOfRotation,
                    originalBBox,
                    cos,
                    sin,
                    out _,
                    out var maxHorPos,
                    out _,
                    out var maxVerPos,
                    out var horCenterExceeds,
                    out var verCenterExceeds);
                changeTransform = exceeds;

                // Spanning on both axes falls back to one tile of the stored size at the bounds'
                // origin.
                if (exceeds && horCenterExceeds && verCenterExceeds)
                    result = CreateTile(page, originalBBox.X, originalBBox.Y, cos, sin, false, out resultAction);
                else if (horCenterExceeds) {
                    // Spanning only horizontally takes the tile's Y and height from
                    // centerOfRotation.
                    result = CreateTile(
                        page,
                        originalBBox.X,
                        centerOfRotation.Y,
                        cos,
                        centerOfRotation.Height,
                        false,
                        out resultAction);

                    // An extra copy is added only for a nonzero maxVerPos, offset by maxVerPos *
                    // sin on Y. For example, maxVerPos 2 with sin 30 gives 60.
                    if (maxVerPos != 0) {
                        var facadeCenter = resultAction
                            .csks()
                            .cpxj()
                            .csks()
                            .cpxn(antiRotation);

                        facadeCenter.qhk = Matrix.byjh(0, maxVerPos * sin);
                        if (color != null) {
                            facadeCenter.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                            facadeCenter.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
                        }
                    }
                }
                else if (verCenterExceeds) {
                    // Spanning only vertically takes the tile's X and width from centerOfRotation.
                    result = CreateTile(
                        page,
                        centerOfRotation.X,
                        originalBBox.Y,
                        centerOfRotation.Width,
                        sin,
                        false,
                        out resultAction);

                    // Mirrors the vertical case: an extra copy is offset by maxHorPos * cos on X
                    // when maxHorPos is nonzero.
                    if (maxHorPos != 0) {
                        var facadeCenter = resultAction
                            .csks()
                            .cpxj()
                            .csks()
                            .cpxn(antiRotation);

                        facadeCenter.qhk = Matrix.byjh(maxHorPos * cos, 0);
                        if (color != null) {
                            facadeCenter.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                            facadeCenter.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
                        }
                    }
                }
                else {
                    // No span on either axis, so the tile reproduces the original bounds exactly.
                    result = CreateTile(
                        page,
                        originalBBox.X,
                        originalBBox.Y,
                        originalBBox.Width,
                        originalBBox.Height,
                        false,
                        out resultAction);
                }
            }

            // Every path through this branch also adds one copy directly under csks(), without
            // setting qhk.
            var facade = resultAction.csks().cpxn(antiRotation);

            if (color != null) {
                facade.__nf100a2ae282dbca22ff81fea(color.GetValueOrDefault());
                facade.__n272f545a7aa5cb2dff4f8e7f(color.GetValueOrDefault());
            }
        }

        // Closes whichever stream CreateTile last opened with bttg. That is the XObject's stream
        // when createXObject was used, and the pattern's own view otherwise.
        resultAction.btth(false, false);

        // The result carries over this pattern's array value.
        result.SetArrayValue(GetArrayValue());

        return result;
    }

    /// <summary>
    /// Makes a pattern whose bounds and size are both width by height at x,y, opens its view with
    /// bttg, and returns that view through action. With createXObject, the view gets a single
    /// reference to a new grouped FormXObject and is closed with btth. action then becomes the
    /// XObject's Annotations stream, opened with bttg, so later copies land inside the XObject.
    /// </summary>
    private TilingPattern CreateTile(PdfDocument2 page, double x, double y, double width, double height, bool createXObject, out ContentStream2 action) {
        var skewedPattern = new TilingPattern(page, true, bpwx(), (BoundingBox2) new DoubleRect(x, y, width, height), width, height);

        action = skewedPattern.EnsureView();

        action.bttg();

        if (createXObject) {
            var xObject = new FormXObject(page, skewedPattern.bpwz().aiav());
            var group = new gqo();
            group.bkxe(true);
            xObject.SetGroup(group);
            action.csks().cpxn(xObject);

            action.btth(false, false);

            action = xObject.Annotations;
            action.bttg();
        }

        return skewedPattern;
    }

    private static bool ExceedsTile(DoubleRect bBox, DoubleRect finalPattern, double patternWidth, double patternHeight, out int minHorPos, out int maxHorPos, out int minVerPos, out int maxVerPos, out bool horCenterExceeds, out bool verCenterExceeds) {
        // Each axis is measured independently, pairing X with width and Y with height.
        horCenterExceeds = ExceedsTile(bBox.X, bBox.GetRight(), finalPattern.X, finalPattern.Width, patternWidth, out minHorPos, out maxHorPos);
        verCenterExceeds = ExceedsTile(bBox.Y, bBox.GetBottom(), finalPattern.Y, finalPattern.Height, patternHeight, out minVerPos, out maxVerPos);

        return horCenterExceeds | verCenterExceeds;
    }

    private static bool ExceedsTile(double bStart, double bEnd, double pStart, double pEnd, double patternLength, out int minPos, out int maxPos) {
        // minPos is the floor index of the tile holding bStart. maxPos is the ceiling count of
        // tile lengths from the end of the first tile to bEnd. For example, bStart 5, bEnd 25,
        // pStart 0 and length 10 give minPos 0 and maxPos ceiling(15/10) = 2.
        minPos = (int) Floor((bStart - pStart) / patternLength);
        maxPos = (int) Ceiling(((bEnd - (pStart + patternLength))) / patternLength);

        // Counts positions from minPos to maxPos inclusive, so the example above gives 3.
        var magnitude = maxPos - minPos + 1;

        // More than two positions always exceed. With exactly two, exceeding also needs minPos *
        // patternLength + pEnd > bStart. Here pEnd receives the final pattern's width or height.
        // For example, bStart 5, bEnd 15, pStart 0, length 10 and pEnd 10 give magnitude 2 and 0 +
        // 10 > 5, so true.
        return magnitude > 2 || (magnitude == 2 && minPos * patternLength + pEnd > bStart);
    }

    CategoryDefinitions IPageSource.__ncdf551bc1ae396e724ce4f08() {
        return bpxg();
    }

    ContainerObject IPageHost.__nc79a1d74475f0e12b34a2cb9() {
        return bzjx.GetRawStream();
    }

    void IPageHost.__n4f5ea45091a79955476e48bd(ContainerObject parameters) {
        // Replacing the host's parameters is never supported here.
        throw new NotSupportedException();
    }

    bool IPageHost.__n80ccc7593e9378dff03b1eb4() {
        return true;
    }

    bool IPageHost.__n1ea10f074a56d8a832b3d619() {
        return false;
    }

    bool IPageHost.__n9dd6e0ed815645ee811a3b58() {
        return false;
    }

    bool IPageHost.__n05b39148e0fd992ac9ea5da1() {
        return bpwv();
    }

    PdfDocument2 IPageHost.__n724c6c05fcfcda8ba1fdd15f() {
        // Yields null when czfk is null.
        return (PdfDocument2) bzjx.czfk?.cyty;
    }

    OriginKind IPageHost.__na41030ebb3bb786e5a9df5b6() {
        return OriginKind.Explicit;
    }

    /// <summary>
    /// Not attached to a page, form node or layer set, so these three members return null.
    /// </summary>
    PdfPage IPageHost.__n49b010c64d6aa4e5655d7251() {
        return null;
    }

    FormNode IPageHost.__n4abe4027f11dd4d5e8f3a9bb() {
        return null;
    }

    LayerSet IPageHost.__n5d6b3cffdbe50ee1c4500de9() {
        return null;
    }

    void IPageHost.__n315dd4302b4648fec613aac3(CategoryDefinitions patternResources) {
        // Routes resource updates from the host interface into the appearance entry.
        SetAppearance(patternResources);
    }

    BoundingBox2 IPageGeometry.__n9bcfc4a24ab833a4e6f0479d() {
        return bpwz();
    }

    BoundingBox2 IPageGeometry.__nb56b25933b7f59f7723e340b(OutputTarget2 target) {
        return bpwz();
    }

    ContentStream2 IPageGeometry.__nea4f54910424928365ee7763(ContentId id, CategoryDefinitions resources) {
        // ContentId.arum returns the cached view. Any other id gets a new ContentStream2 on each
        // call.
        return
            id != ContentId.arum
                ? new ContentStream2(this, id, false)
                : EnsureView();
    }

    AnnotationCollection2 IPageGeometry.__n56721bbc127adcb7d8e6e792() {
        return null;
    }

    CategoryDefinitions IPageGeometry.__ncdf551bc1ae396e724ce4f08() {
        return bpxg();
    }
}
