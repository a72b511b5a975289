/*
 * Writes header and footer margin markup for a page section. Each public method writes nothing
 * when its Header or Footer value equals 36. Otherwise it opens its own element, has
 * UpdateProperties write one inner element with a fixed property and a length, and then closes the
 * outer element.
 */
using GemBox.Document;

internal static class DocumentMarginWriter
{
    private static void UpdateProperties(MarkupWriter output, double width)
    {
        output.OpenTag(ResourceStrings.GetString(-1864984852)).AppendProperty(ResourceStrings.GetString(-1864985289), ResourceStrings.GetString(-1865187463)).
            AppendProperty(ResourceStrings.GetString(-1864984848), DocumentConverters.FormatInches(width, LengthUnit.Point)).CloseTag();
    }

    public static void WriteFooterMargin(MarkupWriter output, ExportContext context, PageMargins section)
    {
        if (section.Footer == 36)
            return;

        output.OpenTag(ResourceStrings.GetString(-1864979528));

        // For Bottom 72 and Footer 30 the length passed is 42, which is formatted with
        // LengthUnit.Point.
        UpdateProperties(output, section.Bottom - section.Footer);

        output.CloseTag();

    }

    public static void WriteHeaderMargin(MarkupWriter output, ExportContext context, PageMargins section)
    {
        if (section.Header == 36)
            return;

        output.OpenTag(ResourceStrings.GetString(-1864979647));

        UpdateProperties(output, section.Top - section.Header);

        output.CloseTag();
    }
}
