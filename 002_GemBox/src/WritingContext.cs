/*
 * Holds three drawing-side helpers: a drawing context that relays every call to a wrapped
 * DrawingContext3, a linear gradient brush, and a lightweight enumerator over lists of Memory<T0>
 * segments. LinearGradientBrush never mutates its stop array after construction; every colour
 * adjustment, reversal, transform or range extension builds a new brush. Derived brushes are
 * usually passed through Simplify, which merges runs of equal stop brushes and can collapse the
 * gradient to a single Brush4. Before a repeating or reflecting gradient is drawn over a
 * rectangle, ExtendForRect unrolls the periods that rectangle needs into explicit stops and
 * switches the brush to ddr.Pad.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Relays every drawing, layer, clip, hyperlink, bookmark and signature call unchanged to the
/// wrapped context. The class is not sealed, so a subclass can override single members and inherit
/// pass-through behaviour for everything else.
/// </summary>
internal class DrawingContextForwarder : DrawingContext3
{
    /// <summary>
    /// The context that receives all relayed calls; it is fixed at construction and read-only.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly DrawingContext3 inner;

    public DrawingContextForwarder(DrawingContext3 inner) { this.inner = inner; }

    public override int PageNumber => inner.PageNumber;

    public override int LineNumber
    { get { return inner.LineNumber; } set { inner.LineNumber = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override ITextMeasurer Units
    { get { return inner.Units; } set { inner.Units = value; } }

    public override void Close() { inner.Close(); }

    public override void Clear(Brush4 brush) { inner.Clear(brush); }

    public override void DrawLine(Stroke stroke, Vector2 start, Vector2 end) { inner.DrawLine(stroke, start, end); }

    public override void DrawRectangle(Brush4 fill, Stroke stroke, PreciseRect rect) { inner.DrawRectangle(fill, stroke, rect); }

    public override void DrawRectangleWithOptions(Brush4 fill, Stroke stroke, PreciseRect rect, DoubleSize size) { inner.DrawRectangleWithOptions(fill, stroke, rect, size); }

    public override void DrawEllipse(Brush4 fill, Stroke stroke, Vector2 center, DoubleSize radius) { inner.DrawEllipse(fill, stroke, center, radius); }

    public override void DrawPolyline(Stroke stroke, Vector2[] points) { inner.DrawPolyline(stroke, points); }

    public override void DrawPolygon(Brush4 fill, Stroke stroke, Vector2[] points, FillRule2 fillRule) { inner.DrawPolygon(fill, stroke, points, fillRule); }

    public override void DrawRoundedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, double radiusX, double radiusY) { inner.DrawRoundedRectangle(fill, stroke, rect, radiusX, radiusY); }

    public override void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 path) { inner.DrawPath(fill, stroke, path); }

    /// <summary>
    /// DrawPath is overridden to relay straight to inner, so this core hook is not used by this
    /// class's own DrawPath and throws NotSupportedException if anything reaches it.
    /// </summary>
    private protected override void DrawPathCore(Brush4 fill, Stroke stroke, PathGeometry4 path) => throw new NotSupportedException();

    public override void DrawFormattedText(GemBox.Drawing.FormattedText text, Vector2 origin, float scale = 1) { inner.DrawFormattedText(text, origin, scale); }

    public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 origin) { inner.DrawGlyphRun(glyphRun, origin); }

    public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke) { inner.DrawGlyphRun(glyphRun, transform, stroke); }

    public override void DrawImage(ImageSource3 image, PreciseRect rect) { inner.DrawImage(image, rect); }

    public override void DrawArc(Brush4 fill, Stroke stroke, PreciseRect rect, double startX, double startY, double endX, double endY) { inner.DrawArc(fill, stroke, rect, startX, startY, endX, endY); }

    public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null) { inner.PushLayer(blendMode, mask); }

    public override void PopLayer() { inner.PopLayer(); }

    public override void Push() { inner.Push(); }

    public override void Pop() { inner.Pop(); }

    public override void PrependTransform(Matrix3x2 transform) { inner.PrependTransform(transform); }

    public override void IntersectClip(PreciseRect rect) { inner.IntersectClip(rect); }

    public override void IntersectClip(PathGeometry4 path) { inner.IntersectClip(path); }

    public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> glyphRuns) { inner.IntersectClip(glyphRuns); }

    public override void BeginHyperlink(string uri, bool external, int page, string name) { inner.BeginHyperlink(uri, external, page, name); }

    public override void EndHyperlink(PreciseRect rect) { inner.EndHyperlink(rect); }

    public override bool IsSignatureAnnotation(object source) { return inner.IsSignatureAnnotation(source); }

    public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect) { return inner.CreateSignatureDrawingContext(rect); }

    public override object SignatureDetached => inner.SignatureDetached;

    public override bool CreateBookmarksUsingHeadings => inner.CreateBookmarksUsingHeadings;

    public override bool CreateBookmarksUsingBookmarks => inner.CreateBookmarksUsingBookmarks;

    public override void AddBookmark(int level, string title) { inner.AddBookmark(level, title); }

    public override ImageSource3 GetImageSource(object source) { return inner.GetImageSource(source); }

    /// <summary>
    /// Relays to the wrapped context's axns member with the same arguments, passing its out image
    /// straight back to the caller.
    /// </summary>
    protected override DrawingContext3 CreateImageSourceCore(object source, DoubleSize size, out ImageSource3 image) { return inner.axns(source, size, out image); }

    public override void WriteComment(string comment) { inner.WriteComment(comment); }
}
/// <summary>
/// A linear gradient defined by ordered stops, a Transformable that positions the gradient, and a
/// ddr spread method. Instances are immutable, so Equals, AddToHashCode and the derived-brush
/// methods can share the stop array between brushes.
/// </summary>
internal sealed class LinearGradientBrush : ColorSpace2
{
    /// <summary>
    /// Ordered by lso() value; constructors built with enclosed set to true also guarantee a first
    /// stop at 0 and a last stop at 1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly GradientStopData[] stops;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Transformable transform;
    /// <summary>
    /// Controls the colour outside the 0..1 range; ExtendForRect leaves ddr.Pad brushes unchanged
    /// and unrolls the other modes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ddr spreadMethod;

    /// <summary>
    /// Angle is in degrees and is multiplied by pi/180 to get radians. When mirrored, the end
    /// colour sits at 0.5 and the start colour returns at 1, giving start-end-start. Enclosing is
    /// skipped because both stop lists already run from 0 to 1.
    /// </summary>
    public LinearGradientBrush(Brush4 startColor, Brush4 endColor, double angle, bool mirrored = false) :

        this(mirrored ? new GradientStopData[]
                {
                new GradientStopData(startColor, 0),
                new GradientStopData(endColor, 0.5),
                new GradientStopData(startColor, 1)
                }
                :
                new GradientStopData[]
                {
                new GradientStopData(startColor, 0),
                new GradientStopData(endColor, 1)
                },
                new LinearAngleGradient(angle * 0.017453292519943295, true, true),
                ddr.Pad, false)
    { }

    /// <summary>
    /// Turns are converted to radians by multiplying by 2 pi; stops go through SortAndEnclose
    /// because the optional enclosed argument defaults to true.
    /// </summary>
    public LinearGradientBrush(GradientStopData[] colorStops, double turns, bool wrap, bool stretch) : this(colorStops, new LinearAngleGradient(turns * 2 * 3.141592653589793, wrap, stretch), ddr.Pad) { }

    /// <summary>
    /// Copies stops and spread method but swaps in a new transform; stops are not re-sorted because
    /// the source brush already holds them in order.
    /// </summary>
    public LinearGradientBrush(LinearGradientBrush brush, Transformable transform) : this(brush.stops, transform, brush.GetSpreadMethod(), false) { }

    public LinearGradientBrush(GradientStopData[] colorStops, Transformable transform, ddr spreadMethod, bool enclosed = true)
    {
        // When enclosed is false the caller's array is stored as is, so the caller must already
        // supply it in order.
        stops = enclosed
            ? SortAndEnclose(colorStops)
            : KeepStops(colorStops);
        this.transform = transform;
        this.spreadMethod = spreadMethod;
    }

    public Transformable GetTransform() => transform;

    public ddr GetSpreadMethod() => spreadMethod;

    [SpecialName]
    public override ColorSpaceKind2 BrushKind() => ColorSpaceKind2.Gradient;

    [SpecialName]
    public override bool IsSolid() => false;

    [SpecialName]
    public override int __n073ceeae971dfb49baf3c350() => 0;

    [SpecialName]
    public override double[] GetDashArray() => System.Array.Empty<double>();

    /// <summary>
    /// Treated as opaque when the transform reports IsEmpty, or when every stop's brush passes
    /// jep().
    /// </summary>
    [SpecialName]
    public override bool IsOpaque()
    {
        return GetTransform().IsEmpty() || Enumerable.All(stops, s => s.lsn().jep());
    }

    /// <summary>
    /// Returns the shared BrushKind of every stop's jeq() value, or Rgb as soon as one differs.
    /// Stops must be non-empty, since index 0 is read unconditionally.
    /// </summary>
    public ColorSpaceKind2 GetColorMode()
    {
        ColorSpaceKind2 kind = stops[0].lsn().jeq().BrushKind();
        for (int i = 1; i < stops.Length; i++)
            if (stops[i].lsn().jeq().BrushKind() != kind)
                return ColorSpaceKind2.Rgb;
        return kind;
    }

    internal GradientStopData[] GetStops() => stops;

    public int GetStopCount() => stops.Length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public GradientStopData this[int index] => stops[index];

    [SpecialName]
    public override bool HasTransparency() => Enumerable.Any(stops, s => s.lsn().jet());

    /// <summary>
    /// Applies jff(factor) to each stop's brush while keeping its position, then simplifies using
    /// the jer() of the supplied brush as the opacity.
    /// </summary>
    public override Brush4 ScaleStops(Brush4 brush, double factor)
    {
        var colorStops = new GradientStopData[stops.Length];
        for (int i = 0; i < stops.Length; i++)
        {
            GradientStopData colorStop = stops[i];
            colorStops[i] = new GradientStopData(colorStop.lsn().jff(factor), colorStop.lso());
        }
        return new LinearGradientBrush(colorStops, GetTransform(), GetSpreadMethod()).Simplify(brush.jer());
    }

    /// <summary>
    /// Only stops whose brush reports jet() are rewritten through jez; other stops are reused
    /// unchanged. The result is simplified at opacity 1.
    /// </summary>
    public override Brush4 __n254cfb3572892fa6f5feddb6(AlphaState? alphaState, double value)
    {
        var colorStops = new GradientStopData[stops.Length];
        for (int i = 0; i < stops.Length; i++)
        {
            GradientStopData colorStop = stops[i];
            Brush4 color = colorStop.lsn();
            colorStops[i] = color.jet()
                ? new GradientStopData(color.jez(alphaState, value), colorStop.lso())
                : colorStop;
        }
        return new LinearGradientBrush(colorStops, GetTransform(), GetSpreadMethod()).Simplify(1);
    }

    /// <summary>
    /// Applies jfb(amount) to every stop's brush while keeping positions, then simplifies at
    /// opacity 1.
    /// </summary>
    public Brush4 AdjustBrightness(double amount)
    {
        var colorStops = new GradientStopData[stops.Length];
        for (int i = 0; i < stops.Length; i++)
        {
            GradientStopData colorStop = stops[i];
            colorStops[i] = new GradientStopData(colorStop.lsn().jfb(amount), colorStop.lso());
        }
        return new LinearGradientBrush(colorStops, GetTransform(), GetSpreadMethod()).Simplify(1);
    }

    /// <summary>
    /// Keeps only the last stop of each run of adjacent stops whose brushes compare equal. If every
    /// stop matches, the gradient collapses to that single brush. If nothing merges, this brush is
    /// wrapped unchanged. Any opacity other than 1 is applied at the end through jfc.
    /// </summary>
    internal Brush4 Simplify(double opacity)
    {
        GradientStopData[] colorStops;
        int offset;
        Brush4 current;

        // Example A,A,B: at i=1 a new array of length 2 is made with offset 1 and nothing copied.
        // Slot 0 takes stops[1] and slot 1 takes stops[2], giving A(stops[1]),B(stops[2]).
        Brush4 previous = current = stops[0].lsn();
        colorStops = null;
        offset = 0;
        for (int i = 1; i < stops.Length; i++)
        {
            GradientStopData colorStop = stops[i];
            current = colorStop.lsn();
            // Only neighbours are compared, so A,B,A keeps all three stops.
            if (current == previous)
            {
                if (colorStops == null)
                {
                    // Allocated on the first duplicate; the stops before the duplicate run (offset
                    // - 1 of them) are copied over, and the later stop of the run overwrites slot
                    // offset - 1.
                    colorStops = new GradientStopData[stops.Length - 1];
                    offset = i;
                    System.Array.Copy(stops, colorStops, offset - 1);
                }
                colorStops[offset - 1] = colorStop;
            }
            else
            {
                if (colorStops != null)
                {
                    // After a merge, each new distinct stop is appended and offset counts the
                    // stops kept so far.
                    colorStops[offset++] = colorStop;
                }
                previous = current;
            }
        }

        if (colorStops == null)
        {
            current = new Brush4(this);
        }
        else
        {
            // Offset stays 1 only when the first duplicate was found at i=1 and no different brush
            // followed, meaning all stops were equal. The single brush in current is then used,
            // with its jer() folded into opacity.
            if (offset == 1)
            {
                opacity *= current.jer();
            }
            else
            {
                // Trims unused slots. For example, A,A,B,B allocates 3 slots but fills only 2.
                if (offset < colorStops.Length)
                    Array.Resize(ref colorStops, offset);

                current = new Brush4(new LinearGradientBrush(colorStops, GetTransform(), GetSpreadMethod()));
            }
        }

        // Skipped at exactly 1, so the no-merge case returns the wrapper of this brush untouched.
        if (opacity != 1) current = current.jfc(opacity);

        return current;
    }

    /// <summary>
    /// ApplyBounds updates bounded through the ref parameter. Only when it returns true is a new
    /// brush built with that transform and stored in result; otherwise result is left as passed in.
    /// </summary>
    internal override bool TryClipBounds<TBoundsProvider>(ref TBoundsProvider provider, CoordinateMode2 mode, ref ColorSpace2 result)
    {
        Transformable bounded = GetTransform();
        if (bounded.ApplyBounds(ref provider, mode, ref bounded))
        {
            result = new LinearGradientBrush(this, bounded);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The new brush gets the transform's ApplyInverseTransform result for the matrix; stops and
    /// spread method are kept.
    /// </summary>
    internal override ColorSpace2 Transform(in Matrix3x2 matrix) => new LinearGradientBrush(this, GetTransform().ApplyInverseTransform(in matrix));

    /// <summary>
    /// Reference equality tells whether WithIdentityTransform changed anything, so an unchanged
    /// transform returns this brush without allocating.
    /// </summary>
    internal LinearGradientBrush NormalizeTransform()
    {
        Transformable normalized = GetTransform().WithIdentityTransform();
        return ReferenceEquals(normalized, GetTransform()) ? this : new LinearGradientBrush(this, normalized);
    }

    /// <summary>
    /// Pad brushes need no unrolling. Otherwise Offset reports how many extra periods the rect
    /// needs before (begin) and after (end) the base one. Those periods are written out as explicit
    /// stops, and the result uses Pad because its stops now cover the whole range.
    /// </summary>
    internal LinearGradientBrush ExtendForRect(in PreciseRect rect)
    {
        if (GetSpreadMethod() == ddr.Pad) return this;

        // If Offset returns the same transform instance and both counts are zero, the rect fits
        // the base period and this brush is returned.
        Transformable offsetTransform = GetTransform().Offset(in rect, out int begin, out int end);

        return ReferenceEquals(offsetTransform, GetTransform()) && begin == 0 && end == 0
            ? this
            : new LinearGradientBrush(ExpandStops(stops, GetSpreadMethod(), begin, end), offsetTransform, ddr.Pad);
    }

    /// <summary>
    /// Stops are taken in reverse order and each position p becomes 1 - p, which keeps them
    /// ascending. For example 0 and 0.3 become 0.7 and 1.
    /// </summary>
    internal LinearGradientBrush Reverse() => new LinearGradientBrush(ReverseStops(stops), GetTransform(), GetSpreadMethod(), false);

    /// <summary>
    /// Adds the base hash, every stop in order, the transform and the spread method, which are the
    /// same fields IsEqualTo compares.
    /// </summary>
    internal override void AddToHashCode(ref System.HashCode hash)
    {
        base.AddToHashCode(ref hash);

        for (int i = 0; i < stops.Length; i++)
            stops[i].lsp(ref hash);

        GetTransform().AddToHash(ref hash);
        hash.Add<int>((int)GetSpreadMethod());
    }

    public override bool Equals(ColorSpace2 other) => IsEqualTo(other as LinearGradientBrush);

    /// <summary>
    /// Checks spread method and stop count first, then each stop pairwise with !=, and the
    /// transform only when everything else matches.
    /// </summary>
    public bool IsEqualTo(LinearGradientBrush other)
    {
        if (other is null) return false;
        if (GetSpreadMethod() != other.GetSpreadMethod()) return false;
        if (stops.Length != other.stops.Length) return false;
        for (int i = 0; i < stops.Length; i++)
        {
            if (stops[i] != other.stops[i]) return false;
        }
        return GetTransform().Equals(other.GetTransform());
    }

    /// <summary>
    /// Compares and hashes only the stops, ignoring transform and spread method, so brushes that
    /// differ only in placement count as equal.
    /// </summary>
    public sealed class GradientStopsComparer : System.Collections.Generic.IEqualityComparer<LinearGradientBrush>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly GradientStopsComparer Instance = new();
        public bool Equals(LinearGradientBrush x, LinearGradientBrush y)
        {
            if (x.stops.Length != y.stops.Length) return false;
            for (int i = 0; i < x.stops.Length; i++)
            {
                if (x.stops[i] != y.stops[i]) return false;
            }
            return true;
        }
        public int GetHashCode(LinearGradientBrush brush)
        {
            System.HashCode hashCode = default;
            for (int i = 0; i < brush.stops.Length; i++) brush.stops[i].lsp(ref hashCode);
            return hashCode.ToHashCode();
        }
    }

    /// <summary>
    /// Text is assembled from resource strings around the first stop, the last stop, the spread
    /// method and the transform. The separator before the last stop differs when there are more
    /// than two stops.
    /// </summary>
    public override string ToString(string format, System.IFormatProvider formatProvider)
    {
        return
            $"{ResourceStrings.ResolveString(1898434001)}{this[0].ToString(format, formatProvider)}{(GetStopCount() > 2 ? ResourceStrings.ResolveString(1898286414) : ResourceStrings.ResolveString(1898437567))}{this[GetStopCount() - 1].ToString(format, formatProvider)}{ResourceStrings.ResolveString(1898286460)}{GetSpreadMethod().ToString()}{ResourceStrings.ResolveString(1898356010)}{GetTransform().Format(format, formatProvider)}{ResourceStrings.ResolveString(1898379879)}";
    }

    /// <summary>
    /// Runs one linear pass to detect disorder and sorts only if needed. An empty array is returned
    /// unchanged.
    /// </summary>
    private static GradientStopData[] SortAndEnclose(GradientStopData[] colorStops)
    {
        bool unordered = false;
        for (int i = 1; i < colorStops.Length; i++)
            if (colorStops[i].lso() < colorStops[i - 1].lso())
            {
                unordered = true;
                break;
            }

        // OrderBy with an identity key uses GradientStopData's default comparer and is stable, so
        // stops that compare equal keep their input order.
        if (unordered) colorStops = Enumerable.ToArray(Enumerable.OrderBy(colorStops, h => h));

        if (colorStops.Length != 0)
        {
            // Missing ends are filled by copying the nearest brush. For example, stops at 0.2 and
            // 0.8 become four stops at 0, 0.2, 0.8 and 1.
            bool addFirst = colorStops[0].lso() != 0;
            bool addLast = colorStops[^1].lso() != 1;
            if (addFirst || addLast)
            {
                int start = (addFirst ? 1 : 0);
                GradientStopData[] array = new GradientStopData[start + (addLast ? 1 : 0) + colorStops.Length];
                if (addFirst) array[0] = new GradientStopData(colorStops[0].lsn(), 0);
                if (addLast) array[^1] = new GradientStopData(colorStops[colorStops.Length - 1].lsn(), 1);
                System.Array.Copy(colorStops, 0, array, start, colorStops.Length);
                colorStops = array;
            }
        }
        return colorStops;
    }

    private static GradientStopData[] KeepStops(GradientStopData[] colorStops) => colorStops;

    /// <summary>
    /// Squeezes the 0..1 stops into one slot of width 1/periods for each period, so the base period
    /// sits at index before. Callers pass a non-Pad spread, and both counts are non-negative.
    /// </summary>
    private static GradientStopData[] ExpandStops(GradientStopData[] colorStops, ddr spread, int before, int after)
    {
        if (before == 0 && after == 0) return colorStops;
        GradientStopData[] array;
        int periods = before + 1 + after;
        double step = 1 / (double)periods;
        // Repeat copies every stop into every period, so neighbouring periods share a position
        // with two different stops, giving a hard edge.
        if (spread == ddr.Repeat)
        {
            array = new GradientStopData[periods * colorStops.Length];
            for (int i = 0; i < colorStops.Length; i++)
            {
                GradientStopData stop = colorStops[i];
                array[i] = new GradientStopData(stop.lsn(), stop.lso() * step);
            }
            double shift = step;
            for (int period = 1, index = colorStops.Length; period < periods; period++)
            {
                for (int i = 0; i < colorStops.Length; i++)
                {
                    GradientStopData stop = array[i];
                    array[index++] = new GradientStopData(stop.lsn(), stop.lso() + shift);
                }
                shift += step;
            }
        }
        else
        {
            // Mirrored periods share their boundary stop, so each period after the first adds only
            // Length - 1 stops.
            array = new GradientStopData[periods * (colorStops.Length - 1) + 1];
            double shift = step;
            if ((before & 1) == 0)
            {
                for (int i = 0; i < colorStops.Length; i++)
                {
                    GradientStopData stop = colorStops[i];
                    array[i] = new GradientStopData(stop.lsn(), stop.lso() * step);
                }
                for (int i = colorStops.Length - 2, index = colorStops.Length; i >= 0; i--, index++)
                {
                    GradientStopData stop = colorStops[i];
                    array[index] = new GradientStopData(stop.lsn(), (1 - stop.lso()) * step + shift);
                }
            }
            else
            {
                for (int i = colorStops.Length - 1, index = 0; i >= 0; i--, index++)
                {
                    GradientStopData stop = colorStops[i];
                    array[index] = new GradientStopData(stop.lsn(), (1 - stop.lso()) * step);
                }
                for (int i = 1, index = colorStops.Length; i < colorStops.Length; i++, index++)
                {
                    GradientStopData stop = colorStops[i];
                    array[index] = new GradientStopData(stop.lsn(), stop.lso() * step + shift);
                }
            }
            // The first two periods form a pattern of 2*Length-1 stops. It is copied once per
            // further whole pair, skipping its shared first stop and shifting by twice the step
            // each time.
            step += step;
            shift = step;
            int pairs = periods >> 1;
            int pairLength = (colorStops.Length << 1) - 1;
            for (int pair = 1, index = pairLength; pair < pairs; pair++)
            {
                for (int i = 1; i < pairLength; i++)
                {
                    GradientStopData stop = array[i];
                    array[index++] = new GradientStopData(stop.lsn(), stop.lso() + shift);
                }
                shift += step;
            }
            // For an odd period count, one last forward period is appended. It copies
            // array[1..Length-1] shifted past the final pair into the tail of the array.
            if ((pairs << 1) != periods)
            {
                for (int i = 1, index = array.Length - colorStops.Length + 1; i < colorStops.Length; i++, index++)
                {
                    GradientStopData stop = array[i];
                    array[index] = new GradientStopData(stop.lsn(), stop.lso() + shift);
                }
            }
        }
        return array;
    }

    /// <summary>
    /// Produces a new array; the input array is not modified.
    /// </summary>
    private static GradientStopData[] ReverseStops(GradientStopData[] colorStops)
    {
        var array = new GradientStopData[colorStops.Length];
        for (int i = 0, length = array.Length; i < length; i++)
        {
            GradientStopData stop = colorStops[length - 1 - i];
            array[i] = new GradientStopData(stop.lsn(), 1 - stop.lso());
        }
        return array;
    }
}
/// <summary>
/// An enumerator over an IMemoryList&lt;T0&gt; that returns each item as a Memory&lt;T0&gt;.
/// MoveNext must return true before Current is read.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal ref struct MemoryEnumerator<T0> where T0 : struct
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IMemoryList<T0> storageEnumRef;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Int32 storageEnumCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int32 storageEnumOffset;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal MemoryEnumerator(gyn<T0>.gyp info)
    {
        storageEnumRef = info;
        // Count is captured here, so items added to the list later are not visited.
        storageEnumCount = info.Count;
        // Starts one before the first index, so the first MoveNext moves to index 0.
        storageEnumOffset = -1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal MemoryEnumerator(gyn<T0>.gyo info)
    {
        storageEnumRef = info;
        storageEnumCount = info.Count;
        storageEnumOffset = -1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal MemoryEnumerator(fmj<T0> info)
    {
        storageEnumRef = info;
        storageEnumCount = info.Count;
        storageEnumOffset = -1;
    }

    /// <summary>
    /// Indexes the list at the current offset on every call; reading before the first MoveNext uses
    /// index -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Memory<T0> Current()
    {
        return storageEnumRef[storageEnumOffset];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Boolean MoveNext()
    {
        Int32 next = storageEnumOffset + 1;
        if (next < storageEnumCount)
        {
            storageEnumOffset = next;
            return true;
        }
        return false;
    }
}
