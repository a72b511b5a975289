/// <summary>
/// Maps integer codes to widths, answers lookups for any unstored code with a default width, and
/// can write itself out as a PDF array.
/// </summary>
internal sealed class GlyphWidthTable : ScaleProvider
{
    private readonly System.Collections.Generic.Dictionary<int, double> widths;

    private readonly double defaultWidth;

    public GlyphWidthTable(System.Collections.Generic.Dictionary<int, double> widths, double defaultWidth)
    {
        this.widths = widths;
        this.defaultWidth = defaultWidth;
    }

    /// <summary>
    /// Creates an empty table whose default width is 1000.
    /// </summary>
    internal GlyphWidthTable() : this(new System.Collections.Generic.Dictionary<int, double>(), 1000.0d)
    {
    }

    internal int GetCount()
    {
        return widths.Count;
    }

    public override double GetScale(int code)
    {
        if (!widths.TryGetValue(code, out var width))
        {
            return defaultWidth;
        }
        return width;
    }

    internal void AddWidth(int code, double width)
    {
        // Dictionary.Add throws if the code is already present, so each code can be added only
        // once.
        widths.Add(code, width);
    }

    internal double? GetUniformWidth()
    {
        // Returns the shared width when every stored width is equal. For example, {32: 500, 65:
        // 500} gives 500, while {32: 500, 65: 600} or an empty table gives null.
        if (widths.Count > 0)
        {
            using (var enumerator = widths.Values.GetEnumerator())
            {
                enumerator.MoveNext();
                var first = enumerator.Current;

                while (enumerator.MoveNext())
                {
                    if (enumerator.Current != first)
                    {
                        return null;
                    }
                }

                return first;
            }
        }

        return null;
    }

    internal GemBox.Pdf.Objects.PdfArray ToPdfArray()
    {
        var array = GemBox.Pdf.Objects.PdfArray.Create(widths.Count * 2);

        // Each entry becomes a code followed by a one-element width array, such as 32 [500], in
        // dictionary enumeration order.
        foreach (var entry in widths)
        {
            var values = GemBox.Pdf.Objects.PdfArray.Create(1);
            values.Add(GemBox.Pdf.Objects.PdfNumber.Create(entry.Value));
            array.Add(GemBox.Pdf.Objects.PdfInteger.Create(entry.Key));
            array.Add(values);
        }

        return array;
    }
}
