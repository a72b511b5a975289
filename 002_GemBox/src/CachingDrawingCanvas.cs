/*
 * Turns drawing calls into a list of records, giving each brush, pen and font a 1-based index in
 * objectTable so a create record is written once, and later uses write only a select marker when
 * the selected object changes. Brushes and pens that match a stock object get a fixed high-bit
 * index instead and are kept in stockObjects. A stack of DrawingState holds the selected brush,
 * pen, font, text alignment, background mode, text colour and transform: BeginState saves it and
 * EndState restores it. Images are decoded, re-encoded as BMP when needed and cached per image and
 * transform. The constructor pushes a base state that Dispose pops, so BeginState and EndState
 * calls must balance before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;

sealed class CachingDrawingCanvas : DrawingSurfaceBase, IDisposable
{
    /// <summary>
    /// Stock indices have the high bit set, so they stay apart from the small 1-based positions
    /// that objectTable hands out.
    /// </summary>
    private const uint StockWhiteBrush = 0x80000000;
    private const uint StockBlackBrush = 0x80000004;
    private const uint StockNullBrush = 0x80000005;
    private const uint StockWhitePen = 0x80000006;
    private const uint StockBlackPen = 0x80000007;
    private const uint StockNullPen = 0x80000008;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 translation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Vector2 scale;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IntSize2D clipRegion;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StateStack stateStack = new StateStack();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<(CachedImage, Matrix3x2), ImageRecord> imageCache = new Dictionary<(CachedImage, Matrix3x2), ImageRecord>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<object, ImageSource3> objectCache = new Dictionary<object, ImageSource3>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<CachedImage, object> imageObjects = new Dictionary<CachedImage, object>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<object> objectTable = new List<object>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<object, uint> stockObjects = new Dictionary<object, uint>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<(Brush4, Matrix3x2), object> brushCache = new Dictionary<(Brush4, Matrix3x2), object>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Stroke, PenHandle> penCache = new Dictionary<Stroke, PenHandle>();

    public CachingDrawingCanvas(BitmapCache cache, bool option1 = false, bool option2 = false, bool option3 = false)
        : base(cache, option1, option2)
    {
        // Base state, so Peek works straight away; Dispose pops it.
        stateStack.Push();
    }

    public Vector2 GetTranslation()
    {
        return translation;
    }

    public void SetTranslation(Vector2 value)
    {
        translation = value;
    }

    public Vector2 GetScale()
    {
        return scale;
    }

    public void SetScale(Vector2 value)
    {
        scale = value;
    }

    public IntSize2D GetClipRegion()
    {
        return clipRegion;
    }

    public void SetClipRegion(IntSize2D value)
    {
        clipRegion = value;
    }

    private DrawingState GetCurrentState()
    {
        return stateStack.Peek();
    }

    public Matrix3x2 GetTransform()
    {
        return GetCurrentState().Transform;
    }

    protected override DrawingContext3 CreateDrawingContextCore(object target)
    {
        CommandSink sink = target as CommandSink;
        // Only a CommandSink target gets a context; any other target, including null, returns
        // null.
        if (sink != null)
            return new CommandDrawingContext(sink, this);
        return null;
    }

    public void Dispose()
    {
        // The base state is popped first; if a state from BeginState is still on the stack, the
        // check below throws after the caches have been cleared. A second Dispose throws from Pop.
        // objectTable and stockObjects are not cleared.
        stateStack.Pop();
        imageCache.Clear();
        objectCache.Clear();
        imageObjects.Clear();
        brushCache.Clear();
        penCache.Clear();
        if (!stateStack.IsEmpty())
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898436739));
    }

    /// <summary>
    /// Returns true when the object is already known, from objectTable (found with Equals) or from
    /// stockObjects. Otherwise it appends the object and returns false with its new index, for
    /// example 1 for the first object, and the caller must either write a create record or remove
    /// that entry.
    /// </summary>
    private bool TryGetObjectIndex(object value, out uint index)
    {
        int position = objectTable.IndexOf(value);
        if (position != -1)
        {
            index = (uint)(position + 1);
            return true;
        }
        if (stockObjects.TryGetValue(value, out index))
            return true;
        index = (uint)(objectTable.Count + 1);
        objectTable.Add(value);
        return false;
    }

    private static bool ChangeValue<T>(ref T? field, ref T value) where T : struct
    {
        // A null field always counts as a change, so the first select in a fresh state is always
        // written.
        if (field.HasValue && EqualityComparer<T>.Default.Equals(field.Value, value))
            return false;
        field = value;
        return true;
    }

    private static bool ChangeValue<T>(ref T field, T value) where T : class
    {
        // Uses default equality: null against a non-null value is a change.
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        return true;
    }

    public void EmitBrush(Brush4 brush, List<Box> records)
    {
        uint index;
        if (!TryGetObjectIndex(brush, out index))
        {
            uint tableIndex = index;
            // Transparent brushes map to the null stock brush, PresetColors.AllInk to
            // StockWhiteBrush and PresetColors.Black to StockBlackBrush. Any other brush keeps its
            // table index.
            if (brush.IsTransparent())
                index = StockNullBrush;
            else if (brush == PresetColors.AllInk)
                index = StockWhiteBrush;
            else if (brush == PresetColors.Black)
                index = StockBlackBrush;
            if (tableIndex != index)
            {
                // The entry appended by TryGetObjectIndex is the last one, so removing it keeps
                // the table dense. For example, with 3 entries, index 4 is added and then removed
                // at position 3.
                objectTable.RemoveAt((int)tableIndex - 1);
                stockObjects.Add(brush, index);
            }
            else
            {
                // A create record is written only for brushes that are not stock, as for pens.
                records.Add(BrushRecord.Create(index, (ContentData)brush));
            }
        }
        // A select is written even for stock indices, but only when the brush differs from the
        // current state's brush.
        if (ChangeValue(ref GetCurrentState().Brush, ref brush))
            records.Add(Marker.Select(index));
    }

    public void EmitPen(Stroke stroke, List<Box> records)
    {
        uint index;
        if (!TryGetObjectIndex(stroke, out index))
        {
            DashPattern dash = stroke.GetDash();
            PenStyle dashStyle = PenStyle.PS_COSMETIC;
            // A dash array with 2 entries gives dash when its first entry is at least 2, otherwise
            // dot. One with 4 entries gives dash-dot only if the first entry is at least 2 and the
            // third is 1, and 6 entries need the fifth to be 1 as well. Any other count or pattern
            // keeps PS_COSMETIC. For example, [3,1] gives PS_DASH and [1,1] gives PS_DOT.
            switch (dash.GetCount())
            {
                case 2:
                    if (dash[0] >= 2d)
                        dashStyle = PenStyle.PS_DASH;
                    else
                        dashStyle = PenStyle.PS_DOT;
                    break;
                case 4:
                    if (dash[0] >= 2d && dash[2] == 1d)
                        dashStyle = PenStyle.PS_DASHDOT;
                    break;
                case 6:
                    if (dash[0] >= 2d && dash[2] == 1d && dash[4] == 1d)
                        dashStyle = PenStyle.PS_DASHDOTDOT;
                    break;
            }

            StrokeCap cap = stroke.GetCap();
            PenStyle capStyle;
            // PS_COSMETIC also stands in for round caps and, below, round joins.
            if (cap == StrokeCap.Round)
                capStyle = PenStyle.PS_COSMETIC;
            else if (cap == StrokeCap.Square)
                capStyle = PenStyle.PS_ENDCAP_SQUARE;
            else
                capStyle = PenStyle.PS_ENDCAP_FLAT;

            StrokeJoin join = stroke.GetJoin();
            PenStyle joinStyle;
            if (join == StrokeJoin.Round)
                joinStyle = PenStyle.PS_COSMETIC;
            else if (join == StrokeJoin.Bevel)
                joinStyle = PenStyle.PS_JOIN_BEVEL;
            else
                joinStyle = PenStyle.PS_JOIN_MITER;

            uint tableIndex = index;
            // Only undashed pens with a flat cap, a miter join and thickness 0 or 1 can be stock.
            // Thickness 0 or an invisible stroke gives the null pen; otherwise the paint picks the
            // white or black pen, and any other paint stays in the table.
            if (dashStyle == PenStyle.PS_COSMETIC && capStyle == PenStyle.PS_ENDCAP_FLAT && joinStyle == PenStyle.PS_JOIN_MITER)
            {
                if (stroke.GetThickness() == 0d || stroke.GetThickness() == 1d)
                {
                    if (stroke.IsInvisible() || stroke.GetThickness() == 0d)
                        index = StockNullPen;
                    else if (stroke.GetPaint() == PresetColors.AllInk)
                        index = StockWhitePen;
                    else if (stroke.GetPaint() == PresetColors.Black)
                        index = StockBlackPen;
                }
            }
            if (tableIndex != index)
            {
                objectTable.RemoveAt((int)tableIndex - 1);
                stockObjects.Add(stroke, index);
            }
            else
            {
                PenStyle style = dashStyle | capStyle | joinStyle | PenStyle.PS_GEOMETRIC;
                // The width is thickness times translation.X, truncated by the int cast; for
                // example, 0.5 × 1 gives 0.
                CreatePenRecord record = CreatePenRecord.Create(index, style, (int)(stroke.GetThickness() * GetTranslation().X), (ContentData)stroke.GetPaint());
                records.Add(record);
            }
        }
        if (ChangeValue(ref GetCurrentState().Pen, ref stroke))
            records.Add(Marker.Select(index));
    }

    public void EmitFont(TextFont font, List<Box> records)
    {
        uint index;
        if (!TryGetObjectIndex(font, out index))
        {
            FontDescriptor2 descriptor = font.GetFontDescriptor();
            CacheEntry face = descriptor.GetFace();
            string familyName = descriptor.GetFamilyName();
            int weight = (descriptor.IsBold() || face.IsBold() ? GemBox.Drawing.FontWeights.Bold : GemBox.Drawing.FontWeights.Normal).GetValue();
            bool italic = descriptor.IsItalic() || face.IsItalic();
            // For example, size 12 with translation.Y 1.5 gives height 18, which is passed as -18.
            int height = (int)(font.GetSize() * GetTranslation().Y);
            FontRecord record = FontRecord.Create(index, familyName, 0, -height, weight, italic);
            records.Add(record);
        }
        // TextFont is a class, so the reference-type overload with default equality is used.
        if (ChangeValue(ref GetCurrentState().Font, font))
            records.Add(Marker.Select(index));
    }

    public void EmitGeometry(TextAlignFlags align, List<Box> records)
    {
        // The alignment is tracked in the state's Clip slot and written only when it changes.
        if (ChangeValue(ref GetCurrentState().Clip, ref align))
            records.Add(TextAlignRecord.Create(align));
    }

    public void EmitOpacity(BackgroundMode mode, List<Box> records)
    {
        if (ChangeValue(ref GetCurrentState().Opacity, ref mode))
            records.Add(BackgroundModeRecord.Create(mode));
    }

    public void EmitSolidBrush(Brush4 brush, List<Box> records)
    {
        // The text colour record is written only on change, then the same brush is also selected
        // as the fill brush.
        if (ChangeValue(ref GetCurrentState().SolidBrush, ref brush))
            records.Add(TextColorRecord.Create((ContentData)brush));
        EmitBrush(brush, records);
    }

    public ImageSource3 GetCachedObject(object key)
    {
        ImageSource3 value;
        if (!objectCache.TryGetValue(key, out value))
            return null;
        return value;
    }

    public void CacheObject(object key, ImageSource3 value)
    {
        // Dictionary.Add throws on a key that is already present.
        objectCache.Add(key, value);
    }

    public void EmitImage(BitmapImageSource source, PreciseRect bounds, Matrix3x2 transform, List<Box> records)
    {
        CachedImage image = GetOwnerContext()[source];
        // Sources with no cached image produce no record.
        if (image == null)
            return;
        IntRect rect = IntRect.Create(bounds, GetTranslation());
        ImageRecord record;
        if (imageCache.TryGetValue((image, transform), out record))
        {
            if (record != null)
            {
                // The cached pixel data is reused, but a copy gets the new rectangle so the cached
                // record keeps its own bounds. A cached null passes through unchanged.
                ImageRecord copy = record.Copy();
                copy.SetBounds(rect);
                copy.SetLeft(rect.Left());
                copy.SetTop(rect.Top());
                copy.SetWidth(rect.Width());
                copy.SetHeight(rect.Height());
                record = copy;
            }
        }
        else
        {
            MemoryStream stream = new MemoryStream(image.GetImageData());
            ImageDecoder3 decoder = GetOwnerContext().GetEncoders().ReadDocument(stream);
            record = CreateImageRecord(decoder, stream, rect, transform);
            // The result is cached even when it is null.
            imageCache.Add((image, transform), record);
        }
        records.Add(record);
    }

    private ImageRecord CreateImageRecord(ImageDecoder3 decoder, MemoryStream stream, IntRect rect, Matrix3x2 transform)
    {
        ImageRecord record;
        try
        {
            RasterImageFrame frame = decoder.GetFrames().GetFrame(0);
            BitmapFrameHolder holder = new BitmapFrameHolder(frame, null);
            int width = frame.GetPixelWidth();
            int height = frame.GetPixelHeight();
            // Anything other than BMP is re-encoded as BMP from the first frame, and the decoded
            // stream is disposed and replaced.
            if (decoder.GetFormat() != ImageFormat3.Bmp)
            {
                MemoryStream converted = new MemoryStream();
                EncoderChain encoders = GetOwnerContext().GetEncoders();
                EncodeJob job = new EncodeJob();
                job.SetFormat(ImageFormat3.Bmp);
                job.Frames = new List<BitmapFrame2>(1) { holder };
                job.SetOutput(converted);
                encoders.WriteSaveRequest(job);
                stream.Dispose();
                stream = converted;
                stream.Position = 0L;
            }
            // The BMP layout is a 14-byte file header, then a 40-byte info header, then everything
            // else, which goes into bits. For example, a 1000-byte stream gives 946 bytes of bits.
            byte[] header = new byte[40];
            byte[] bits = new byte[stream.Length - header.Length - 14L];
            stream.Position = 14L;
            stream.Read(header, 0, header.Length);
            stream.Read(bits, 0, bits.Length);
            record = ImageRecord.Create(rect, width, height, header, bits);
        }
        catch
        {
            // Any exception while decoding, converting or reading gives a null record.
            record = null;
        }
        return record;
    }

    public void BeginState()
    {
        // The new top is a clone of the current state, so changes made until EndState are
        // discarded when it is popped.
        stateStack.Push();
    }

    public void EndState()
    {
        stateStack.Pop();
    }

    public void SetTransform(Matrix3x2 transform)
    {
        // The transform is prepended to the current transform rather than replacing it, and
        // EndState undoes it.
        MatrixExtensions.PrependTransform(ref GetCurrentState().Transform, in transform);
    }

    /// <summary>
    /// A null field means nothing is selected yet, which forces the next Emit call to write its
    /// record.
    /// </summary>
    private sealed class DrawingState
    {
        internal Brush4? Brush;
        internal Stroke? Pen;
        internal TextFont Font;
        internal TextAlignFlags? Clip;
        internal BackgroundMode? Opacity;
        internal Brush4? SolidBrush;
        internal Matrix3x2 Transform;

        public DrawingState Clone()
        {
            // A shallow copy: value fields are copied, while the Font reference is shared.
            return (DrawingState)MemberwiseClone();
        }
    }

    private sealed class StateStack
    {
        private readonly Stack<DrawingState> states = new Stack<DrawingState>();

        public bool IsEmpty()
        {
            return states.Count == 0;
        }

        public DrawingState Peek()
        {
            return states.Peek();
        }

        public void Push()
        {
            // An empty stack gets a fresh state; otherwise the top is cloned.
            states.Push(IsEmpty() ? new DrawingState() : Peek().Clone());
        }

        public void Pop()
        {
            // Popping an empty stack throws instead of letting Stack throw.
            if (IsEmpty())
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898436757));
            states.Pop();
        }
    }
}
