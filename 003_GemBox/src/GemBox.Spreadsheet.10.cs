/*
 * Lays out, measures and draws text shapes, and also holds several small unrelated types: a
 * non-negative size value, binary sheet records, a formula name resolver, an anchor pair, blur
 * settings, pen helper overloads and a memory allocator. ShapeRenderer builds a fresh
 * ShapeLayoutContext for each Layout or Measure call, lets a TextFormatter fill it, and reads the
 * resulting shapes back. Its Draw method clamps and scales the target box, picks an origin and
 * rotation from the text direction, and then runs up to three drawing passes. Those passes share
 * the saved corner and position state of the floating-object container, so their order matters.
 * The record and allocator types carry their own read/write order and size limits.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using External.NPOI.SS.Formula.PTG;
using GemBox.Spreadsheet;

/// <summary>
/// Holds the settings shared by every layout and draw call; layers and limit are set from outside
/// and switch Layout between single-flow and column layout.
/// </summary>
internal sealed class ShapeRenderer
{
    private readonly NameRegistry options;
    private readonly RenderOptions2 pixelsToPointsMultiplier;
    private readonly ISpatialQuery drawnFloatingObjectsContainer;
    private readonly bool isWeb;
    /// <summary>
    /// With more than one point, Layout lays text out in columns from these points; null or a
    /// single point keeps ordinary single-flow layout.
    /// </summary>
    internal Point2[] layers;
    /// <summary>
    /// Column height cap passed to LayoutColumns; null becomes double.MaxValue, so columns are not
    /// capped.
    /// </summary>
    internal double? limit;
    public ShapeRenderer(NameRegistry options, RenderOptions2 pixelsToPointsMultiplier, ISpatialQuery drawnFloatingObjectsContainer, bool isWeb = false)
    {
        this.options = options;
        this.pixelsToPointsMultiplier = pixelsToPointsMultiplier;
        this.drawnFloatingObjectsContainer = drawnFloatingObjectsContainer;
        this.isWeb = isWeb;
    }
    public ISpatialQuery GetSurface()
    {
        return drawnFloatingObjectsContainer;
    }
    internal RenderOptions2 GetLayoutEngine()
    {
        return pixelsToPointsMultiplier;
    }
    /// <summary>
    /// Wraps maxHeight and double.MaxValue, in that order, into an ImageSize and delegates with no
    /// paragraph properties and no floating-object setting.
    /// </summary>
    public Shape[] Layout(TextStyleScaler text, double maxHeight, ISpatialQuery oldFloatingObjectsContainer)
    {
        return Layout(text, new ImageSize(maxHeight, double.MaxValue), null, null, oldFloatingObjectsContainer);
    }
    public Shape[] Layout(TextStyleScaler text, ImageSize maxSize, Shape paragraphProperties, bool? allowFloatingObjects, ISpatialQuery oldFloatingObjectsContainer)
    {
        return Layout(text, maxSize, paragraphProperties, allowFloatingObjects, oldFloatingObjectsContainer, out _);
    }
    /// <summary>
    /// Turns the size into a rectangle anchored at 0,0, so laid-out shapes start at the box origin.
    /// </summary>
    public Shape[] Layout(TextStyleScaler text, ImageSize maxSize, Shape paragraphProperties, bool? allowFloatingObjects, ISpatialQuery oldFloatingObjectsContainer, out EditorContext unusedContent)
    {
        return Layout(text, new EditorRect(0.0, 0.0, maxSize.GetWidth(), maxSize.GetHeight()), paragraphProperties, allowFloatingObjects, oldFloatingObjectsContainer, out unusedContent);
    }
    public Shape[] Layout(TextStyleScaler text, EditorContext bounds, Shape paragraphProperties, bool? allowFloatingObjects, ISpatialQuery oldFloatingObjectsContainer, out EditorContext unusedContent)
    {
        return Layout(text, bounds, paragraphProperties, allowFloatingObjects, recordFootnotes: true, oldFloatingObjectsContainer, out unusedContent);
    }
    /// <summary>
    /// Each call uses a new ShapeLayoutContext, so shapes from an earlier call never mix into this
    /// result. The returned array is whatever the formatter handed to Finish, and stays null if
    /// Finish was never called.
    /// </summary>
    public Shape[] Layout(TextStyleScaler text, EditorContext bounds, Shape paragraphProperties, bool? allowFloatingObjects, bool recordFootnotes, ISpatialQuery oldFloatingObjectsContainer, out EditorContext unusedContent)
    {
        ShapeLayoutContext context = new(bounds, options, oldFloatingObjectsContainer, isWeb);
        TextFormatter formatter = new(context, pixelsToPointsMultiplier, text, recordFootnotes)
        {
            AllowFloatingObjects = allowFloatingObjects
        };
        // A null layers array gives null > 1, which is false, so it falls back to
        // formatter.Layout. For example, three layer points go to LayoutColumns, while one point
        // is laid out as a single flow with paragraphProperties.
        unusedContent = layers?.Length > 1 ? formatter.LayoutColumns(bounds, layers, limit ?? double.MaxValue, false) : formatter.Layout(paragraphProperties);
        return context.GetShapes();
    }
    /// <summary>
    /// Null or empty text is always compatible. Non-empty text needs paragraph properties whose
    /// frame is default and whose owner is the same object as the text owner. Non-empty text with
    /// null properties gives false.
    /// </summary>
    public static bool IsCompatible(TextStyleScaler text, Shape paragraphProperties)
    {
        if (paragraphProperties != null && text != null && text.Count > 0)
        {
            return paragraphProperties.GetFrame().IsDefault() && object.ReferenceEquals(text.Owner, paragraphProperties.GetOwner());
        }
        return text == null || text.Count == 0 || paragraphProperties != null;
    }
    /// <summary>
    /// Passes maxHeight in the first size position and double.MaxValue in the second, with no
    /// paragraph properties.
    /// </summary>
    public void Measure(TextStyleScaler text, double maxHeight, ISpatialQuery oldFloatingObjectsContainer, out double width, out double height, out bool tooBig)
    {
        Measure(text, maxHeight, double.MaxValue, oldFloatingObjectsContainer, null, out width, out height, out tooBig);
    }
    /// <summary>
    /// Width and height are the largest single frame width and height, not sums. For example,
    /// frames 100x20 and 80x30 give 100x30. A floating-object container can then raise both values
    /// to its maximum extent.
    /// </summary>
    public void Measure(TextStyleScaler text, double maxWidth, double maxHeight, ISpatialQuery oldFloatingObjectsContainer, Shape paragraphProperties, out double width, out double height, out bool tooBig)
    {
        ShapeLayoutContext context = new(new EditorRect(0.0, 0.0, maxWidth, maxHeight), options, oldFloatingObjectsContainer, isWeb);
        // The formatter's return value is discarded; only the shapes it leaves in the context are
        // measured.
        _ = new TextFormatter(context, pixelsToPointsMultiplier, text, true).Layout(paragraphProperties);
        width = (height = 0.0);
        if (context.GetShapes() != null)
        {
            Shape[] array = context.GetShapes();
            foreach (Shape item in array)
            {
                double num = item.GetFrame().GetWidth();
                double num2 = item.GetFrame().GetHeight();
                if (num > width)
                {
                    width = num;
                }
                if (num2 > height)
                {
                    height = num2;
                }
            }
        }
        if (oldFloatingObjectsContainer != null)
        {
            // The same extent raises both width and height.
            double val = GeometryHelper.GetMaxExtent(oldFloatingObjectsContainer);
            width = Math.Max(width, val);
            height = Math.Max(height, val);
        }
        tooBig = IsTooBig(context.GetShapes());
    }
    /// <summary>
    /// Null or empty input counts as fitting. More than one shape, or one LayoutItem with more than
    /// one line, counts as too big; a single shape of any other type never does.
    /// </summary>
    private static bool IsTooBig(Shape[] texts)
    {
        if (texts != null && texts.Length != 0)
        {
            if (texts.Length > 1)
            {
                return true;
            }
            if (texts[0] is LayoutItem item && item.GetLines().GetCount() > 1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The order of the three passes matters. ApplyScale saves the container's corners and entry
    /// positions before shifting them, ArrangeItems draws the texts, and RestoreSelection puts the
    /// corners back. All three receive the same origin and transform values.
    /// </summary>
    internal void Draw(DrawingContext2 renderContext, Shape[] texts, ImageSize contentSize, ImageSize textSize, ClipRegion textBounds, ClipPath? cellBorderClip, VerticalAlignment4 verticalAlignment, TextDirection2 direction, bool rotateFreeSpace, bool scaleFreeSpace, bool centerScaled, ISpatialQuery oldFloatingObjectsContainer)
    {
        Vector2 savedTopLeft = default;
        Vector2 savedBottomRight = default;
        // A box narrower or shorter than one unit is widened to one, because a zero free size
        // would give a zero scale factor in FitRotated or ComputeScale.
        if (textBounds.GetWidth() < 1.0)
        {
            textBounds.SetWidth(1.0);
        }
        if (textBounds.GetHeight() < 1.0)
        {
            textBounds.SetHeight(1.0);
        }
        double horizontalScale = 1.0;
        double verticalScale = 1.0;
        if (rotateFreeSpace)
        {
            // Rotated text is scaled evenly, so the single factor from FitRotated is used for both
            // axes.
            textSize = FitRotated(textSize, textBounds.GetSize(), direction != TextDirection2.LeftToRight, out verticalScale);
            horizontalScale = verticalScale;
        }
        else if (scaleFreeSpace)
        {
            // Each axis gets its own factor here, so the text can be stretched unevenly to fill
            // the box.
            ComputeScale(textSize, textBounds.GetSize(), out horizontalScale, out verticalScale);
        }
        // Scaled text gets no alignment offset. For non-horizontal directions the offset is
        // measured along the box width rather than its height.
        double num = scaleFreeSpace ? 0.0 : GetAlignmentOffset(contentSize.GetHeight(), textBounds.GetSize(), verticalAlignment, direction != TextDirection2.LeftToRight);
        Vector2 square = GetOrigin(textBounds, num, direction, textSize, out double rotateDegrees);
        // The floating-object passes run only when the container is non-null and reports IsEmpty,
        // and the same test guards both passes so they run as a pair.
        if (oldFloatingObjectsContainer != null && oldFloatingObjectsContainer.IsEmpty())
        {
            // This pass is drawn without the cell border clip, unlike the other two.
            Draw(renderContext, textSize, textBounds, null, scaleFreeSpace, centerScaled, horizontalScale, verticalScale, rotateDegrees, square, ApplyScale);
        }
        if (texts != null)
        {
            Draw(renderContext, textSize, textBounds, cellBorderClip, scaleFreeSpace, centerScaled, horizontalScale, verticalScale, rotateDegrees, square, ArrangeItems);
        }
        if (oldFloatingObjectsContainer != null && oldFloatingObjectsContainer.IsEmpty())
        {
            Draw(renderContext, textSize, textBounds, cellBorderClip, scaleFreeSpace, centerScaled, horizontalScale, verticalScale, rotateDegrees, square, RestoreSelection);
        }
        // Shifts both container corners and every non-fixed entry by the draw offset, then draws
        // with KeepItem as the filter. Every entry's position is saved first, fixed ones included,
        // so it can be put back later.
        void ApplyScale(double diffX, double diffY)
        {
            ClipRegion first = oldFloatingObjectsContainer.GetFirstBounds();
            savedTopLeft = first.GetLocation();
            Vector2 location = savedTopLeft;
            MatrixOps.Offset(ref location, diffX, diffY);
            oldFloatingObjectsContainer.SetFirstBounds(new ClipRegion(location, first.GetSize()));
            ClipRegion second = oldFloatingObjectsContainer.GetSecondBounds();
            savedBottomRight = second.GetLocation();
            location = savedBottomRight;
            MatrixOps.Offset(ref location, diffX, diffY);
            oldFloatingObjectsContainer.SetSecondBounds(new ClipRegion(location, second.GetSize()));
            foreach (DrawItem fo in oldFloatingObjectsContainer.GetEntries())
            {
                location = fo.GetPosition();
                fo.SetSavedPosition(location);
                if (!fo.GetAnchorInfo().GetPlacement().IsFixed())
                {
                    MatrixOps.Offset(ref location, diffX, diffY);
                    fo.SetPosition(location);
                }
            }
            GeometryHelper.DrawItems(oldFloatingObjectsContainer, renderContext, pixelsToPointsMultiplier, options, false, KeepItem, null);
        }
        // Non-floating items are always drawn. A floating item already listed in the surface
        // container, while that surface reports IsEmpty, is skipped, and its saved position is
        // restored.
        bool KeepItem(DrawItem fo)
        {
            if (!fo.IsFloating())
            {
                return true;
            }
            if (GetSurface() != null && GetSurface().IsEmpty() && GetSurface().GetEntries().Contains(fo))
            {
                // In measure-only mode the shifted position and saved value are left as they are.
                if (!renderContext.IsMeasureOnly())
                {
                    fo.SetPosition(fo.GetSavedPosition().Value);
                    fo.SetSavedPosition(null);
                }
                return false;
            }
            return true;
        }
        // Draws the laid-out shapes at the offset chosen by the static Draw, with both floating
        // containers available to the shape code.
        void ArrangeItems(double diffX, double diffY)
        {
            ElementBase.DrawShapes(renderContext, texts, diffX, diffY, pixelsToPointsMultiplier, options, oldFloatingObjectsContainer, GetSurface());
        }
        // Grouped entries are hidden and moved into the surface container before drawing, so only
        // ungrouped ones draw here. Afterwards, the corners saved by ApplyScale are written back
        // while each current size is kept.
        void RestoreSelection(double diffX, double diffY)
        {
            if (GetSurface() != null)
            {
                foreach (DrawItem o in oldFloatingObjectsContainer.GetEntries())
                {
                    if (o.IsGrouped())
                    {
                        o.SetHidden(hidden: true);
                        GetSurface().GetEntries().Add(o);
                    }
                }
            }
            GeometryHelper.DrawItems(oldFloatingObjectsContainer, renderContext, pixelsToPointsMultiplier, options, true, IsVisibleOutsideGroup, null);
            oldFloatingObjectsContainer.SetFirstBounds(new ClipRegion(savedTopLeft, oldFloatingObjectsContainer.GetFirstBounds().GetSize()));
            oldFloatingObjectsContainer.SetSecondBounds(new ClipRegion(savedBottomRight, oldFloatingObjectsContainer.GetSecondBounds().GetSize()));
        }
        // Grouped items are drawn only when there is no surface container to take them.
        bool IsVisibleOutsideGroup(DrawItem fo)
        {
            return !fo.IsGrouped() || GetSurface() == null;
        }
    }
    /// <summary>
    /// Pushes render state only when clipping, rotation or scaling is needed, and pops it
    /// afterwards, so plain drawing leaves the context untouched. Each PrependTransform goes in
    /// front of the earlier ones, so the translate, rotate, center and scale calls must stay in
    /// this order.
    /// </summary>
    private static void Draw(DrawingContext2 renderContext, ImageSize textSize, ClipRegion textBounds, ClipPath? cellBorderClip, bool scaleFreeSpace, bool centerScaled, double horizontalScale, double verticalScale, double rotateDegrees, Vector2 square, Action<double, double> drawTexts)
    {
        bool clipped = cellBorderClip.HasValue;
        bool rotated = rotateDegrees != 0.0;
        // With free-space scaling any factor other than 1 counts. Otherwise only shrinking counts,
        // because FitRotated never returns a factor above 1.
        bool scaled = scaleFreeSpace ? horizontalScale != 1.0 || verticalScale != 1.0 : verticalScale < 1.0;
        bool pushed = clipped || rotated || scaled;
        if (pushed)
        {
            renderContext.Push();
        }
        if (clipped)
        {
            renderContext.IntersectClip(ClipRegion.Intersect(textBounds, cellBorderClip.Value));
        }
        if (rotated || scaled)
        {
            // A translation to 0,0 would do nothing, so it is skipped.
            if (square.X != 0f || square.Y != 0f)
            {
                renderContext.PrependTransform(Matrix3x2.CreateTranslation(square.X, square.Y));
            }
            if (rotated)
            {
                renderContext.PrependTransform(PointFactory.CreateRotation(rotateDegrees, 0.0, 0.0));
            }
            if (scaled)
            {
                if (centerScaled)
                {
                    renderContext.PrependTransform(PointFactory.CreateTranslation((textBounds.GetWidth() - textSize.GetWidth()) / 2.0, 0.0));
                }
                renderContext.PrependTransform(PointFactory.CreateScale(horizontalScale, verticalScale));
            }
            // When a transform is active it already holds the origin, so texts are drawn at 0,0.
            // Otherwise the origin is passed as a plain offset.
            drawTexts(0.0, 0.0);
        }
        else
        {
            drawTexts(square.X, square.Y);
        }
        if (pushed)
        {
            renderContext.Pop();
        }
    }
    /// <summary>
    /// For horizontal (rotated) text, width and height are swapped before comparing with the free
    /// space. The result never grows. For example, a 200x50 size in 100x300 space, not horizontal,
    /// gives factors 0.5 and 6, so the scale is 0.5 and the result is 100x25.
    /// </summary>
    private static ImageSize FitRotated(ImageSize size, ImageSize freeSpace, bool horizontal, out double scale)
    {
        double widthScale = freeSpace.GetWidth() / (horizontal ? size.GetHeight() : size.GetWidth());
        double heightScale = freeSpace.GetHeight() / (horizontal ? size.GetWidth() : size.GetHeight());
        scale = (widthScale >= 1.0 && heightScale >= 1.0) ? 1.0 : (heightScale < widthScale ? heightScale : widthScale);
        return new(size.GetWidth() * scale, size.GetHeight() * scale);
    }
    /// <summary>
    /// Each axis is fitted separately. For example, 200x50 text in a 100x100 space gives a
    /// horizontal scale of 0.5 and a vertical scale of 2.
    /// </summary>
    private static void ComputeScale(ImageSize size, ImageSize freeSpace, out double horizontalScale, out double verticalScale)
    {
        horizontalScale = freeSpace.GetWidth() / size.GetWidth();
        verticalScale = freeSpace.GetHeight() / size.GetHeight();
    }
    /// <summary>
    /// Top alignment, or no spare room, gives 0. Bottom alignment uses all the spare room and
    /// Center uses half. For example, a free height of 100 and text height 40 with Center gives 30.
    /// Any other alignment throws.
    /// </summary>
    private static double GetAlignmentOffset(double height, ImageSize freeSpace, VerticalAlignment4 align, bool vertical)
    {
        if (align == VerticalAlignment4.Top)
        {
            return 0.0;
        }

        double num = ((vertical ? freeSpace.GetWidth() : freeSpace.GetHeight()) - height);
        if (num <= 0.0)
        {
            return 0.0;
        }
        switch (align)
        {
            case VerticalAlignment4.Bottom:
                return num;
            case VerticalAlignment4.Center:
                return num / 2.0;
            default:
                throw new NotSupportedException(StringTable.GetLabel(-535805957));
        }
    }
    /// <summary>
    /// Each direction sets a rotation and moves the origin to the corner where rotated text starts.
    /// At 90 degrees the origin is on the right edge, or text-height right of the left edge for the
    /// left-anchored East Asian case. At 270 degrees it is the bottom-left corner. The alignment
    /// offset is applied across the text flow.
    /// </summary>
    private static Vector2 GetOrigin(ClipRegion bounds, double moveOffset, TextDirection2 type, ImageSize textSize, out double rotateDegrees)
    {
        switch (type)
        {
            case TextDirection2.LeftToRight:
                rotateDegrees = 0.0;
                return PointFactory.CreatePoint(bounds.GetX(), bounds.GetY() + moveOffset);
            case TextDirection2.TopToBottom:
            case TextDirection2.TopToBottomEastAsian:
                rotateDegrees = 90.0;
                return PointFactory.CreatePoint(bounds.GetX() + bounds.GetWidth() - moveOffset, bounds.GetY());
            case TextDirection2.TopToBottomEastAsianLeft:
                rotateDegrees = 90.0;
                return PointFactory.CreatePoint(bounds.GetX() + textSize.GetHeight() + moveOffset, bounds.GetY());
            case TextDirection2.BottomToTop:
                rotateDegrees = 270.0;
                return PointFactory.CreatePoint(bounds.GetX() + moveOffset, bounds.GetY() + bounds.GetHeight());
            default:
                throw new NotSupportedException(StringTable.GetLabel(-535806189));
        }
    }
    /// <summary>
    /// Collects the results of one layout run: the bounding content the formatter works in, shared
    /// options, the floating-object container and the web flag. Finish fixes the shapes that
    /// ShapeRenderer reads back.
    /// </summary>
    private sealed class ShapeLayoutContext : RecordBase3
    {
        private EditorContext content;
        private Shape[] shapes;
        private readonly NameRegistry options;
        private readonly ISpatialQuery floatingObjects;
        private readonly bool isWeb;
        public ShapeLayoutContext(EditorContext content, NameRegistry options, ISpatialQuery floatingObjects, bool isWeb)
        {
            this.content = content;
            this.isWeb = isWeb;
            this.options = options;
            this.floatingObjects = floatingObjects;
        }
        public Shape[] GetShapes()
        {
            return shapes;
        }
        private void SetShapes(Shape[] value)
        {
            shapes = value;
        }
        public NameRegistry GetOptions()
        {
            return options;
        }
        public ISpatialQuery GetFloatingObjects()
        {
            return floatingObjects;
        }
        public bool IsWeb()
        {
            return isWeb;
        }
        /// <summary>
        /// Hands the content over only once. Later TakeContent or GetContent calls return null.
        /// </summary>
        public EditorContext TakeContent()
        {
            EditorContext result = content;
            content = null;
            return result;
        }
        public EditorContext GetContent()
        {
            return content;
        }
        /// <summary>
        /// Copies the list into an array, so changes made to the list afterwards do not reach the
        /// stored shapes.
        /// </summary>
        public void Finish(IList<Shape> items)
        {
            SetShapes(items.ToArray());
        }
        /// <summary>
        /// Outside web mode the editor mode is always None, whatever the content says.
        /// </summary>
        public EditorMode GetEditorMode(EditorContent editorContent)
        {
            if (!IsWeb())
            {
                return EditorMode.None;
            }
            return editorContent.GetMode();
        }
    }
}
/// <summary>
/// A width and height pair that rejects negative values. Equality compares both doubles exactly,
/// and the hash code combines the same two values so it agrees with Equals.
/// </summary>
internal struct SizeValue : IEquatable<SizeValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double height;
    public SizeValue(double width, double height)
    {
        // Only values below zero are rejected; NaN passes both checks, because comparisons with
        // NaN are false.
        if (width < 0.0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535383654), FormatHelper.FormatItem(0));
        }
        if (height < 0.0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535383659), FormatHelper.FormatItem(0));
        }
        this.width = width;
        this.height = height;
    }
    public readonly double Width()
    {
        return width;
    }
    public readonly double Height()
    {
        return height;
    }
    public bool Equals(SizeValue other)
    {
        return Width() == other.Width() && Height() == other.Height();
    }
    public override bool Equals(object obj)
    {
        if (obj is SizeValue)
        {
            SizeValue other = (SizeValue)obj;
            return Equals(other);
        }
        return false;
    }
    public override int GetHashCode()
    {
        return HashBuilder.Combine(Width().GetHashCode(), Height().GetHashCode());
    }
    public override string ToString()
    {
        // A null format provider means the current culture formats both numbers.
        return string.Format(null, StringTable.GetLabel(-535383680), Width(), Height());
    }
}
/// <summary>
/// Marks a record with a fixed identifier. Reading and holding its payload is left to the
/// RawPayloadRecord base.
/// </summary>
internal sealed class SheetRecordA : RawPayloadRecord
{
    public override int GetRecordId()
    {
        return 496;
    }
    public SheetRecordA(BinaryRecordReader workbook)
        : base(workbook)
    {
    }
}
/// <summary>
/// Same pattern as SheetRecordA with a different fixed identifier.
/// </summary>
internal sealed class SheetRecordB : RawPayloadRecord
{
    public override int GetRecordId()
    {
        return 640;
    }
    public SheetRecordB(BinaryRecordReader workbook)
        : base(workbook)
    {
    }
}
/// <summary>
/// The binary layout is a cell range block, one flag bit, seven padding bits and a block of
/// length-prefixed blobs. The reading constructor and ProcessRecord use the same order, so any
/// change must be made in both.
/// </summary>
internal sealed class WindowInfoRecord : RecordBase4
{
    public override int GetRecordId()
    {
        return 426;
    }
    private CellRangeBounds header;
    private bool flag;
    private LengthPrefixedBlobs footer;
    public WindowInfoRecord(BinaryRecordReader workbook)
    {
        SetHeader(new(workbook));
        SetFlag(workbook.ReadBit());
        // The flag and the padding together fill eight bits, which keeps the footer aligned.
        workbook.SkipBits(7);
        SetFooter(new(workbook));
    }
    /// <summary>
    /// Leaves header and footer null. Both setters must be called before writing, because
    /// ProcessRecord calls WriteTo on both.
    /// </summary>
    public WindowInfoRecord()
    {
    }
    public CellRangeBounds GetHeader()
    {
        return header;
    }
    public void SetHeader(CellRangeBounds value)
    {
        header = value;
    }
    public bool GetFlag()
    {
        return flag;
    }
    public void SetFlag(bool value)
    {
        flag = value;
    }
    public LengthPrefixedBlobs GetFooter()
    {
        return footer;
    }
    public void SetFooter(LengthPrefixedBlobs value)
    {
        footer = value;
    }
    protected override void ProcessRecord(BinaryBitWriter book)
    {
        GetHeader().WriteTo(book);
        book.WriteBit(GetFlag());
        book.WriteZeroBits(7);
        GetFooter().WriteTo(book);
    }
}
/// <summary>
/// Resolves sheet and defined-name text for formula tokens in the Xlsb format. The extern sheet
/// table and sheet list must be filled before any lookup, since each method indexes into them
/// directly.
/// </summary>
internal sealed class WorkbookContext3 : IFormulaResolver2
{
    private ExternSheetTable externSheetTable;
    private readonly ExcelFile workbook;
    private readonly IList<SheetInfo> sheets = new List<SheetInfo>();
    private readonly IList<ChartFlagsRecord> names = new List<ChartFlagsRecord>();
    private readonly IDictionary<ContentRecord, string> nameTexts = new Dictionary<ContentRecord, string>();
    public WorkbookContext3(ExcelFile book)
    {
        workbook = book;
    }
    public IList<SheetInfo> GetSheets()
    {
        return sheets;
    }
    public ExternSheetTable GetExternSheetTable()
    {
        return externSheetTable;
    }
    public void SetExternSheetTable(ExternSheetTable value)
    {
        externSheetTable = value;
    }
    public IList<ChartFlagsRecord> GetNames()
    {
        return names;
    }
    public IDictionary<ContentRecord, string> GetNameTexts()
    {
        return nameTexts;
    }
    public ExternalRef GetSheetReference(int externIndex)
    {
        // The extern index selects an entry, and its book index selects the sheet info whose
        // record type decides support. Only local-book and self-book records are accepted.
        ExternSheetEntry entry = GetExternSheetTable().GetEntries()[externIndex];
        RecordBase4 record = GetSheets()[(int)entry.GetBookIndex()].GetRecord();
        if (!(record is LocalBookRecord || record is SelfBookRecord))
        {
            throw new NotSupportedException(StringTable.GetLabel(-535152160));
        }
        return null;
    }
    public string GetSheetFirstNameByExternSheet(int externIndex)
    {
        ExternSheetEntry entry = GetExternSheetTable().GetEntries()[externIndex];
        SheetInfo sheet = GetSheets()[(int)entry.GetBookIndex()];
        RecordBase4 record = sheet.GetRecord();
        if (!(record is LocalBookRecord || record is SelfBookRecord))
        {
            throw new NotSupportedException(StringTable.GetLabel(-535152160));
        }
        // A self-book reference resolves to the active worksheet's name, or null when there is no
        // active worksheet.
        if (sheet.GetRecord() is SelfBookRecord)
        {
            return workbook.Worksheets.ActiveWorksheet?.Name;
        }
        // A negative last sheet index gives an empty name. Both name methods test the last index,
        // not the first.
        if (entry.GetLastSheetIndex() < 0)
        {
            return string.Empty;
        }
        return workbook.Worksheets[entry.GetFirstSheetIndex()].Name;
    }
    public string GetSheetLastNameByExternSheet(int externIndex)
    {
        ExternSheetEntry entry = GetExternSheetTable().GetEntries()[externIndex];
        SheetInfo sheet = GetSheets()[(int)entry.GetBookIndex()];
        RecordBase4 record = sheet.GetRecord();
        if (!(record is LocalBookRecord || record is SelfBookRecord))
        {
            throw new NotSupportedException(StringTable.GetLabel(-535152160));
        }
        if (sheet.GetRecord() is SelfBookRecord)
        {
            return workbook.Worksheets.ActiveWorksheet?.Name;
        }
        if (entry.GetLastSheetIndex() < 0)
        {
            return string.Empty;
        }
        return workbook.Worksheets[entry.GetLastSheetIndex()].Name;
    }
    public string GetExternNameText(NameXPtg nameXptg)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535152323));
    }
    /// <summary>
    /// The name token's index points straight into the names list, so the list order must match the
    /// order the tokens were written against.
    /// </summary>
    public string GetNameText(NamePtg namePtg)
    {
        return GetNames()[namePtg.GetIndex()].GetTitle();
    }
    public WorkbookFormat PtgFormat => WorkbookFormat.Xlsb;
}
/// <summary>
/// Pairs a from-anchor and to-anchor with a shape name and id. The anchors can be replaced, but the
/// name and id stay fixed after construction.
/// </summary>
internal sealed class ReferenceEntry
{
    private CellAnchor.From leftPart;
    private CellAnchor.To rightPart;
    private readonly string name;
    private readonly int index;
    public ReferenceEntry(CellAnchor.From boundAnchor, CellAnchor.To toAnchor, string shapeName, int shapeId)
    {
        SetLeftPart(boundAnchor);
        SetRightPart(toAnchor);
        name = shapeName;
        index = shapeId;
    }
    public CellAnchor.From GetLeftPart()
    {
        return leftPart;
    }
    public void SetLeftPart(CellAnchor.From value)
    {
        leftPart = value;
    }
    public CellAnchor.To GetRightPart()
    {
        return rightPart;
    }
    public void SetRightPart(CellAnchor.To value)
    {
        rightPart = value;
    }
    public string GetName()
    {
        return name;
    }
    public int GetIndex()
    {
        return index;
    }
}
/// <summary>
/// Carries a sigma and a kernel size for the processor it creates. The parameterless form uses
/// sigma 3 and takes the second value from GaussianKernels.GetKernelRadius.
/// </summary>
internal sealed class ScaleOptions : Operation
{
    private readonly float strength;
    private readonly int levels;
    public ScaleOptions()
        : this(3f, GaussianKernels.GetKernelRadius(3f))
    {
    }
    public ScaleOptions(float radii)
        : this(radii, GaussianKernels.GetKernelRadius(radii))
    {
    }
    /// <summary>
    /// Derives sigma as a third of the kernel size; for example, 9 gives sigma 3.0.
    /// </summary>
    public ScaleOptions(int kernelSize)
        : this((float)kernelSize / 3f, kernelSize)
    {
    }
    public ScaleOptions(float sigma, int kernelSize)
    {
        strength = sigma;
        levels = kernelSize;
    }
    public float GetStrength()
    {
        return strength;
    }
    public int GetLevels()
    {
        return levels;
    }
    /// <summary>
    /// Passes this instance to the processor, which reads strength and levels from it.
    /// </summary>
    public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> source, RenderOptions sourceBounds)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return new ScaleProcessor<TPixel>(configuration, this, source, sourceBounds);
    }
}
/// <summary>
/// Every overload ends in SeriesExtensions.AddSeries with a DashPattern built from dashes. A brush
/// and width are wrapped in a ScaleOperation, and a colour is wrapped in an ItemWrapper and
/// forwarded to the brush overloads.
/// </summary>
internal static class PathExtensions
{
    public static IStyleContext bppl(this IStyleContext pen, Chart2 bindHandler, Brush sf, float width, Canvas converter, Point2F[] dashes)
    {
        return SeriesExtensions.AddSeries(pen, bindHandler, new ScaleOperation(sf, width), new DashPattern(dashes), converter);
    }
    public static IStyleContext bppl(this IStyleContext pen, Brush sf, float width, Canvas converter, Point2F[] dashes)
    {
        return SeriesExtensions.AddSeries(pen, new ScaleOperation(sf, width), new DashPattern(dashes), converter);
    }
    public static IStyleContext bppl(this IStyleContext pen, ColorValue3 color, float width, Canvas converter, Point2F[] dashes)
    {
        return pen.bppl(new ItemWrapper(color), width, converter, dashes);
    }
    public static IStyleContext bppl(this IStyleContext pen, Chart2 bindHandler, ColorValue3 color, float width, Canvas converter, Point2F[] dashes)
    {
        return pen.bppl(bindHandler, new ItemWrapper(color), width, converter, dashes);
    }
    public static IStyleContext bppl(this IStyleContext pen, Chart2 bindHandler, ShapeBase2 brush, Canvas converter, Point2F[] dashes)
    {
        return SeriesExtensions.AddSeries(pen, bindHandler, brush, new DashPattern(dashes), converter);
    }
    public static IStyleContext bppl(this IStyleContext pen, ShapeBase2 brush, Canvas converter, Point2F[] dashes)
    {
        return SeriesExtensions.AddSeries(pen, brush, new DashPattern(dashes), converter);
    }
}
/// <summary>
/// A shared instance is built once with default options. Size limits default to 4 GiB per
/// allocation on 64-bit and 1 GiB on 32-bit, with a length cap of 2^30 elements.
/// </summary>
internal abstract class MemoryAllocator
{
    protected internal abstract int GetBufferCapacity();
    private static readonly MemoryAllocator shared = Create();
    private long maxBytes = (Environment.Is64BitProcess ? 4294967296L : 1073741824L);
    private int maxLength = 1073741824;
    public abstract IMemoryOwner<T> Allocate<T>(int length, AllocationMode options)
        where T : struct;
    protected MemoryAllocator()
    {
    }
    public static MemoryAllocator GetShared()
    {
        return shared;
    }
    internal long GetMaxBytes()
    {
        return maxBytes;
    }
    private void SetMaxBytes(long value)
    {
        maxBytes = value;
    }
    internal int GetMaxLength()
    {
        return maxLength;
    }
    private void SetMaxLength(int value)
    {
        maxLength = value;
    }
    public static MemoryAllocator Create()
    {
        return Create(default(AllocatorOptions));
    }
    /// <summary>
    /// Without a megabyte limit the pool keeps the default caps. With one, bytes become megabytes
    /// times 1024 times 1024, and the length cap becomes the smaller of that and the current cap.
    /// For example, 512 gives 536870912 for both, while 2048 keeps the length at 1073741824.
    /// </summary>
    public static MemoryAllocator Create(AllocatorOptions options)
    {
        PoolAllocator pool = new(options.GetPoolSize());
        if (!options.GetMaxMegabytes().HasValue)
        {
            return pool;
        }
        pool.SetMaxBytes(options.GetMaxMegabytes().Value * 1024L * 1024L);
        pool.SetMaxLength((int)Math.Min(pool.GetMaxLength(), pool.GetMaxBytes()));
        return pool;
    }
    /// <summary>
    /// Memory is cleared only when the Clean flag is set; otherwise callers must not rely on its
    /// contents.
    /// </summary>
    public virtual Buffer2<T> AllocateBuffer<T>(int length, AllocationMode options)
    {
        Buffer2<T> buffer = new(length);
        if (FlagExtensions.HasFlags(options, AllocationMode.Clean))
        {
            buffer.GetSpan().Clear();
        }
        return buffer;
    }
    /// <summary>
    /// Has no effect in this base class.
    /// </summary>
    public virtual void ReleaseUnused()
    {
    }
    /// <summary>
    /// Builds the tiled buffer with this allocator, so its tiles come from the same allocator.
    /// </summary>
    internal virtual TiledBuffer<T> AllocateTiled<T>(long size, long maxCapacity, int bufferSize, AllocationMode options)
        where T : struct
    {
        return TiledBuffer<T>.Create(this, size, bufferSize, options);
    }
}
