/*
 * Finds regex matches in presentation text and maps them back to text ranges, and defines a font
 * weight value, a drawing context host and a record that copies stream bytes on write.
 * TextRangeMatcher writes a range out as plain text, runs the regex over that string, then walks
 * the same range again with RangeCollector to turn match offsets into ranges. FontWeightValue
 * stores an OpenType weight relative to 400 and converts to and from FontWeight.
 * DrawingContextHost holds a surface, flags and mutable layout settings, and subclasses create
 * contexts. StreamDataRecord writes bytes taken from a stream at the offset given by its header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using GemBox.Presentation;

internal sealed class TextRangeMatcher
{
    /// <summary>
    /// The range's own matches come first, then those of each master slide when cfja() is true. The
    /// slides come from the document that is the parent of the range start.
    /// </summary>
    public static TextRange[] FindMatchingRanges(TextRange range, Regex regex)
    {
        ArgumentChecker.biaq(range, StringLookup.ogo(-1326320828));
        ArgumentChecker.biaq(regex, StringLookup.ogo(-1326394125));
        List<TextRange> results = new List<TextRange>(FindInRange(range, regex));
        if (range.cfja())
        {
            foreach (MasterSlide masterSlide in ((PresentationDocument)range.Start.Parent).MasterSlides)
                results.AddRange(FindInRange(new TextRange((ITextContainer)masterSlide), regex));
        }
        return results.ToArray();
    }

    /// <summary>
    /// Lazy: the text is written and the regex run only when the caller enumerates.
    /// </summary>
    private static IEnumerable<TextRange> FindInRange(TextRange range, Regex regex)
    {
        foreach (TextRange result in MapSpansToRanges(range, FindMatchSpans(GetPlainText(range), regex)))
            yield return result;
    }

    /// <summary>
    /// Produces the string whose character offsets the match spans refer to.
    /// </summary>
    private static string GetPlainText(TextRange range)
    {
        StringWriter stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            TextRangeWriter writer = new TextRangeWriter(range, (TextWriter)stringWriter);
            writer.bmdx();
            return ((object)stringWriter).ToString();
        }
        finally
        {
            ((IDisposable)stringWriter)?.Dispose();
        }
    }

    private static IEnumerable<TextSpan> FindMatchSpans(string text, Regex regex)
    {
        foreach (Match match in regex.Matches(text))
            yield return new TextSpan(match.Index, match.Length);
    }

    /// <summary>
    /// The spans are offsets into the GetPlainText string. RangeCollector walks the range with a
    /// writer of its own, and plq() returns the collected ranges.
    /// </summary>
    private static List<TextRange> MapSpansToRanges(TextRange range, IEnumerable<TextSpan> spans)
    {
        StringWriter stringWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        try
        {
            RangeCollector writer = new RangeCollector(range, (TextWriter)stringWriter, spans);
            writer.bmdx();
            return writer.plq();
        }
        finally
        {
            ((IDisposable)stringWriter)?.Dispose();
        }
    }
}

internal readonly struct FontWeightValue : IFormattable, IEquatable<FontWeightValue>
{
    /// <summary>
    /// Holds the OpenType weight minus 400, so the default struct stands for weight 400. For
    /// example, 700 is stored as 300.
    /// </summary>
    internal readonly int Weight;

    internal FontWeightValue(int openTypeWeight)
    {
        this.Weight = openTypeWeight - 400;
    }

    private int GetOpenTypeWeight() => this.Weight + 400;

    /// <summary>
    /// Returns the difference of the stored weights, so comparing 700 with 400 gives 300. Only its
    /// sign orders the values.
    /// </summary>
    public static int Compare(FontWeightValue left, FontWeightValue right) => left.Weight - right.Weight;

    public static FontWeightValue FromRawWeight(int openTypeWeight) => new FontWeightValue(openTypeWeight);

    public bool Equals(FontWeightValue other) => this.Weight == other.Weight;

    public override bool Equals([NotNullWhen(true)] object obj) => obj is FontWeightValue other && this.Equals(other);

    /// <summary>
    /// Hashes the OpenType weight, so values that are equal hash alike.
    /// </summary>
    public override int GetHashCode() => this.GetOpenTypeWeight();

    public int AsOpenTypeWeight() => this.GetOpenTypeWeight();

    public override string ToString() => this.FormatWeight(null, null);

    /// <summary>
    /// The format argument is ignored. A name from FontWeights.TryToString is used when one exists;
    /// otherwise the numeric weight is formatted with the provider.
    /// </summary>
    private string FormatWeight(string format, IFormatProvider formatProvider)
    {
        string str;
        return !GemBox.Drawing.FontWeights.TryToString(this.GetOpenTypeWeight(), out str) ? this.GetOpenTypeWeight().ToString(formatProvider) : str;
    }

    public static bool operator ==(FontWeightValue left, FontWeightValue right) => left.Weight == right.Weight;

    public static bool operator !=(FontWeightValue left, FontWeightValue right) => left.Weight != right.Weight;

    public static bool operator <(FontWeightValue left, FontWeightValue right) => left.Weight < right.Weight;

    public static bool operator >(FontWeightValue left, FontWeightValue right) => left.Weight > right.Weight;

    public static bool operator <=(FontWeightValue left, FontWeightValue right) => left.Weight <= right.Weight;

    public static bool operator >=(FontWeightValue left, FontWeightValue right) => left.Weight >= right.Weight;

    string IFormattable.ToString(string format, IFormatProvider formatProvider) => this.FormatWeight(format, formatProvider);

    /// <summary>
    /// Both conversions pass through the OpenType weight, so the 400 offset is undone and then
    /// reapplied.
    /// </summary>
    public static implicit operator FontWeight(FontWeightValue value) => FontWeight.FromOpenTypeWeight(value.GetOpenTypeWeight());

    public static implicit operator FontWeightValue(FontWeight value) => new FontWeightValue(value.ToOpenTypeWeight());
}

internal abstract class DrawingContextHost
{
    private readonly DrawingSurface drawingSurface;
    private readonly bool isLayoutOnly;
    private readonly bool isOverlay;
    private int depth;
    /// <summary>
    /// Starts at 1, while depth starts at 0 and width and height start unset.
    /// </summary>
    private int scaleFactor = 1;
    private double? width;
    private double? height;

    protected DrawingContextHost(DrawingSurface drawingSurface, bool isLayoutOnly, bool isOverlay)
    {
        this.drawingSurface = drawingSurface;
        this.isLayoutOnly = isLayoutOnly;
        this.isOverlay = isOverlay;
    }

    public DrawingSurface GetDrawingSurface() => this.drawingSurface;

    public bool IsLayoutOnly() => this.isLayoutOnly;

    public bool IsOverlay() => this.isOverlay;

    internal int GetDepth() => this.depth;

    internal void SetDepth(int value) => this.depth = value;

    internal int GetScaleFactor() => this.scaleFactor;

    internal void SetScaleFactor(int value) => this.scaleFactor = value;

    internal double? GetWidth() => this.width;

    internal void SetWidth(double? value) => this.width = value;

    internal double? GetHeight() => this.height;

    internal void SetHeight(double? value) => this.height = value;

    /// <summary>
    /// Null unless a subclass overrides it.
    /// </summary>
    public virtual ImageFormat[] Resources => (ImageFormat[]) null;

    protected abstract DrawingContext2 CreateDrawingContextCore(object p0);

    /// <summary>
    /// Returns whatever CreateDrawingContextCore gives for the state, including null.
    /// </summary>
    public DrawingContext2 CreateDrawingContext(object state)
    {
        DrawingContext2 drawingContextCore = this.CreateDrawingContextCore(state);
        return drawingContextCore == null ? (DrawingContext2) null : drawingContextCore;
    }
}

internal class StreamDataRecord : OfficeRecord
{
    protected readonly RecordHeader Header;
    protected readonly Stream DataStream;

    public StreamDataRecord(RecordHeader header, Stream dataStream)
    {
        this.Header = header;
        this.DataStream = dataStream;
    }

    public sealed override uint __na12c135afea13273d2309f88() => this.Header.bscg;

    /// <summary>
    /// Throws, so the value can't be set through a builder.
    /// </summary>
    internal sealed override void SetValue(RecordBuilder2 builder, uint value) => throw new NotSupportedException();

    internal override uint WriteStreamData(RecordWriter writer, out uint? instance)
    {
        // Rounds the value bwco gives for bscj up to a multiple of four. If it gives 10, then 13 &
        // -4 yields 12.
        int num = ByteAlignment.bwco(this.Header.bscj) + 3 & -4;
        // The padded length is written before the bytes it counts.
        writer.axfh((uint)num);
        instance = new uint?(this.Header.bsch);
        // Seeks to the header's offset before copying, so where the stream was left doesn't
        // matter. The copy reads the padded count.
        this.DataStream.Position = (long)this.Header.bsci;
        writer.axfx(this.DataStream, num);
        // Returns the unpadded bscj, not the padded count written above.
        return this.Header.bscj;
    }

    internal sealed override void __n5d09963e7bcb1400add21ae3(OfficeRecord record, ICollection<ushort> values) => throw new NotSupportedException();
}
