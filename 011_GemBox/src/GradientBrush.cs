/*
 * Represents a gradient fill as an ordered array of color stops with offsets, a Transform2 that
 * places the gradient, and a spread mode. Constructors normalize stops through SortAndPad unless
 * the caller passes stops that are already ordered. Operations that change colors or geometry,
 * such as mixing, resolving variables, applying bounds or matrices and reversing, build a new
 * instance instead of mutating this one. The color-changing operations finish with Simplify, which
 * merges adjacent stops of equal color and can turn a uniform gradient into a single color.
 * ApplyBounds turns non-Pad spreading into explicit stops under Pad.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class GradientBrush : Brush7
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorStop[] stops;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Transform2 transform;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SpreadMode2 spreadMode;

    /// <summary>
    /// Here angle is in degrees and is converted to radians, so 90 becomes π/2. With colorRepeat
    /// the stops run color0, then color1 at 0.5, then back to color0 at 1. The stops are built in
    /// order from 0 to 1, so sorting is skipped.
    /// </summary>
    public GradientBrush(BackgroundType color0, BackgroundType color1, double angle, bool colorRepeat = false)
    : this(colorRepeat
        ? new[] { new ColorStop(color0, 0), new ColorStop(color1, 0.5), new ColorStop(color0, 1) }
        : new[] { new ColorStop(color0, 0), new ColorStop(color1, 1) },
        new RotationTransform(angle * (global::System.Math.PI / 180), true, true),
        SpreadMode2.Pad,
        false)
    {
    }
    /// <summary>
    /// Here angle is in turns, not degrees: it is multiplied by 2π, so 0.25 gives π/2. The stops go
    /// through SortAndPad.
    /// </summary>
    public GradientBrush(ColorStop[] stops, double angle, bool reverse, bool transform)
    : this(stops, new RotationTransform(angle * 2 * global::System.Math.PI, reverse, transform), SpreadMode2.Pad)
    {
    }
    /// <summary>
    /// The stops of value are reused without re-sorting, since they were normalized when value was
    /// built; only the transform is swapped.
    /// </summary>
    public GradientBrush(GradientBrush value, Transform2 linearTransform) : this(value.stops, linearTransform, value.GetSpreadMode(), false) { }    
	/// <summary>
	/// When sorted is set, the stops are ordered by offset and padded to cover 0 and 1. Otherwise
	/// the given array is kept as is, so the caller must supply ordered stops.
	/// </summary>
	public GradientBrush(ColorStop[] stops, Transform2 linearTransform, SpreadMode2 wrapMode, bool sorted = true)
    {
        this.stops = sorted ? SortAndPad(stops) : KeepStops(stops);
        transform = linearTransform;
        spreadMode = wrapMode;
    }
    public Transform2 GetTransform() => transform;
    public SpreadMode2 GetSpreadMode() => spreadMode;    
    public override ColorModel Kind() => ColorModel.Gradient;
    public override bool IsSolid() => false;
    public override int Arity() => 0;
    public override double[] Parameters() => global::System.Array.Empty<double>();
    /// <summary>
    /// A gradient counts as opaque when its transform reports opacity or when every stop color is
    /// opaque.
    /// </summary>
    public override bool IsOpaque() => GetTransform().IsOpaque() || global::System.Linq.Enumerable.All(stops, static stop => stop.GetColor().IsOpaque());
    /// <summary>
    /// Needs at least one stop, since it reads stops[0]. Returns the first stop's color model when
    /// all stops share it; a single stop with a different model makes the result Rgb.
    /// </summary>
    public ColorModel GetCommonKind()
    {
        var resultModel = stops[0].GetColor().GetBrush().Kind();
        var stopCount = stops.Length;
        for (int i = 1; i < stopCount; i++)
        {
            if (stops[i].GetColor().GetBrush().Kind() != resultModel)
            {
                return ColorModel.Rgb; // If gradients have different color models, then gradient color model should be RGB
            }
        }
        return resultModel;
    }
    internal ColorStop[] GetStops() => stops;
    public int StopCount() => stops.Length;
    [global::System.Runtime.CompilerServices.IndexerName("Stop")]
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public ColorStop this[int index] => stops[index];

    public override bool HasVariableStops() => stops.Any(static stop => stop.GetColor().IsVariable());
    /// <summary>
    /// Each stop keeps its offset and gets its color weighted by otherWeight. The result is then
    /// simplified with the other color's opacity as the opacity factor.
    /// </summary>
    public override BackgroundType MixWith(BackgroundType other, double otherWeight)
    {
        var newStopsLength = stops.Length;
        var newStops = new ColorStop[newStopsLength];
        for (int i = 0; i < newStopsLength; i++)
        {
            var stop = stops[i];
            newStops[i] = new ColorStop(stop.GetColor().WithWeight(otherWeight), stop.GetOffset());
        }
        var resultGradient = new GradientBrush(newStops, GetTransform(), GetSpreadMode());
        return resultGradient.Simplify(other.GetOpacity());
    }

    /// <summary>
    /// Only variable stops are resolved against background; the rest are reused unchanged.
    /// Simplify(1) leaves opacity alone.
    /// </summary>
    public override BackgroundType ResolveVariable(ColorValue3? background, double weight)
    {
        var newStopsLength = stops.Length;
        var newStops = new ColorStop[newStopsLength];
        for (int i = 0; i < newStopsLength; i++)
        {
            var stop = stops[i];
            var stopColor = stop.GetColor();
            newStops[i] = stopColor.IsVariable()
                ? new ColorStop(stopColor.Resolve(background, weight), stop.GetOffset())
                : stop;
        }
        var resultGradient = new GradientBrush(newStops, GetTransform(), GetSpreadMode());
        return resultGradient.Simplify(1);
    }

    /// <summary>
    /// Mixes each stop color with mixer and keeps the offsets, then simplifies without changing
    /// opacity.
    /// </summary>
    public BackgroundType ShiftStops(double mixer)
    {
        var newStopsLength = stops.Length;
        var newStops = new ColorStop[newStopsLength];
        for (int i = 0; i < newStopsLength; i++)
        {
            var stop = stops[i];
            newStops[i] = new ColorStop(stop.GetColor().Mix(mixer), stop.GetOffset());
        }
        var resultGradient = new GradientBrush(newStops, GetTransform(), GetSpreadMode());
        return resultGradient.Simplify(1);
    }

    internal BackgroundType Simplify(double cfm)
    {
        ColorStop[]? newStops = null;
        int newStopsCount = 0, i;
        var lastMixer = stops[0].GetColor();
        BackgroundType mixer = lastMixer;
        for (i = 1; i < stops.Length; i++)
        {
            var oldStop = stops[i];
            mixer = oldStop.GetColor();
            if (mixer == lastMixer)
            {
                // Mixer are same. Skip it and mix it in previous stop.
                if (newStops is null)
                {
                    // Once one duplicate is found, at most stops.Length - 1 entries survive.
                    // Copying i - 1 stops keeps everything before the previous stop, whose slot is
                    // then overwritten by the current one.
                    newStops = new ColorStop[stops.Length - 1];
                    newStopsCount = i;
                    global::System.Array.Copy(stops, newStops, newStopsCount - 1);
                }
                newStops[newStopsCount - 1] = oldStop;
            }
            else
            {
                if (newStops is not null)
                {
                    newStops[newStopsCount++] = oldStop;
                }
                lastMixer = mixer;
            }
        }

        if (newStops is null)
        {
            mixer = new BackgroundType(this);
        }
        else if (newStopsCount == 1)
        {
            // Every stop had the same color, which mixer now holds. Its own opacity is folded into
            // cfm so that the final WithOpacity keeps both factors.
            cfm *= mixer.GetOpacity();
        }
        else
        {
            if (newStopsCount < newStops.Length)
            {
                global::System.Array.Resize(ref newStops, newStopsCount);
            }
            mixer = new BackgroundType(new GradientBrush(newStops, GetTransform(), GetSpreadMode()));
        }

        if (cfm != 1)
        {
            mixer = mixer.WithOpacity(cfm);
        }
        return mixer;
    }
    /// <summary>
    /// Delegates to the transform. When the transform accepts the bounds, the stops and spread mode
    /// are carried into a new brush with the updated transform. Otherwise result is left untouched
    /// and false is returned.
    /// </summary>
    internal override bool TryApplyBounds<TBoundsProvider>(ref TBoundsProvider a, BoundsContext b, ref Brush7 result)
    {
        var localTransform = GetTransform();
        if (localTransform.TryApplyBounds<TBoundsProvider>(ref a, b, ref localTransform))
        {
            result = new GradientBrush(this, localTransform);
            return true;
        }
        return false;
    }
    internal override Brush7 ApplyMatrix(in Matrix3x2 normalInChildSpace) =>
        new GradientBrush(this, GetTransform().ApplyMatrix(normalInChildSpace));
    /// <summary>
    /// The reference comparison lets the brush return itself, with no allocation, when
    /// canonicalizing leaves the transform instance unchanged.
    /// </summary>
    internal GradientBrush Canonicalize()
    {
        var localTransform = GetTransform();
        var resultTransform = localTransform.Canonicalize();
        return ReferenceEquals(resultTransform, localTransform) ? this : new GradientBrush(this, resultTransform);
    }
    internal GradientBrush ApplyBounds(in Bounds3 bounds)
    {
        // With Pad there is nothing outside the gradient range to expand.
        if (GetSpreadMode() == SpreadMode2.Pad) { return this; }
        // For non-Pad spreading, CanonicalizeFor reports how many extra gradient periods lie
        // before and after the base one within the bounds. ExpandStops writes these periods out as
        // explicit stops so that the result can use Pad.
        var resultTransform = GetTransform().CanonicalizeFor(bounds, out int canonicalPadCountStart, out int canonicalPadCountEnd);
        if (ReferenceEquals(resultTransform, GetTransform()) && canonicalPadCountStart == 0 && canonicalPadCountEnd == 0) { return this; }
        return new GradientBrush(
            ExpandStops(stops, GetSpreadMode(), canonicalPadCountStart, canonicalPadCountEnd),
            resultTransform,
            SpreadMode2.Pad);
    }
    internal GradientBrush Reversed()
    {
        // Reversed stops are already ascending, so sorting is skipped.
        return new GradientBrush(
            ReverseStops(stops),
            GetTransform(),
            GetSpreadMode(),
            false);
    }
    /// <summary>
    /// The hash covers the base state, each stop in order, the transform and the spread mode, which
    /// are the fields IsEqualTo compares.
    /// </summary>
    internal override void HashInto(ref global::System.HashCode hash)
    {
        base.HashInto(ref hash);
        for (int i = 0; i < stops.Length; i++)
        {
            stops[i].HashInto(ref hash);
        }
        GetTransform().HashInto(ref hash);
        hash.Add((int)GetSpreadMode());
    }

    /// <summary>
    /// Compares only the stop arrays and ignores transform and spread mode, so brushes that differ
    /// only in placement count as equal. GetHashCode hashes the same stops to stay consistent with
    /// that.
    /// </summary>
    public sealed class BrushComparer : global::System.Collections.Generic.IEqualityComparer<GradientBrush>
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly GradientBrush.BrushComparer Instance = new GradientBrush.BrushComparer();
        public bool Equals(GradientBrush x, GradientBrush y)
        {
            if (x.stops.Length != y.stops.Length)
            {
                return false;
            }
            for (int i = 0; i < x.stops.Length; i++)
            {
                if (x.stops[i] != y.stops[i])
                {
                    return false;
                }
            }
            return true;
        }

        public int GetHashCode(GradientBrush obj)
        {
            var hash = new global::System.HashCode();
            for (int i = 0; i < obj.stops.Length; i++)
            {
                obj.stops[i].HashInto(ref hash);
            }

            return hash.ToHashCode();
        }
    }
    /// <summary>
    /// Any brush that is not a gradient becomes null through the as cast and compares unequal.
    /// </summary>
    public override bool Equals(Brush7 other) => IsEqualTo(other as GradientBrush);
    public bool IsEqualTo(GradientBrush other)
    {
        if (other is null)
        {
            return false;
        }
        if (GetSpreadMode() != other.GetSpreadMode())
        {
            return false;
        }
        if (stops.Length != other.stops.Length)
        {
            return false;
        }
        for (int i = 0; i < stops.Length; i++)
        {
            if (stops[i] != other.stops[i])
            {
                return false;
            }
        }
        return GetTransform().Equals(other.GetTransform());
    }
    /// <summary>
    /// Shows only the first and last stops, with the separator chosen by whether there are more
    /// than two stops, followed by the spread mode and the formatted transform.
    /// </summary>
    public override string ToString(string? format, global::System.IFormatProvider? formatProvider) => $"{StringTable.Get(-1060705824)}{this[0].ToString(format, formatProvider)}{(StopCount() > 2 ? StringTable.Get(-1060798336) : StringTable.Get(-1060706604))}{this[StopCount() - 1].ToString(format, formatProvider)}{StringTable.Get(-1060705808)}{GetSpreadMode().ToString()}{StringTable.Get(-1060652165)}{GetTransform().Format(format, formatProvider)}{StringTable.Get(-1060649552)}";

    private static ColorStop[] SortAndPad(ColorStop[] source)
    {
        var result = source;
        for (int i = 1; i < result.Length; i++)
        {
            if (result[i].GetOffset() < result[i - 1].GetOffset())
            {
                // OrderBy uses ColorStop's default comparison and is stable, so stops with equal
                // keys keep their relative order.
                result = result.OrderBy(static stop => stop).ToArray();
                break;
            }
        }
        if (result.Length != 0)
        {
            bool padStart = result[0].GetOffset() != 0;
            bool padEnd = result[result.Length - 1].GetOffset() != 1;
            if (padStart || padEnd)
            {
                int startIndex = padStart ? 1 : 0;
                var padded = new ColorStop[startIndex + (padEnd ? 1 : 0) + result.Length];
                if (padStart)
                {
                    padded[0] = new ColorStop(result[0].GetColor(), 0);
                }
                if (padEnd)
                {
                    padded[padded.Length - 1] = new ColorStop(result[result.Length - 1].GetColor(), 1);
                }
                global::System.Array.Copy(result, 0, padded, startIndex, result.Length);
                result = padded;
            }
        }
        return result;
    }

    private static ColorStop[] KeepStops(ColorStop[] source) => source;

    /// <summary>
    /// Lays out segmentCount copies of the gradient, each 1/segmentCount wide. With Repeat every
    /// copy runs forward: R@0, B@1 with one pad on each side gives R@0, B@1/3, R@1/3, B@2/3, R@2/3,
    /// B@1, with hard edges where the copies meet.
    /// </summary>
    private static ColorStop[] ExpandStops(ColorStop[] source, SpreadMode2 mode, int padCountStart, int padCountEnd)
    {
        if (padCountStart == 0 && padCountEnd == 0)
        {
            return source;
        }
        int segmentCount = padCountStart + 1 + padCountEnd;
        double scale = 1.0 / segmentCount;
        ColorStop[] result;
        if (mode == SpreadMode2.Repeat)
        {
            result = new ColorStop[segmentCount * source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                var stop = source[i];
                result[i] = new ColorStop(stop.GetColor(), stop.GetOffset() * scale);
            }
            double shift = scale;
            int target = source.Length;
            for (int segment = 1; segment < segmentCount; segment++, shift += scale)
            {
                for (int k = 0; k < source.Length; k++, target++)
                {
                    var stop = result[k];
                    result[target] = new ColorStop(stop.GetColor(), stop.GetOffset() + shift);
                }
            }
        }
        else
        {
            // Other modes alternate forward and mirrored copies. Neighboring copies share their
            // boundary stop, so each copy after the first adds source.Length - 1 stops.
            result = new ColorStop[segmentCount * (source.Length - 1) + 1];
            double shift = scale;
            // The base segment sits at index padCountStart and must run forward, so the first
            // segment runs forward exactly when padCountStart is even.
            if ((padCountStart & 1) == 0)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    var stop = source[i];
                    result[i] = new ColorStop(stop.GetColor(), stop.GetOffset() * scale);
                }
                int target = source.Length;
                for (int i = source.Length - 2; i >= 0; i--, target++)
                {
                    var stop = source[i];
                    result[target] = new ColorStop(stop.GetColor(), (1 - stop.GetOffset()) * scale + shift);
                }
            }
            else
            {
                // With an odd padCountStart the first segment is mirrored, listing the stops from
                // last to first with flipped offsets, and a forward segment follows it.
                int target = 0;
                for (int i = source.Length - 1; i >= 0; i--, target++)
                {
                    var stop = source[i];
                    result[target] = new ColorStop(stop.GetColor(), (1 - stop.GetOffset()) * scale);
                }
                target = source.Length;
                for (int i = 1; i < source.Length; i++, target++)
                {
                    var stop = source[i];
                    result[target] = new ColorStop(stop.GetColor(), stop.GetOffset() * scale + shift);
                }
            }
            // The first forward and mirrored pair fills 2n - 1 entries. Each later pair copies
            // entries 1 onward of that pair, shifted by multiples of two segment widths, and skips
            // entry 0 because it coincides with the previous pair's end.
            double pairWidth = scale + scale;
            shift = pairWidth;
            int pairCount = segmentCount >> 1;
            int pairLength = (source.Length << 1) - 1;
            int pairTarget = pairLength;
            for (int pair = 1; pair < pairCount; pair++, shift += pairWidth)
            {
                for (int k = 1; k < pairLength; k++, pairTarget++)
                {
                    var stop = result[k];
                    result[pairTarget] = new ColorStop(stop.GetColor(), stop.GetOffset() + shift);
                }
            }
            // With an odd segment count the last segment runs in the same direction as the first,
            // so entries 1 to n - 1 of the first segment are copied past all pairs. For example,
            // R@0, B@1 with one pad on each side gives B@0, R@1/3, B@2/3, R@1.
            if (pairCount << 1 != segmentCount)
            {
                int tailTarget = result.Length - source.Length + 1;
                for (int k = 1; k < source.Length; k++, tailTarget++)
                {
                    var stop = result[k];
                    result[tailTarget] = new ColorStop(stop.GetColor(), stop.GetOffset() + shift);
                }
            }
        }
        return result;
    }

    private static ColorStop[] ReverseStops(ColorStop[] source)
    {
        var result = new ColorStop[source.Length];
        for (int i = 0, count = result.Length; i < count; i++)
        {
            var stop = source[count - 1 - i];
            result[i] = new ColorStop(stop.GetColor(), 1 - stop.GetOffset());
        }
        return result;
    }
}
