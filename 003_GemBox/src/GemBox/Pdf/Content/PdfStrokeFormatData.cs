/*
 * Holds the stroke settings used when drawing lines (color space and value, width, cap, join,
 * miter limit, dash pattern, an adjustment flag and alpha) and records which of them were
 * explicitly assigned. Each property setter writes its field through the base Set and then ORs in
 * its bit in the entries mask. As a result, a copy of Initial can tell assigned values from
 * inherited defaults. Equality and hashing include the mask, so equal values with different
 * assigned bits still compare unequal. Deep cloning touches only the color pair.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;

namespace GemBox.Pdf.Content;

internal sealed class PdfStrokeFormatData : PdfFormatData<PdfStrokeFormatData>
{
    /// <summary>
    /// One bit per setting group; ColorSpace, ColorValue and Color all share the Color bit.
    /// </summary>
    [Flags]
    internal enum Entries
    {
        None = 0,
        Color = 1 << 0,
        Width = 1 << 1,
        LineCap = 1 << 2,
        LineJoin = 1 << 3,
        MiterLimit = 1 << 4,
        DashPattern = 1 << 5,
        IsAdjusted = 1 << 6,
        Alpha = 1 << 7
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfColorSpace colorSpace;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfColorValue colorValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double miterLimit;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double alpha;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfLineCap lineCap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfLineJoin lineJoin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfLineDashPattern dashPattern;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isAdjusted = false;

    /// <summary>
    /// The mask only grows, by OR in the setters and in Set(Entries); nothing in this class clears
    /// bits.
    /// </summary>
    private Entries entries = Entries.None;

    /// <summary>
    /// Default stroke state: gray color space with its initial value, width 1, butt caps, miter
    /// joins, miter limit 10, solid dash and alpha 1. The mask is None so no setting counts as
    /// assigned, and IsSealed is set last, after every field is filled.
    /// </summary>
    public static readonly PdfStrokeFormatData Initial = new()
    {
        colorSpace = PdfDeviceGrayColorSpace.Instance,
        colorValue = PdfDeviceGrayColorSpace.Instance.InitialValue,
        width = 1,
        lineCap = PdfLineCap.Butt,
        lineJoin = PdfLineJoin.Miter,
        miterLimit = 10,
        dashPattern = PdfLineDashPatterns.Solid,
        isAdjusted = false,
        alpha = 1,
        entries = Entries.None,
        IsSealed = true
    };

    /// <summary>
    /// Code outside this class cannot construct an instance; Initial is the only instance built
    /// here.
    /// </summary>
    private PdfStrokeFormatData()
    {
    }

    protected override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.Stroke;

    public PdfColorSpace ColorSpace
    {
        get => colorSpace;

        set
        {
            Set(ref colorSpace, value);
            entries |= Entries.Color;
        }
    }

    public PdfColorValue ColorValue
    {
        get => colorValue;

        set
        {
            Set(ref colorValue, value);
            entries |= Entries.Color;
        }
    }

    public double Width
    {
        get => width;

        set
        {
            Set(ref width, value);
            entries |= Entries.Width;
        }
    }

    public PdfLineCap LineCap
    {
        get => lineCap;

        set
        {
            Set(ref lineCap, value);
            entries |= Entries.LineCap;
        }
    }

    public PdfLineJoin LineJoin
    {
        get => lineJoin;

        set
        {
            Set(ref lineJoin, value);
            entries |= Entries.LineJoin;
        }
    }

    public double MiterLimit
    {
        get => miterLimit;

        set
        {
            Set(ref miterLimit, value);
            entries |= Entries.MiterLimit;
        }
    }

    public PdfLineDashPattern DashPattern
    {
        get => dashPattern;

        set
        {
            Set(ref dashPattern, value);
            entries |= Entries.DashPattern;
        }
    }

    public bool IsAdjusted
    {
        get => isAdjusted;

        set
        {
            Set(ref isAdjusted, value);
            entries |= Entries.IsAdjusted;
        }
    }

    public double Alpha
    {
        get => alpha;

        set
        {
            Set(ref alpha, value);
            entries |= Entries.Alpha;
        }
    }

    /// <summary>
    /// The getter builds a new PdfColor from both fields on every read; the setter marks the same
    /// Color bit as the separate space and value setters.
    /// </summary>
    public PdfColor Color
    {
        get => new(colorSpace, colorValue);

        set
        {
            Set(ref colorSpace, value.Space);
            colorValue = value.Value;
            entries |= Entries.Color;
        }
    }

    /// <summary>
    /// True if the value reports itself initial or equals the current space's own initial value,
    /// for example the gray initial value while the space is device gray.
    /// </summary>
    public bool IsColorValueInitial => colorValue.IsInitial || colorValue.Equals(colorSpace.InitialValue);

    /// <summary>
    /// True if any bit of entry is set; for Color | Width this holds when only one of them was
    /// assigned.
    /// </summary>
    public bool IsSet(Entries entry) => (entries & entry) != Entries.None;

    /// <summary>
    /// Requires every bit of entry to be clear, so it is not the same test as IsSet for combined
    /// flags.
    /// </summary>
    public bool IsNotSet(Entries entry) => (entries & entry) == Entries.None;

    /// <summary>
    /// The mask change goes through the base Set, the same path the setters use for their fields.
    /// </summary>
    public void Set(Entries entry) => Set(ref entries, entries | entry);

    /// <summary>
    /// The color space is compared by reference, doubles through PdfDoubleComparer, and the
    /// assigned mask must match exactly.
    /// </summary>
    protected override bool EqualsData(PdfStrokeFormatData other)
    {
        return (isAdjusted == other.isAdjusted) &&
            (lineCap == other.lineCap) &&
            (lineJoin == other.lineJoin) &&
            (entries == other.entries) &&
            ReferenceEquals(colorSpace, other.colorSpace) &&
            (PdfDoubleComparer.Default.Equals(width, other.width)) &&
            (PdfDoubleComparer.Default.Equals(miterLimit, other.miterLimit)) &&
            (PdfDoubleComparer.Default.Equals(alpha, other.alpha)) &&
            (dashPattern == other.dashPattern) &&
            (colorValue.Equals(other.colorValue));
    }

    /// <summary>
    /// Mixes in every field that EqualsData compares, with doubles hashed through the same
    /// comparer.
    /// </summary>
    protected override void AddHashCodes(ref HashCode hashCode)
    {
        hashCode.Add(colorSpace.GetHashCode());
        colorValue.AddHashCodes(ref hashCode);
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(width));
        hashCode.Add(lineCap.GetHashCode());
        hashCode.Add(lineJoin.GetHashCode());
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(miterLimit));
        hashCode.Add(dashPattern.GetHashCode());
        hashCode.Add(isAdjusted.GetHashCode());
        hashCode.Add(PdfDoubleComparer.Default.GetHashCode(alpha));
        hashCode.Add(entries.GetHashCode());
    }

    /// <summary>
    /// Only the color space and value are deep-cloned, and only when a context is supplied.
    /// </summary>
    protected override void CloneDeepMembers(PdfCloneContext context)
    {
        if (context != null)
            PdfColor.Clone(ref colorSpace, ref colorValue, context);
    }
}
