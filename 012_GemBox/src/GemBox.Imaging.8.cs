using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class DrawingComparer
{
    private RgbColor referenceColor;

    private bool hasReferenceColor;

    private readonly Queue<Drawing> pendingDrawings = new Queue<Drawing>();

    public bool MatchesLowerBound(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesLowerBoundChannel);
    }

    public bool MatchesUpperBound(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesUpperBoundChannel);
    }

    /// <summary>
    /// The reference starts at black and is raised, channel by channel, to the maximum of every
    /// colour in the second drawing. Every colour in the first drawing must then be at least that
    /// maximum on all three channels.
    /// </summary>
    public bool MatchesBlackBound(Drawing first, Drawing second)
    {
        referenceColor = new RgbColor(0, 0, 0);
        return VisitColors(second, MaximizeReference) && VisitColors(first, IsAtLeastReference);
    }

    /// <summary>
    /// The reference starts at white and is lowered to the channel-wise minimum of the second
    /// drawing's colours. Every colour in the first drawing must then be at most that minimum.
    /// </summary>
    public bool MatchesWhiteBound(Drawing first, Drawing second)
    {
        referenceColor = new RgbColor(255, 255, 255);
        return VisitColors(second, MinimizeReference) && VisitColors(first, (RgbColor color) => color <= referenceColor);
    }

    public bool MatchesScreenBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesScreenChannel);
    }

    public bool MatchesSoftLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesSoftLightChannel);
    }

    public bool MatchesHardLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesHardLightChannel);
    }

    public bool MatchesVividLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesVividLightChannel);
    }

    public bool MatchesReverseHardLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesReverseHardLightChannel);
    }

    public bool MatchesHalfBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesHalfChannel);
    }

    public bool MatchesNoneBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesNoneChannel);
    }

    public bool IsSameChromaAndLuma(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetChroma() == other.GetChroma() && color.GetLuma() == other.GetLuma();
    }

    public bool IsSameHueChromaAndLuma(Drawing first, Drawing second)
    {
        // A grey second colour, with chroma 0, has no defined hue, so only luma is compared.
        // Otherwise the first colour must have nonzero chroma before GetHue is called, because
        // GetHue divides by chroma.
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && ((other.GetChroma() == 0) ? (color.GetLuma() == other.GetLuma()) : (color.GetChroma() > 0 && color.GetHue() == other.GetHue() && color.GetLuma() == other.GetLuma()));
    }

    public bool IsSameLuma(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetLuma() == other.GetLuma();
    }

    public bool IsSameChromaAndHue(Drawing first, Drawing second)
    {
        // The chroma-0 test short-circuits before GetHue, which would otherwise divide by zero for
        // a grey.
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetChroma() == other.GetChroma() && (color.GetChroma() == 0 || color.GetHue() == other.GetHue());
    }

    private static bool MatchesLowerBoundChannel(byte value, byte other)
    {
        return value == byte.MaxValue || other == 0;
    }

    private static bool MatchesUpperBoundChannel(byte value, byte other)
    {
        return value == 0 || other == byte.MaxValue;
    }

    private static bool MatchesScreenChannel(byte value, byte other)
    {
        // A zero channel only pairs with zero. Otherwise other must be 255, and then value >= 0
        // always holds.
        return value != 0 ? (value >= 255 - other && other == byte.MaxValue) : (other == 0);
    }

    private static bool MatchesSoftLightChannel(byte value, byte other)
    {
        if (value == byte.MaxValue)
        {
            return other == byte.MaxValue;
        }
        // Reaching the lines below requires other to be greater than 255-value. For example, value
        // 230 needs other above 25.
        if (255 - value >= other)
        {
            return other == 0;
        }
        // Below 191 the expression under the square root is not positive, so such values are
        // rejected before Math.Sqrt is reached.
        if (value < 191)
        {
            return false;
        }
        // Both roots are accepted. For value 230: 4*230/255-3 = 0.608, whose square root is 0.780;
        // (1-0.780)/2*255 rounds to 28 and (1+0.780)/2*255 rounds to 227.
        double num = Math.Sqrt(4.0 * ((double)(int)value / 255.0) - 3.0);
        return other == (byte)((1.0 - num) / 2.0 * 255.0 + 0.5) || other == (byte)((1.0 + num) / 2.0 * 255.0 + 0.5);
    }

    private static bool MatchesHardLightChannel(byte value, byte other)
    {
        // The lower half doubles other, so other 100 is checked as 200. The upper half maps
        // 129..255 onto 3..255 through 2*other-255.
        return (other <= 128) ? MatchesLowerBoundChannel(value, (byte)(2 * other)) : MatchesUpperBoundChannel(value, (byte)(2 * other - 255));
    }

    private static bool MatchesVividLightChannel(byte value, byte other)
    {
        if (other <= 128)
        {
            if (value <= 128)
            {
                double num = (double)(int)value / 255.0;
                double num2 = num * num;
                return other == (byte)(num2 / (2.0 * num2 - 2.0 * num + 1.0) + 0.5);
            }
        }
        else if (value > 128)
        {
            double num3 = (double)(int)value / 255.0;
            double num4 = 0.0 - Math.Sqrt(num3);
            double num5 = 2.0 * num3;
            return other == (byte)((num4 + num5) / (2.0 * num4 + num5 + 1.0) + 0.5);
        }
        return false;
    }

    private static bool MatchesReverseHardLightChannel(byte value, byte other)
    {
        // The same rule as hard light, with the two channels swapped.
        return MatchesHardLightChannel(other, value);
    }

    private static bool MatchesHalfChannel(byte value, byte other)
    {
        if (value < other)
        {
            return value == 0;
        }
        // The doubling is done in int, so for other 128 and above it exceeds every byte value and
        // never matches.
        return value == 2 * other;
    }

    private static bool MatchesNoneChannel(byte value, byte other)
    {
        return value == 0 || other == 128;
    }

    /// <summary>
    /// The first accepted colour becomes the reference, and every later colour must equal it.
    /// Because referenceColor and the queue are instance state, one comparer must not be used from
    /// two threads at once.
    /// </summary>
    private bool TryGetUniformColor(Drawing drawing, out RgbColor color)
    {
        hasReferenceColor = false;
        if (VisitColors(drawing, MatchesReferenceColor))
        {
            color = referenceColor;
            return true;
        }
        color = default(RgbColor);
        return false;
    }

    private bool VisitColors(Drawing drawing, Predicate<RgbColor> accept)
    {
        pendingDrawings.Enqueue(drawing);
        bool result = VisitColors(accept);
        // Any drawings still queued after an early rejection are cleared, so they cannot leak into
        // the next walk on this instance.
        pendingDrawings.Clear();
        return result;
    }

    /// <summary>
    /// Walks the queue breadth-first with a budget of 16384 drawings. A tree larger than that, or
    /// one that loops back on itself through brushes, counts as not matching rather than running
    /// on.
    /// </summary>
    private bool VisitColors(Predicate<RgbColor> accept)
    {
        int remaining = 16384;
        while (pendingDrawings.Count > 0)
        {
            if (--remaining < 0 || RejectsDrawing(pendingDrawings.Dequeue(), accept))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A DrawingGroup is passed only at full opacity with no mask or bitmap effect, since any of
    /// those alters the colours drawn. Its children are queued rather than recursed into, so
    /// nesting depth never grows the call stack.
    /// </summary>
    private bool RejectsDrawing(Drawing drawing, Predicate<RgbColor> accept)
    {
        Pen pen;
        if (drawing is DrawingGroup drawingGroup)
        {
            if (drawingGroup.Opacity == 1.0 && drawingGroup.OpacityMask == null && drawingGroup.BitmapEffect == null && drawingGroup.BitmapEffectInput == null)
            {
                DrawingCollection children = drawingGroup.Children;
                for (int i = 0; i < children.Count; i++)
                {
                    Drawing item = children[i];
                    pendingDrawings.Enqueue(item);
                }
                return false;
            }
            return true;
        }
        if (!(drawing is GeometryDrawing geometryDrawing))
        {
            if (drawing is GlyphRunDrawing glyphRunDrawing)
            {
                return glyphRunDrawing.GlyphRun != null && RejectsBrush(glyphRunDrawing.ForegroundBrush, accept);
            }
            if (drawing is ImageDrawing imageDrawing)
            {
                return !imageDrawing.Rect.IsEmpty && RejectsImageSource(imageDrawing.ImageSource, accept);
            }
            if (drawing is VideoDrawing videoDrawing)
            {
                return videoDrawing.Player != null && !videoDrawing.Rect.IsEmpty;
            }
            // A Drawing subtype not listed here throws instead of being treated as matching.
            throw new NotSupportedException();
        }
        if (geometryDrawing.Geometry == null)
        {
            return false;
        }
        // A pen with zero or negative thickness draws nothing, so its brush is ignored. A geometry
        // with no Geometry contributes no colour and is skipped.
        return ((pen = geometryDrawing.Pen) != null && pen.Thickness > 0.0 && RejectsBrush(pen.Brush, accept)) || RejectsBrush(geometryDrawing.Brush, accept);
    }

    private bool RejectsBrush(Brush brush, Predicate<RgbColor> accept)
    {
        if (brush == null)
        {
            return false;
        }
        // Any partial brush opacity blends with what lies below, so the brush cannot give a single
        // solid colour.
        if (brush.Opacity != 1.0)
        {
            return true;
        }
        // Every gradient stop must pass on its own, so a gradient whose stops all share one colour
        // is still accepted.
        if (brush is GradientBrush gradientBrush)
        {
            foreach (GradientStop stop in gradientBrush.GradientStops)
            {
                if (!AcceptsColor(stop.Color, accept))
                {
                    return true;
                }
            }
            return false;
        }
        if (!(brush is TileBrush tileBrush))
        {
            switch (brush)
            {
                case SolidColorBrush solidColorBrush:
                    return !AcceptsColor(solidColorBrush.Color, accept);
                case BitmapCacheBrush _:
                    return true;
                default:
                    throw new NotSupportedException();
            }
        }
        if (!(tileBrush is DrawingBrush drawingBrush))
        {
            if (!(tileBrush is ImageBrush imageBrush))
            {
                if (!(tileBrush is VisualBrush visualBrush))
                {
                    throw new NotSupportedException();
                }
                return visualBrush.Visual != null;
            }
            return RejectsImageSource(imageBrush.ImageSource, accept);
        }
        // Drawing brushes and DrawingImages are not inspected here. Their content is queued and
        // checked by the same walk.
        Drawing drawing = drawingBrush.Drawing;
        if (drawing != null)
        {
            pendingDrawings.Enqueue(drawing);
        }
        return false;
    }

    private bool RejectsImageSource(ImageSource imageSource, Predicate<RgbColor> accept)
    {
        if (imageSource == null)
        {
            return false;
        }
        // Bitmap pixels are never inspected, so any raster source rejects.
        if (imageSource is BitmapSource || imageSource is System.Windows.Interop.D3DImage)
        {
            return true;
        }
        if (imageSource is DrawingImage drawingImage)
        {
            Drawing drawing = drawingImage.Drawing;
            if (drawing != null)
            {
                pendingDrawings.Enqueue(drawing);
            }
            return false;
        }
        throw new NotSupportedException();
    }

    private static bool AcceptsColor(Color color, Predicate<RgbColor> accept)
    {
        // Only fully opaque colours can pass; any alpha below 255 rejects.
        return color.A == byte.MaxValue && accept(new RgbColor(color.R, color.G, color.B));
    }

    private bool MatchesReferenceColor(RgbColor color)
    {
        if (hasReferenceColor)
        {
            return referenceColor == color;
        }
        hasReferenceColor = true;
        referenceColor = color;
        return true;
    }

    private bool MinimizeReference(RgbColor color)
    {
        referenceColor.MinimizeWith(color);
        return true;
    }

    private bool MaximizeReference(RgbColor color)
    {
        referenceColor.MaximizeWith(color);
        return true;
    }

    private bool IsAtLeastReference(RgbColor color)
    {
        return color >= referenceColor;
    }

    private struct RgbColor : IEquatable<RgbColor>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Red;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Green;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Blue;

        public RgbColor(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public bool MatchesAll(RgbColor other, Func<byte, byte, bool> match)
        {
            return match(Red, other.Red) && match(Green, other.Green) && match(Blue, other.Blue);
        }

        public void MinimizeWith(RgbColor other)
        {
            Red = Math.Min(Red, other.Red);
            Green = Math.Min(Green, other.Green);
            Blue = Math.Min(Blue, other.Blue);
        }

        public void MaximizeWith(RgbColor other)
        {
            Red = Math.Max(Red, other.Red);
            Green = Math.Max(Green, other.Green);
            Blue = Math.Max(Blue, other.Blue);
        }

        /// <summary>
        /// Precondition: chroma must be nonzero. For a grey, num4 is 0 and the result is NaN or
        /// infinite. The result lies in degrees from 0 up to 360; for example, pure green (0,255,0)
        /// gives (0-0)/1+2 = 2, times 60 = 120.
        /// </summary>
        public double GetHue()
        {
            double num = (double)(int)Red / 255.0;
            double num2 = (double)(int)Green / 255.0;
            double num3 = (double)(int)Blue / 255.0;
            double num4 = (double)(int)GetChroma() / 255.0;
            double num5 = Math.Max(Math.Max(Red, Green), Blue);
            double num6;
            if (num5 == (double)(int)Red)
            {
                num6 = (num2 - num3) / num4;
            }
            else if (num5 == (double)(int)Green)
            {
                num6 = (num3 - num) / num4 + 2.0;
            }
            else
            {
                num6 = (num - num2) / num4 + 4.0;
            }
            num6 *= 60.0;
            if (num6 < 0.0)
            {
                num6 += 360.0;
            }
            return num6;
        }

        public byte GetLuma()
        {
            // The weights sum to 1.0, so the result stays within a byte, and the +0.5 rounds. Pure
            // red (255,0,0) gives 76.5+0.5, which truncates to 77.
            return (byte)(0.3 * (double)(int)Red + 0.59 * (double)(int)Green + 0.11 * (double)(int)Blue + 0.5);
        }

        public byte GetChroma()
        {
            return (byte)((double)Math.Max(Math.Max(Red, Green), Blue) - Math.Min(Math.Min(Red, Green), Blue));
        }

        public bool Equals(RgbColor other)
        {
            return Red == other.Red && Green == other.Green && Blue == other.Blue;
        }

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            if (obj is RgbColor)
            {
                RgbColor other = (RgbColor)obj;
                return Equals(other);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Packs the three bytes into the low 24 bits, so distinct colours always get distinct
            // hashes.
            return (Red << 16) | (Green << 8) | Blue;
        }

        public override string ToString()
        {
            return $"{StringResources.GetString(1104258321)}{Red}{StringResources.GetString(1104258330)}{Green}{StringResources.GetString(1104258313)}{Blue}";
        }

        public static bool operator==(RgbColor left, RgbColor right)
        {
            return left.Red == right.Red && left.Green == right.Green && left.Blue == right.Blue;
        }

        public static bool operator!=(RgbColor left, RgbColor right)
        {
            if (left.Red == right.Red && left.Green == right.Green)
            {
                return left.Blue != right.Blue;
            }
            return true;
        }

        /// <summary>
        /// A channel-wise partial order, not a total one. (10,0,0) and (0,10,0) are neither &lt;=
        /// nor &gt;= each other.
        /// </summary>
        public static bool operator <=(RgbColor left, RgbColor right)
        {
            if (left.Red <= right.Red && left.Green <= right.Green)
            {
                return left.Blue <= right.Blue;
            }
            return false;
        }

        public static bool operator >=(RgbColor left, RgbColor right)
        {
            if (left.Red >= right.Red && left.Green >= right.Green)
            {
                return left.Blue >= right.Blue;
            }
            return false;
        }
    }
}

internal sealed class BitReader
{
    internal ByteReader byteReader;

    internal MemoryStream stream;

    internal bool readsFromStream;

    internal int currentByte;

    internal int bitsLeft;

    internal int nextByte;

    internal BitReader(ByteReader byteReader)
    {
        this.byteReader = byteReader;
        readsFromStream = false;
    }

    internal BitReader(MemoryStream stream)
    {
        this.stream = stream;
        readsFromStream = true;
    }

    /// <summary>
    /// Byte-stuffed reading: after a 255 byte, the following byte supplies only its low 7 bits.
    /// That byte is read ahead into nextByte as soon as the 255 arrives.
    /// </summary>
    internal int ReadBit()
    {
        if (bitsLeft == 0)
        {
            if (currentByte != 255)
            {
                if (readsFromStream)
                {
                    currentByte = stream.ReadByte();
                }
                else
                {
                    currentByte = byteReader.__n511cd83addf59e794d15a4ef();
                }
                bitsLeft = 8;
                if (currentByte == 255)
                {
                    if (readsFromStream)
                    {
                        nextByte = stream.ReadByte();
                    }
                    else
                    {
                        nextByte = byteReader.__n511cd83addf59e794d15a4ef();
                    }
                }
            }
            else
            {
                // The stuffed byte's top bit is dropped by starting with 7 bits instead of 8.
                currentByte = nextByte;
                bitsLeft = 7;
            }
        }
        return (currentByte >> --bitsLeft) & 1;
    }

    /// <summary>
    /// Bits come out most significant first. The first loop pass drains what is left of the current
    /// byte, then whole bytes follow under the same 255 rule as ReadBit. The result must fit in an
    /// int.
    /// </summary>
    internal int ReadBits(int count)
    {
        if (count <= bitsLeft)
        {
            return (currentByte >> (bitsLeft -= count)) & ((1 << count) - 1);
        }
        int result = 0;
        do
        {
            result <<= bitsLeft;
            count -= bitsLeft;
            result |= ReadBits(bitsLeft);
            if (currentByte != 255)
            {
                if (readsFromStream)
                {
                    currentByte = stream.ReadByte();
                }
                else
                {
                    currentByte = byteReader.__n511cd83addf59e794d15a4ef();
                }
                bitsLeft = 8;
                if (currentByte == 255)
                {
                    if (readsFromStream)
                    {
                        nextByte = stream.ReadByte();
                    }
                    else
                    {
                        nextByte = byteReader.__n511cd83addf59e794d15a4ef();
                    }
                }
            }
            else
            {
                currentByte = nextByte;
                bitsLeft = 7;
            }
        }
        while (count > bitsLeft);
        result <<= count;
        return result | ((currentByte >> (bitsLeft -= count)) & ((1 << count) - 1));
    }

    /// <summary>
    /// Must be called on every source change. Otherwise leftover bits, or a pending 255, from the
    /// old source would be consumed.
    /// </summary>
    internal void ResetState()
    {
        currentByte = 0;
        bitsLeft = 0;
    }

    internal void SetSource(ByteReader byteReader)
    {
        this.byteReader = byteReader;
        ResetState();
    }

    internal void SetSource(MemoryStream stream)
    {
        this.stream = stream;
        ResetState();
    }
}

/// <summary>
/// Each thread gets its own pool per type argument through ForCurrentThread, so rent and return
/// need no locking but must happen on the same thread.
/// </summary>
internal sealed class ObjectPool<IMapping> where IMapping : IResettable
{
    private readonly int maxCount;

    private readonly Stack<IMapping> items;

    [ThreadStatic]
    private static ObjectPool<IMapping> current;

    public ObjectPool(int maxCount = 32)
    {
        this.maxCount = maxCount;
        items = new Stack<IMapping>();
    }

    public static ObjectPool<IMapping> ForCurrentThread()
    {
        return current ?? (current = new ObjectPool<IMapping>());
    }

    public int GetCount()
    {
        return items.Count;
    }

    public bool TryRent(out IMapping item)
    {
        if (items.Count == 0)
        {
            item = default(IMapping);
            return false;
        }
        // Rented items are reset before being handed out, so returned items may be pushed in any
        // state.
        item = items.Pop();
        item.__nc76e81f4cf6bb08fb2854a77();
        return true;
    }

    public void Return(IMapping item)
    {
        // Items beyond maxCount are dropped rather than kept, which caps the pool's memory.
        if (items.Count < maxCount)
        {
            items.Push(item);
            return;
        }
    }
}

internal sealed class EmptyEntry : BaseNode
{
    public EmptyEntry()
        : base(Defaults.hna())
    {
    }
}

internal sealed class ScaledEntry : BaseNode
{
    private readonly float scale;

    public ScaledEntry(float scale)
        : base(Defaults.hnm(scale))
    {
        this.scale = scale;
    }

    public float GetScale()
    {
        return scale;
    }
}

internal sealed class EntropyTables
{
    private readonly double[] lowTable;

    private readonly double[] midTable;

    private readonly double[] highTable;

    private readonly double[] lengthTable;

    private readonly double[] extraTable;

    public EntropyTables(int extraTableSize)
    {
        lowTable = new double[256];
        midTable = new double[256];
        highTable = new double[256];
        lengthTable = new double[40];
        extraTable = new double[extraTableSize];
    }

    public double[] GetLowTable()
    {
        return lowTable;
    }

    public double[] GetMidTable()
    {
        return midTable;
    }

    public double[] GetHighTable()
    {
        return highTable;
    }

    public double[] GetLengthTable()
    {
        return lengthTable;
    }

    public double[] GetExtraTable()
    {
        return extraTable;
    }

    /// <summary>
    /// Costs are rebuilt from a fresh histogram on every call, so previous contents of the tables
    /// never carry over.
    /// </summary>
    public void BuildTables(int mode, int size, clq source)
    {
        ens ens = new ens(size);
        foreach (deh item in source.aadz())
        {
            ens.anpg(item, true, mode);
        }
        ComputeCosts(ens.anph(), ens.anpa(), GetExtraTable());
        ComputeCosts(256, ens.anox(), GetMidTable());
        ComputeCosts(256, ens.anoy(), GetHighTable());
        ComputeCosts(256, ens.anoz(), GetLowTable());
        ComputeCosts(40, ens.anpb(), GetLengthTable());
    }

    public double DecodeLength(int value)
    {
        int extraBits = 0;
        int code = cpc.abbo(value, ref extraBits);
        // Length codes index the extra table from 256, and each extra bit adds a cost of one.
        return GetExtraTable()[256 + code] + (double)extraBits;
    }

    public double DecodeDistance(int value)
    {
        int extraBits = 0;
        int code = cpc.abbo(value, ref extraBits);
        return GetLengthTable()[code] + (double)extraBits;
    }

    public double DecodeLiteral(uint value)
    {
        // Literal costs live in the extra table after the 256 entries used at the start and 24
        // length-code slots, so extraTableSize must exceed 280 plus the largest value passed.
        int num = 256 + 24 + (int)value;
        return GetExtraTable()[num];
    }

    public double DecodeSumOfTables(uint value)
    {
        // Splits the 32-bit value into its four bytes, highest first. The second-lowest byte is
        // costed from the first 256 entries of the extra table.
        return GetLowTable()[value >> 24] + GetMidTable()[(value >> 16) & 0xFF] + GetExtraTable()[(value >> 8) & 0xFF] + GetHighTable()[(int)(value & 0xFF)];
    }

    /// <summary>
    /// Each cost is cpc.abch(total) minus cpc.abch(count) for that symbol. With zero or one
    /// distinct symbols in use, every cost is set to 0, because no choice needs to be coded.
    /// </summary>
    private static void ComputeCosts(int count, uint[] histogram, double[] costs)
    {
        uint num = 0u;
        int num2 = 0;
        for (int i = 0; i < count; i++)
        {
            num += histogram[i];
            if (histogram[i] > 0)
            {
                num2++;
            }
        }
        if (num2 <= 1)
        {
            Array.Clear(costs, 0, count);
            return;
        }
        double num3 = cpc.abch(num);
        for (int j = 0; j < count; j++)
        {
            costs[j] = num3 - cpc.abch(histogram[j]);
        }
    }
}

[DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct FlattenedCollection<IMapping, T1> : ICollection<T1>, IEnumerable<T1>, IEnumerable where IMapping : FontSource2 where T1 : FontFamily2, IEquatable<T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<IMapping> sources;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<IMapping, IEnumerable<T1>> selector;

    public bool IsReadOnly => true;

    /// <summary>
    /// Counts by enumerating every source in full on each call, so the cost is linear and the value
    /// follows later changes to the sources.
    /// </summary>
    public int Count
    {
        get
        {
            int num = 0;
            using (IEnumerator<T1> enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    num++;
                }
            }
            return num;
        }
    }

    internal FlattenedCollection(IEnumerable<IMapping> sources, Func<IMapping, IEnumerable<T1>> selector)
    {
        this.sources = sources;
        this.selector = selector;
    }

    /// <summary>
    /// Lazily concatenates each source's selected items in source order. Duplicates across sources
    /// are kept.
    /// </summary>
    public IEnumerator<T1> GetEnumerator()
    {
        using IEnumerator<IMapping> enumerator = sources.GetEnumerator();
        while (enumerator.MoveNext())
        {
            IMapping current = enumerator.Current;
            using IEnumerator<T1> enumerator2 = selector(current).GetEnumerator();
            while (enumerator2.MoveNext())
            {
                T1 current2 = enumerator2.Current;
                yield return current2;
            }
        }
    }

    public bool Contains(T1 item)
    {
        foreach (T1 element in this)
        {
            if (element.Equals(item))
            {
                return true;
            }
        }
        return false;
    }

    public void CopyTo(T1[] array, int arrayIndex)
    {
        ArgumentGuards.RequireNotNull(array, StringResources.GetString(1104389117));
        if (array.Rank != 1)
        {
            throw new ArgumentException(StringResources.GetString(1104251142));
        }
        // arrayIndex must point inside the array even when there is nothing to copy, and all Count
        // items must fit from there.
        if (arrayIndex < 0 || arrayIndex >= array.Length || arrayIndex + Count > array.Length)
        {
            throw new ArgumentOutOfRangeException(StringResources.GetString(1104251183));
        }
        foreach (T1 element in this)
        {
            array[arrayIndex++] = element;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// The collection is read-only, and all mutators throw.
    /// </summary>
    void ICollection<T1>.Add(T1 item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<T1>.Remove(T1 item)
    {
        throw new NotSupportedException();
    }

    void ICollection<T1>.Clear()
    {
        throw new NotSupportedException();
    }
}

internal sealed class NameRecord2
{
    private readonly ushort platformId;

    private readonly ushort encodingId;

    private string text;

    private readonly Encoding encoding;

    public NameRecord2(ushort platformId, ushort encodingId, Encoding encoding)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
        this.encoding = encoding;
        SetText(string.Empty);
    }

    public ushort GetPlatformId()
    {
        return platformId;
    }

    public ushort GetEncodingId()
    {
        return encodingId;
    }

    public string GetText()
    {
        return text;
    }

    private void SetText(string value)
    {
        text = value;
    }

    public Encoding GetEncoding()
    {
        return encoding;
    }

    /// <summary>
    /// Uses big-endian UTF-16 when no encoding is given.
    /// </summary>
    public static NameRecord2 Read(BigEndianReader reader)
    {
        return Read(reader, Encoding.BigEndianUnicode);
    }

    /// <summary>
    /// The platform ID is read before the encoding ID, and that order must match the record layout.
    /// The text stays empty until LoadText is called.
    /// </summary>
    public static NameRecord2 Read(BigEndianReader reader, Encoding encoding)
    {
        return new NameRecord2(reader.anfz(), reader.anfz(), encoding);
    }

    public void LoadText(BigEndianReader reader)
    {
        // The platform ID is passed along with the encoding, and a fixed substring is stripped
        // from the decoded text.
        SetText(reader.angk(GetPlatformId(), GetEncoding()).Replace(StringResources.GetString(1104320375), string.Empty));
    }
}

internal static class TypedStore
{
    /// <summary>
    /// Every method here routes to the handler that bdt&lt;T&gt;.rlo returns for T, so behaviour
    /// for a given type is decided there.
    /// </summary>
    public static bool TryParse<T>(string text, out T value)
    {
        return bdt<T>.rlo().rlp(text, out value);
    }

    public static T Parse<T>(string text, T defaultValue)
    {
        return bdt<T>.rlo().rlq(text, defaultValue);
    }

    public static T Parse<T>(string text)
    {
        return bdt<T>.rlo().__n936209e70b7792ec5a07dd64(text);
    }

    public static bool TryFormat<T>(T value, out string text)
    {
        return bdt<T>.rlo().rlr(value, out text);
    }

    public static string Format<T>(T value, string defaultValue)
    {
        return bdt<T>.rlo().rls(value, defaultValue);
    }

    public static string Format<T>(T value)
    {
        return bdt<T>.rlo().__nb819e14e210c10d0f016aa1d(value);
    }
}
