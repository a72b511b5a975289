/*
 * Reads packed bits from a byte buffer, creates pixel quantizers from blend settings, and computes
 * and draws chart axes. BitReader keeps a 64-bit little-endian window over its buffer: reads take
 * low bits from it and whole consumed bytes are shifted out as new ones come in. AxisRenderer4
 * fills an AxisContext in a set order. It normalizes the data range, then builds the major step,
 * then the minor step (which is derived from the major one), then snaps the start and end values.
 * For date axes it uses day, month or year units, and it also places the axis title and tick
 * marks. AxisContext holds that per-axis state so that the layout and drawing steps can share it.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Bits come out least-significant first. Byte k of the buffer supplies bits 8k to 8k+7 of the
/// stream, and bitBuffer holds up to eight of those bytes at a time.
/// </summary>
internal sealed class BitReader : ReaderBase
{
    /// <summary>
    /// Sliding window: the oldest loaded byte sits in the low 8 bits, and FillBuffer pushes each
    /// new byte into bits 56 to 63.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ulong bitBuffer;

    /// <summary>
    /// Total number of bytes that can be loaded into the window.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long length;

    /// <summary>
    /// Index of the next byte FillBuffer will load, which also counts the bytes loaded so far.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;

    /// <summary>
    /// Bits already read from the low end of the window. FillBuffer pulls it back below 8 while
    /// bytes remain; after the last byte is loaded it keeps growing.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitsConsumed;

    /// <summary>
    /// Once set, ReadBits returns 0 without consuming anything and IsAtEnd reports true.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool failed;

    public BitReader(IMemoryOwner<byte> memory)
    {
        // xku receives the memory owner; xkt() is then read for the span that feeds the window.
        xku(memory);
        length = memory.Memory.Length;
        bitBuffer = 0uL;
        bitsConsumed = 0;
        SetFailed(value: false);
        ulong num = 0uL;
        Span<byte> span = xkt().Memory.Span;
        // Loads the first eight bytes little-endian, so bytes 0x01,0x02,... give a window whose
        // low 16 bits are 0x0201.
        for (int i = 0; i < 8; i++)
        {
            num |= (ulong)span[i] << 8 * i;
        }
        bitBuffer = num;
        // All eight loaded bytes are counted, so the next load starts at index 8.
        position = 8L;
    }

    public BitReader(Stream stream, uint count, MemoryAllocator allocator)
    {
        long num = count;
        xkv(stream, (int)count, allocator);
        length = num;
        bitBuffer = 0uL;
        bitsConsumed = 0;
        SetFailed(value: false);
        // The count is capped at eight so that short inputs load only the bytes they have. For
        // count 3, bytes 0 to 2 fill the low 24 bits, the rest stay zero and position becomes 3.
        if (num > 8)
        {
            num = 8L;
        }
        ulong num2 = 0uL;
        Span<byte> span = xkt().Memory.Span;
        int num3 = 0;
        while (num3 < num)
        {
            num2 |= (ulong)span[num3] << 8 * num3;
            num3++;
        }
        bitBuffer = num2;
        position = num;
    }

    /// <summary>
    /// Entry n has exactly the low n bits set, for n from 0 to 24. This is why ReadBits accepts at
    /// most 24 bits per call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly uint[] Masks = new uint[25]
    {
    0u,
    1u,
    3u,
    7u,
    15u,
    31u,
    63u,
    127u,
    255u,
    511u,
    1023u,
    2047u,
    4095u,
    8191u,
    16383u,
    32767u,
    65535u,
    131071u,
    262143u,
    524287u,
    1048575u,
    2097151u,
    4194303u,
    8388607u,
    16777215u
    };

    public bool IsFailed()
    {
        return failed;
    }

    public void SetFailed(bool value)
    {
        failed = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint ReadBits(int count)
    {
        // A request above 24 bits, or any read after a failure, returns 0 and leaves bitsConsumed
        // unchanged.
        if (!IsFailed() && count <= 24)
        {
            // Example: if the unread bits start with 0b10110101 and count is 3, the mask keeps
            // 0b101, so the result is 5 and three bits are consumed.
            ulong num = PeekBits() & Masks[count];
            bitsConsumed += count;
            FillBuffer();
            return (uint)num;
        }
        return 0u;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool ReadBit()
    {
        return ReadBits(1) != 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SkipBits(int count)
    {
        // Only moves the counter; the window is shifted by the next FillBuffer, which ReadBits or
        // RefillIfLow triggers.
        bitsConsumed += count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ulong PeekBits()
    {
        // Aligns the first unread bit to bit 0. The shift amount is masked to 0 to 63, and bits
        // above the loaded data come in as zeros, so callers mask the result themselves.
        return bitBuffer >> (bitsConsumed & 63);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefillIfLow()
    {
        // Refilling only after 32 consumed bits lets callers peek and skip several fields before
        // paying for a refill.
        if (bitsConsumed >= 32)
        {
            Refill();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsAtEnd()
    {
        if (!IsFailed())
        {
            // Reports the end only after every byte has been loaded and more than 64 bits have
            // been counted past the start of the window.
            return position == length && bitsConsumed > 64;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Refill()
    {
        FillBuffer();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void FillBuffer()
    {
        Span<byte> span = xkt().Memory.Span;
        // Each pass drops the oldest byte, inserts the next buffer byte at the top and gives back
        // 8 consumed bits. When the buffer is exhausted the loop stops and bitsConsumed is left
        // above 8.
        while (bitsConsumed >= 8 && position < length)
        {
            bitBuffer >>= 8;
            bitBuffer |= (ulong)span[(int)position] << 56;
            position++;
            bitsConsumed -= 8;
        }
    }
}

/// <summary>
/// Keeps one BlendSettings instance and creates a new ImageLoader quantizer for each request.
/// </summary>
internal sealed class ImageSourceFactory : ContextType
{
    private readonly BlendSettings settings;

    public ImageSourceFactory()
        : this(new BlendSettings())
    {
    }

    public ImageSourceFactory(BlendSettings settings)
    {
        // A null settings argument is rejected here, so GetSource never returns null.
        Guard.NotNull(settings, StringTable.GetLabel(-535608852));
        this.settings = settings;
    }

    public BlendSettings GetSource()
    {
        return settings;
    }

    /// <summary>
    /// The quantizer gets the blendSettings argument passed in, not the stored settings field.
    /// </summary>
    public IFrameQuantizer<TPixel> CreateImage<TPixel>(Configuration configuration, BlendSettings blendSettings) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new ImageLoader<TPixel>(configuration, blendSettings);
    }
}

/// <summary>
/// Base for axis renderers. Subclasses supply the default title and can override flipping, label
/// settings and range layout; the static helpers compute scales from an AxisContext.
/// </summary>
internal abstract class AxisRenderer4 : dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd
{
    private bool reversed;

    protected abstract string GetDefaultTitle();

    /// <summary>
    /// Passed as the pad flag to ComputeTickRange, so by default a padded axis may gain an extra
    /// step at either end.
    /// </summary>
    private bool padded = true;

    protected AxisRenderer4(ChartContext2 context)
        : base(context)
    {
    }

    internal bool IsReversed()
    {
        return reversed;
    }

    internal void SetReversed(bool value)
    {
        reversed = value;
    }

    internal bool IsPadded()
    {
        return padded;
    }

    internal void SetPadded(bool value)
    {
        padded = value;
    }

    /// <summary>
    /// When true, tick offsets are mirrored around the baseline and the default label is pushed to
    /// the far end of the axis.
    /// </summary>
    protected virtual bool IsFlipped()
    {
        return false;
    }

    protected void BuildLabelInfo(AxisContext context, TextStyle3 style)
    {
        // LabelInfo becomes null when the definition has no label source, and the later measure
        // and place steps then do nothing.
        context.LabelInfo = CreateLabelInfo(context.Definition.cegw(), ResolveHost(), style, context.Definition.cegv().puk().sji());
    }

    internal static SessionRecord CreateLabelInfo(LabelSource source, ChartContext2 context, TextStyle3 style, Brush3 brush)
    {
        if (source != null)
        {
            SessionRecord record = new SessionRecord
            {
                Owner = source,
                Label = source.bgni(),
                Handler = source.bgnq(),
                Mode = source.bgns(),
                Source = source.bgnk()
            };
            // The caller's brush is kept unless bgnk() exists and its omo() does not report
            // borj().
            if (source.bgnk() != null && !source.bgnk().omo().borj())
            {
                brush = source.bgnk().omo();
            }
            record.Target = brush;
            record.Weight = source.bgnm();
            return record;
        }
        return null;
    }

    protected virtual void ApplyLabelSettings(AxisContext context, TextStyle3 defaultStyle)
    {
        // With a label definition, the style falls back to defaultStyle and the font falls back to
        // the theme's sji(); empty text falls back to the default title.
        if (context.Definition.ceht() != null)
        {
            context.LabelStyle = context.Definition.ceht().bhmm() ?? defaultStyle;
            context.LabelFont = context.Definition.ceht().bhmm()?.omo() ?? context.Definition.cegv().puk().sji();
            context.LabelText = context.Definition.ceht().bhmk();
            if (string.IsNullOrEmpty(context.LabelText))
            {
                context.LabelText = GetDefaultTitle();
            }
            context.LabelAngle = context.Definition.ceht().bhmo();
            return;
        }
        // Without a label definition, LabelAngle is left as it was.
        context.LabelStyle = defaultStyle;
        context.LabelFont = BorderColor.bzkb;
        context.LabelText = GetDefaultTitle();
    }

    protected static void ResolveBounds(AxisContext context)
    {
        // Overlap modes are overwritten only when the definition flags them as set; otherwise the
        // context keeps its current values.
        if (context.Definition.cehs())
        {
            context.StartOverlap = context.Definition.cehq();
        }
        if (context.Definition.cehp())
        {
            context.EndOverlap = context.Definition.cehn();
        }
        // One pen serves every edge. OuterEdge gets it only if there are start ticks, InnerEdge
        // only if there are end ticks, and ScaleBounds always gets it.
        Pen pen = AxisScaleMapper.awqn(context.Definition.cehu(), context.Definition.cegv().puk().siu());
        if (context.StartOverlap != OverlapMode.None)
        {
            context.OuterEdge = pen;
        }
        if (context.EndOverlap != OverlapMode.None)
        {
            context.InnerEdge = pen;
        }
        context.ScaleBounds = pen;
    }

    protected static void ResolveMarginBounds(AxisContext context)
    {
        ChartTheme theme = context.Definition.cegv().puk();
        context.RightBounds = ResolvePen(context.Definition.cehy().amna(), theme.siy());
        context.LeftBounds = ResolvePen(context.Definition.cehx().amna(), theme.siw());
    }

    private static Pen ResolvePen(PathState state, Pen fallback)
    {
        // An invisible path gives default(Pen) instead of a pen resolved against the theme
        // fallback.
        if (!state.GetVisible())
        {
            return default(Pen);
        }
        return AxisScaleMapper.awqn(state, fallback);
    }

    protected virtual void LayoutRange(AxisContext context, double min, double max)
    {
        // An origin override skips normalization and padding entirely.
        if (context.HasOriginOverride())
        {
            ApplyOriginOverride(context, min, max);
            return;
        }
        // The order matters: the numeric minor step divides the major step, and the date minor
        // step casts the major step to DateStepper, so the major step must be set first.
        NormalizeRange(context, ref min, ref max);
        context.SetMajorStep(BuildMajorStep(context, min, max));
        context.SetMinorStep(BuildMinorStep(context, min, max));
        double start;
        double end;
        ComputeTickRange(context, min, max, IsPadded(), out start, out end);
        context.SetStartValue(start);
        context.SetEndValue(end);
    }

    private void ApplyOriginOverride(AxisContext context, double min, double max)
    {
        // Explicit bounds win; otherwise the data range is widened to whole numbers, so 1.3 to 7.6
        // becomes 1 to 8.
        context.SetStartValue(!double.IsNaN(context.Definition.cegx()) ? context.Definition.cegx() : Math.Floor(min));
        context.SetEndValue(!double.IsNaN(context.Definition.cegz()) ? context.Definition.cegz() : Math.Ceiling(max));
        double step = !double.IsNaN(context.Definition.cehd()) ? context.Definition.cehd() : 1.0;
        context.SetMajorStep(new PowerSeries(context.GetOriginOverride(), step));
        // An override axis gets a PowerSeries major step (default step 1) and no minor ticks.
        context.SetMinorStep(new NoneStep());
    }

    private static void NormalizeRange(AxisContext context, ref double min, ref double max)
    {
        // The MaxValue/MinValue pair means no data was accumulated, so a fixed small positive
        // range starting at 0 is used.
        if (min == double.MaxValue && max == double.MinValue)
        {
            min = 0.0;
            max = 0.8999999761581421;
        }
        // A zero-width range is widened: 0 uses the default range, a negative value gets max 0,
        // and 5 becomes 5 to 6.
        if (min == max)
        {
            if (min == 0.0)
            {
                max = 0.8999999761581421;
            }
            else if (min < 0.0)
            {
                max = 0.0;
            }
            else if (min > 0.0)
            {
                max = min + 1.0;
            }
        }
        // An explicit minimum replaces min. Otherwise, on a non-custom scale, the range is
        // anchored at zero when the far end is at least 1.2 times the near end.
        if (min != 0.0)
        {
            if (!double.IsNaN(context.Definition.cegx()))
            {
                min = context.Definition.cegx();
            }
            else if (!context.Definition.cegr())
            {
                if (min < 0.0 && max < 0.0)
                {
                    // Worked examples: -50 to -10 gives a ratio of 5, so max becomes 0. 10 to 50
                    // sets min to 0. 100 to 110 (ratio 1.1) stays as it is.
                    if (min / max >= 1.2)
                    {
                        max = 0.0;
                    }
                }
                else if (max / min >= 1.2)
                {
                    min = 0.0;
                }
            }
        }
        // An explicit maximum is applied unless the axis is a custom scale with cegp() set.
        if (!double.IsNaN(context.Definition.cegz()) && (!context.HasCustomScale() || !context.Definition.cegp()))
        {
            max = context.Definition.cegz();
        }
    }

    /// <summary>
    /// Picks a step of 0.2, 0.5 or 1 times a power of ten. The exponent is log10(range·1.1)+1,
    /// truncated toward zero.
    /// </summary>
    private static double ComputeAutoStep(double min, double max)
    {
        double range = max - min;
        // Range 50: log10(55)+1 ≈ 2.74, so the exponent is 2, normalized is 5, the factor stays 1
        // and the step is 10. Range 3: exponent 1, normalized 3, factor 0.5, step 0.5.
        int exponent = (int)(Math.Log(range * 1.1, 10.0) + 1.0);
        double normalized = range / Math.Pow(10.0, exponent) * 10.0;
        double factor = 1.0;
        if (normalized < 1.8181818181818181)
        {
            factor = 0.2;
        }
        else if (normalized < 4.545454545454546)
        {
            factor = 0.5;
        }
        return factor * Math.Pow(10.0, exponent - 1.0);
    }

    protected static void ComputeTickRange(AxisContext context, double min, double max, bool pad, out double start, out double end)
    {
        // On a custom scale with cegp() and at least one bound missing, the start is kept
        // unrounded. The end is rounded only when an explicit maximum exists, and RoundEndDate
        // then substitutes it.
        if (context.HasCustomScale() && context.Definition.cegp() && (double.IsNaN(context.Definition.cegx()) || double.IsNaN(context.Definition.cegz())))
        {
            start = min;
            end = double.IsNaN(context.Definition.cegz()) ? max : RoundEndDate(context, max);
            return;
        }
        double step = double.IsNaN(context.Definition.cehd()) ? ComputeAutoStep(min, max) : context.Definition.cehd();
        ComputeTickRange(context, min, max, step, pad, out start, out end);
    }

    internal static void ComputeTickRange(AxisContext context, double min, double max, double step, bool pad, out double start, out double end)
    {
        // Custom-scale axes round to calendar boundaries instead of step multiples.
        if (context.HasCustomScale())
        {
            start = RoundStartDate(context, min);
            end = RoundEndDate(context, max);
            return;
        }
        if (context.Definition != null && !double.IsNaN(context.Definition.cegx()) && !double.IsNaN(context.Definition.cegz()))
        {
            start = context.Definition.cegx();
            end = context.Definition.cegz();
            return;
        }
        // Snaps outward to step multiples. For min 2, max 48 and step 10 this gives 0 to 50.
        start = (int)Math.Floor(min / step) * step;
        end = (int)Math.Ceiling(max / step) * step;
        if (pad)
        {
            double count = (end - start) / step;
            // Because step·count equals end−start, the margin is that span times the constant. In
            // the example, 50 × 0.0476 ≈ 2.38; since 50−48 = 2 is below that, end grows to 60. A
            // start or end of zero is never extended, and neither is an explicit bound.
            double margin = step * count * 0.047619047619047616;
            if (start != 0.0 && (start == min || min - start < margin) && (context.Definition == null || double.IsNaN(context.Definition.cegx())))
            {
                start -= step;
            }
            if (end != 0.0 && (end == max || end - max < margin) && (context.Definition == null || double.IsNaN(context.Definition.cegz())))
            {
                end += step;
            }
        }
    }

    /// <summary>
    /// The value is treated as an OLE Automation date. Months snap to the first day of the month,
    /// years to the first of January, and any other unit keeps the value.
    /// </summary>
    private static double RoundStartDate(AxisContext context, double value)
    {
        if (!double.IsNaN(context.Definition.cegx()))
        {
            value = context.Definition.cegx();
        }
        DateTime date = DateTime.FromOADate(value);
        switch (context.Definition.cehl())
        {
            case DateUnit.Months:
                return new DateTime(date.Year, date.Month, 1).ToOADate();
            case DateUnit.Years:
                return new DateTime(date.Year, 1, 1).ToOADate();
            default:
                return value;
        }
    }

    private static double RoundEndDate(AxisContext context, double value)
    {
        if (!double.IsNaN(context.Definition.cegz()))
        {
            value = context.Definition.cegz();
        }
        else
        {
            // Without an explicit maximum, one day is added when cegp() is false or the chart type
            // is one of the listed types, so the last value keeps room on the axis.
            bool addDay = !context.Definition.cegp();
            if (!addDay)
            {
                ChartType2 type = context.Definition.cegv().ptm();
                addDay = type == ChartType2.Bar || type == ChartType2.Column || type == ChartType2.Stock || type == ChartType2.Histogram || type == ChartType2.Combo;
            }
            if (addDay)
            {
                value++;
            }
        }
        DateTime date = DateTime.FromOADate(value);
        switch (context.Definition.cehl())
        {
            case DateUnit.Months:
                // Months snap to the month's last day, so the 10th of a 30-day month becomes the
                // 30th; years snap to the 31st of December.
                return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month)).ToOADate();
            case DateUnit.Years:
                return new DateTime(date.Year, 12, 31).ToOADate();
            default:
                return value;
        }
    }

    protected static INumericRange BuildMajorStep(AxisContext context, double min, double max)
    {
        if (!context.HasCustomScale())
        {
            return BuildNumericMajorStep(context, min, max);
        }
        // Date axes use the major amount cehd() and its unit cehf(). When the amount is NaN,
        // BuildDateStep picks one itself.
        return BuildDateStep(context, min, max, context.Definition.cehd(), context.Definition.cehf());
    }

    private static dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd BuildNumericMajorStep(AxisContext context, double min, double max)
    {
        if (context.Definition == null || double.IsNaN(context.Definition.cehd()))
        {
            return new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(ComputeAutoStep(min, max));
        }
        return new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(context.Definition.cehd());
    }

    private static DateStepper BuildDateStep(AxisContext context, double min, double max, double step, DateUnit unit)
    {
        // An explicit amount is used with the given unit. Otherwise a month or year base unit
        // gives one of that unit, and day ranges are bucketed, so a 75-day range gets 5-day steps.
        if (!double.IsNaN(step))
        {
            return new DateStepper(step, unit);
        }
        if (context.Definition.cehl() == DateUnit.Months)
        {
            return new DateStepper(1.0, DateUnit.Months);
        }
        if (context.Definition.cehl() == DateUnit.Years)
        {
            return new DateStepper(1.0, DateUnit.Years);
        }
        double range = max - min;
        if (range < 20.0)
        {
            return new DateStepper(1.0, DateUnit.Days);
        }
        if (range < 50.0)
        {
            return new DateStepper(2.0, DateUnit.Days);
        }
        if (range < 100.0)
        {
            return new DateStepper(5.0, DateUnit.Days);
        }
        if (range < 500.0)
        {
            return new DateStepper(1.0, DateUnit.Months);
        }
        return new DateStepper(1.0, DateUnit.Years);
    }

    protected static INumericRange BuildMinorStep(AxisContext context, double min, double max)
    {
        if (!context.HasCustomScale())
        {
            return BuildNumericMinorStep(context);
        }
        return BuildDateMinorStep(context, min, max);
    }

    private static DateStepper BuildDateMinorStep(AxisContext context, double min, double max)
    {
        // An explicit minor amount uses the minor unit cehj(); otherwise the minor step is derived
        // from the major step set earlier.
        if (!double.IsNaN(context.Definition.cehh()))
        {
            return BuildDateStep(context, min, max, context.Definition.cehh(), context.Definition.cehj());
        }
        DateStepper majorStep = (DateStepper)context.GetMajorStep();
        double divisor = 1.0;
        // Finds the smallest divisor that is at least 2 and below the major amount. A major amount
        // of 6 gives 2, while 5 or 1 gives 1; the major unit cehf() is kept.
        for (double candidate = 2.0; candidate < majorStep.GetStepAmount(); candidate++)
        {
            if (majorStep.GetStepAmount() % candidate == 0.0)
            {
                divisor = candidate;
                break;
            }
        }
        return BuildDateStep(context, min, max, divisor, context.Definition.cehf());
    }

    private static dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd BuildNumericMinorStep(AxisContext context)
    {
        if (context.Definition == null || double.IsNaN(context.Definition.cehh()))
        {
            // Without an explicit minor step, numeric axes use a fifth of the major step, so a
            // major step of 10 gives minor ticks every 2.
            return new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(context.GetMajorStep().GetStep() / 5.0);
        }
        return new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(context.Definition.cehh());
    }

    protected ImageSize MeasureLabel(AxisContext context)
    {
        // The size stays zero when there is no label.
        ImageSize size = default(ImageSize);
        if (context.LabelInfo != null)
        {
            // A temporary context holding only this axis is laid out so that LabelInfo gets its
            // measured extents; bbak is then read as the height and bbai as the width.
            ChartContext2 layoutContext = new ChartContext2(ResolveHost());
            layoutContext.agvw(context);
            new ParentLayout(layoutContext, ResolveHost(), default(ClipRegion?)).LayoutElements();
            size.anzq(context.LabelInfo.bbak());
            size.anzo(context.LabelInfo.bbai());
        }
        return size;
    }

    protected void PlaceLabel(DrawingContext2 drawingContext, AxisContext context, AxisContext crossContext)
    {
        if (!string.IsNullOrEmpty(context.LabelInfo?.Label))
        {
            ChartContext2 layoutContext = new ChartContext2(ResolveHost());
            layoutContext.agvw(context);
            // Centres the label along the axis: origin 100, extent 200 and a label width of 50
            // give x = 175.
            context.LabelInfo.SetOriginX(context.__n7fde14e6bc13069f581f134e() + (context.__n8f46ca9a91c880aa6d72f76f() - context.LabelInfo.bbai()) / 2.0);
            // bgnu() puts the label at the axis top; otherwise its bottom is aligned with the axis
            // bottom.
            if (context.LabelInfo.Owner.bgnu())
            {
                context.LabelInfo.SetOriginY(context.__n3e0d2b46ee5544d0a1c75fee());
            }
            else
            {
                context.LabelInfo.SetOriginY(context.__n3e0d2b46ee5544d0a1c75fee() + context.__nc0b8d37c6f2aec5ff772d7c5() - context.LabelInfo.bbak());
            }
            // When the crossing axis reports ceid(), the label is moved back to the top whatever
            // bgnu() chose.
            if (crossContext.Definition.ceid())
            {
                context.LabelInfo.SetOriginY(context.__n3e0d2b46ee5544d0a1c75fee());
            }
            context.LabelInfo.__nd9d7e0d23f59e4ec0abe3542(context.LabelInfo.Owner.dedd, ResolveHost().agvt(), null, null);
            new ParentLayout(layoutContext, ResolveHost(), default(ClipRegion?)).Render(drawingContext);
        }
    }

    protected void PlaceLabelDefault(DrawingContext2 drawingContext, AxisContext context)
    {
        if (string.IsNullOrEmpty(context.LabelInfo?.Label))
        {
            return;
        }
        ChartContext2 layoutContext = new ChartContext2(ResolveHost());
        layoutContext.agvw(context);
        // With bgnu() the label starts at the clip shape's x; otherwise it starts at the axis
        // origin.
        if (context.LabelInfo.Owner.bgnu())
        {
            context.LabelInfo.SetOriginX(context.Shape.zon());
        }
        else
        {
            context.LabelInfo.SetOriginX(context.__n7fde14e6bc13069f581f134e());
        }
        // A flipped axis shifts the label right by the unused width, so it ends at the far edge.
        if (IsFlipped())
        {
            SessionRecord label = context.LabelInfo;
            label.SetOriginX(label.__n7fde14e6bc13069f581f134e() + (context.__n8f46ca9a91c880aa6d72f76f() - context.LabelInfo.bbai()));
        }
        context.LabelInfo.SetOriginY(context.__n3e0d2b46ee5544d0a1c75fee());
        // A label shorter than the axis is centred vertically; a taller one stays top-aligned.
        if (context.LabelInfo.bbak() < context.__nc0b8d37c6f2aec5ff772d7c5())
        {
            SessionRecord label = context.LabelInfo;
            label.SetOriginY(label.__n3e0d2b46ee5544d0a1c75fee() + (context.__nc0b8d37c6f2aec5ff772d7c5() - context.LabelInfo.bbak()) / 2.0);
        }
        context.LabelInfo.__nd9d7e0d23f59e4ec0abe3542(context.LabelInfo.Owner.dedd, ResolveHost().agvt(), null, null);
        new ParentLayout(layoutContext, ResolveHost(), default(ClipRegion?)).Render(drawingContext);
    }

    /// <summary>
    /// Computes the two ends of the major (EndOverlap, TickLengthX) and minor (StartOverlap,
    /// TickLengthY) tick segments. Horizontal axes extend in the positive direction, vertical ones
    /// in the negative.
    /// </summary>
    protected void ComputeLabelOffsets(AxisContext context, bool isHorizontal, ref float majorStart, ref float majorEnd, ref float minorStart, ref float minorEnd)
    {
        float majorLength = (float)context.TickLengthX;
        float minorLength = (float)context.TickLengthY;
        int sign = isHorizontal ? 1 : -1;
        bool hasMajor = true;
        bool hasMinor = true;
        majorStart = 0f;
        majorEnd = 0f;
        switch (context.EndOverlap)
        {
            case OverlapMode.Inside:
                majorStart = -sign * majorLength;
                majorEnd = 0f;
                break;
            case OverlapMode.Outside:
                majorStart = 0f;
                majorEnd = sign * majorLength;
                break;
            case OverlapMode.Cross:
                majorStart = -majorLength;
                majorEnd = majorLength;
                break;
            // With no major ticks both major values stay 0. The minor values keep whatever the
            // caller passed when there are no minor ticks.
            default:
                hasMajor = false;
                break;
        }
        switch (context.StartOverlap)
        {
            case OverlapMode.Inside:
                minorStart = -sign * minorLength;
                minorEnd = 0f;
                break;
            case OverlapMode.Outside:
                minorStart = 0f;
                minorEnd = sign * minorLength;
                break;
            case OverlapMode.Cross:
                minorStart = -minorLength;
                minorEnd = minorLength;
                break;
            default:
                hasMinor = false;
                break;
        }
        float baseline = isHorizontal ? (float)context.bbae().zop() : (float)context.bbae().zon();
        bool flipped = IsFlipped();
        // Worked example: a horizontal axis with Outside ticks of length 5 and baseline 300 gives
        // 300 to 305, or 300 to 295 when flipped. Vertical axes also add zor() when not flipped.
        if (hasMajor)
        {
            if (flipped)
            {
                majorStart = baseline - majorStart;
                majorEnd = baseline - majorEnd;
            }
            else
            {
                float offset = baseline + (isHorizontal ? 0f : (float)context.bbae().zor());
                majorStart += offset;
                majorEnd += offset;
            }
        }
        if (hasMinor)
        {
            if (flipped)
            {
                minorStart = baseline - minorStart;
                minorEnd = baseline - minorEnd;
                return;
            }
            float offset = baseline + (isHorizontal ? 0f : (float)context.bbae().zor());
            minorStart += offset;
            minorEnd += offset;
        }
    }

    protected void DrawRotatedLabel(DrawingContext2 drawingContext, Shape shape, double angle, double x, double y, LabelAnchor horizontalAnchor, LabelAnchor verticalAnchor, double? offsetX, double? offsetY)
    {
        double pivotX = x;
        double pivotY = y;
        // The anchors move the rotation pivot from the top-left corner. Centre anchors for a 40×10
        // label at (x, y) give a pivot of (x+20, y+5).
        ImageSize size = MeasureLayout(shape);
        if (horizontalAnchor == LabelAnchor.Center)
        {
            pivotX += size.anzn() / 2.0;
        }
        else if (horizontalAnchor == LabelAnchor.End)
        {
            pivotX += size.anzn();
        }
        if (verticalAnchor == LabelAnchor.Center)
        {
            pivotY += size.anzp() / 2.0;
        }
        else if (verticalAnchor == LabelAnchor.End)
        {
            pivotY += size.anzp();
        }
        // Push and Pop confine the rotation to this label's drawing.
        drawingContext.Push();
        drawingContext.PrependTransform(PointFactory.bpil(angle, pivotX, pivotY));
        // The offset is rotated about the origin before it is applied. y is subtracted because the
        // rotated vector's vertical axis points the other way.
        if ((offsetX.HasValue && offsetX.Value != 0.0) || (offsetY.HasValue && offsetY.Value != 0.0))
        {
            Matrix3x2 rotation = PointFactory.bpil(angle, 0.0, 0.0);
            Vector2 offset = PointFactory.bpiv(offsetX.GetValueOrDefault(), offsetY.GetValueOrDefault());
            Vector2 rotated = MatrixOps.vgu(in rotation, in offset);
            x += rotated.X;
            y -= rotated.Y;
        }
        cwap(drawingContext, shape, x, y);
        drawingContext.Pop();
    }

    protected enum LabelAnchor
    {
        Start,
        Center,
        End
    }
}

/// <summary>
/// Per-axis working state. The renderer fills in the definition-derived settings, steps and bounds,
/// which the measure and draw calls then read.
/// </summary>
internal sealed class AxisContext : ChartAxisBase
{
    /// <summary>
    /// May be null for HasCustomScale, which returns false, but HasOriginOverride and most of the
    /// renderer's helpers dereference it.
    /// </summary>
    internal AxisDefinition Definition;

    internal OverlapMode StartOverlap;

    internal OverlapMode EndOverlap;

    /// <summary>
    /// Used as the major tick length by ComputeLabelOffsets.
    /// </summary>
    internal double TickLengthX;

    /// <summary>
    /// Used as the minor tick length by ComputeLabelOffsets.
    /// </summary>
    internal double TickLengthY;

    internal Pen InnerEdge;

    internal Pen OuterEdge;

    internal Pen LeftBounds;

    internal Pen RightBounds;

    internal SessionRecord LabelInfo;

    internal string LabelText;

    internal TextStyle3 LabelStyle;

    internal Brush3 LabelFont;

    internal double MarginLeft;

    internal double MarginTop;

    internal double MarginRight;

    internal double MarginBottom;

    internal int LabelAngle;

    internal Pen ScaleBounds;

    internal ValueSeries DrawState;

    internal int Index;

    internal ClipRegion Shape;

    internal ImageSize LabelSize;

    internal double LayoutX;

    internal double LayoutY;

    internal double LayoutWidth;

    /// <summary>
    /// Set by LayoutRange or ApplyOriginOverride; the minor step and numeric minor defaults read
    /// it, so it must be set first.
    /// </summary>
    private INumericRange majorStep;

    private INumericRange minorStep;

    private double startValue;

    private double endValue;

    internal INumericRange GetMajorStep()
    {
        return majorStep;
    }

    internal void SetMajorStep(INumericRange value)
    {
        majorStep = value;
    }

    internal INumericRange GetMinorStep()
    {
        return minorStep;
    }

    internal void SetMinorStep(INumericRange value)
    {
        minorStep = value;
    }

    internal double GetStartValue()
    {
        return startValue;
    }

    internal void SetStartValue(double value)
    {
        startValue = value;
    }

    internal double GetEndValue()
    {
        return endValue;
    }

    internal void SetEndValue(double value)
    {
        endValue = value;
    }

    internal bool HasCustomScale()
    {
        return Definition?.cegr() ?? false;
    }

    internal bool HasOriginOverride()
    {
        // Unlike HasCustomScale, this needs a non-null Definition.
        return Definition.cehb().HasValue;
    }

    internal double GetOriginOverride()
    {
        return Definition.cehb().GetValueOrDefault();
    }

    internal override void SetOriginX(double value)
    {
        base.SetOriginX(value);
        // Keeps the clip shape's x in step with the axis origin.
        Shape.zoo(value);
    }

    internal override void SetOriginY(double value)
    {
        base.SetOriginY(value);
        // The shape's y is kept half a label size (anzp) below the origin.
        Shape.zoq(value + LabelSize.anzp() / 2.0);
    }

    internal override void __n00beed2b3d19a252e868c05d(double value)
    {
        base.__n00beed2b3d19a252e868c05d(value);
        // The shape keeps the same offset from the axis origin (zop() minus the current origin)
        // when this value changes.
        Shape.zou(value - (Shape.zop() - __n3e0d2b46ee5544d0a1c75fee()));
    }

    internal override void SetExtentY(double value)
    {
        base.SetExtentY(value);
        // The shape's vertical extent is reduced by half of the label size (anzn).
        Shape.zos(value - LabelSize.anzn() / 2.0);
    }
}
