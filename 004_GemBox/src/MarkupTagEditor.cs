/*
 * Edits HTML as plain text with no parsing: it inserts CSS style blocks and an @page rule for page
 * size and margins, and it detects or removes av-insert markers. SetTagValue and InsertPageSetup
 * both place their text at the index from ObtainStartOfHead. That index is just after the opening
 * head tag, or else the opening html tag, or else the start of the string. Tags are found by
 * case-insensitive text search and regexes, so markup in comments or scripts counts too.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using GemBox.Pdf.Content;

internal sealed class MarkupTagEditor
{

    private static readonly Regex HtmlRegex = new Regex(@"<html[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private readonly Logger Logger;

    public MarkupTagEditor(Logger Logger)
    {
        this.Logger = Logger;
    }

    public string SetTagValue(string inputHtml, string css, bool shouldInsertWithRegex)
    {
        // A null css returns the input unchanged, but an empty css still inserts an empty style
        // element.
        if (css == null) return inputHtml;

        if (IsHtmlValid(inputHtml))
        {
            Logger.Log("HTML is valid.");

            // When the markup has an html tag and regex insertion is off, the style goes after the
            // head or html tag.
            if (!shouldInsertWithRegex) return inputHtml.Insert(ObtainStartOfHead(inputHtml), "<style>" + css + "</style>");
            // $0 is the matched tag, so each opening html tag is followed by a new head holding
            // the style. For example, '<html lang="en">' becomes '<html
            // lang="en"><head><style>…</style></head>'. Any existing head is left as it is.
            return HtmlRegex.Replace(inputHtml, "$0<head><style>" + css + "</style></head>");
        }

        // There is no html tag here, so the style goes after a head tag if one is found, or else
        // at index 0.
        var startOfHead = ObtainStartOfHead(inputHtml);
        return inputHtml.Insert(startOfHead, "<style>" + css + "</style>");

    }

    private bool IsHtmlValid(string inputHtml)
    {
        return Regex.IsMatch(inputHtml, @"<html[^>]*>", RegexOptions.IgnoreCase);
    }

    public string InsertPageSetup(
        string      inputHtml,
        PdfSize       pageSize,
        GemBox.Pdf.PdfPadding         padding,
        GemBox.Pdf.PrintPageOrientation orientation)
    {
        // Rotated orientations swap the page's width and height, so a landscape page takes its
        // width from pageSize.Height.
        var isLandscape = orientation == GemBox.Pdf.PrintPageOrientation.RotateLeft ||
                              orientation == GemBox.Pdf.PrintPageOrientation.RotateRight;

        var width = UnitConverter.PointsToInches(isLandscape ? pageSize.Height : pageSize.Width);

        isLandscape = orientation == GemBox.Pdf.PrintPageOrientation.RotateLeft ||
                      orientation == GemBox.Pdf.PrintPageOrientation.RotateRight;

        var height = UnitConverter.PointsToInches(isLandscape ? pageSize.Width : pageSize.Height);

        // InvariantCulture keeps a dot as the decimal separator on every locale. The four margin
        // values follow the CSS shorthand order: top, right, bottom, left.
        var stringToInsert =
            "<style>@page{size:" +
            width.ToString(CultureInfo.InvariantCulture) + "in " +
            height.ToString(CultureInfo.InvariantCulture) + "in;margin:" +
            UnitConverter.PointsToInches(padding.Top).ToString(CultureInfo.InvariantCulture) + "in " +
            UnitConverter.PointsToInches(padding.Right).ToString(CultureInfo.InvariantCulture) + "in " +
            UnitConverter.PointsToInches(padding.Bottom).ToString(CultureInfo.InvariantCulture) + "in " +
            UnitConverter.PointsToInches(padding.Left).ToString(CultureInfo.InvariantCulture) + "in " +
            "}</style>";

        var startOfHead = ObtainStartOfHead(inputHtml);

        return inputHtml.Insert(startOfHead, stringToInsert);
    }

    /// <summary>
    /// Obtains the index after the closing '>' of head.
    /// If head isn't present, the index after the closing '>' of html is returned.
    /// If neither is found, index 0 is returned.
    /// </summary>
    private int ObtainStartOfHead(string input)
    {
        // For "<html><head>x", headIndex is 6 and the '>' is at 11, so the method returns 12 and
        // inserted text lands before "x".
        var headIndex = input.IndexOf("<head", StringComparison.OrdinalIgnoreCase);
        if (headIndex >= 0)
        {
            var startOfHead = input.IndexOf('>', headIndex);
            // A "<head" with no later '>' is treated as absent, and the search moves on to the
            // html tag.
            if (startOfHead >= 0)
            {
                Logger.Log($"<head> was found at index {startOfHead}");
                return startOfHead + 1;
            }
        }

        Logger.Log("<head> was not found.");

        var htmlIndex = input.IndexOf("<html", StringComparison.OrdinalIgnoreCase);
        if (htmlIndex >= 0)
        {
            var startOfHtml = input.IndexOf('>', htmlIndex);
            if (startOfHtml >= 0)
            {
                Logger.Log($"<html> was found at index {startOfHtml}");
                return startOfHtml + 1;
            }
        }

        Logger.Log("<html> was not found, input doesn't contain valid <html> element.");
        // Returning 0 makes callers prepend their text to the whole input.
        return 0;
    }

    /// <summary>
    /// This matches only an opening av-insert tag, with optional whitespace after '&lt;'; the \b
    /// rejects names that merely begin with av-insert.
    /// </summary>
    private static readonly Regex AvInsertRegex = new Regex(@"<\s*av-insert\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// This matches opening and closing av-insert tags, such as '&lt;av-insert id="a"&gt;' and
    /// '&lt;/ av-insert&gt;', and removes them whole while leaving their inner content.
    /// </summary>
    private static readonly Regex AvInsertTagRegex = new Regex(@"<\s*\/?\s*av-insert\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// This matches the mustache forms such as '{{#av-insert x}}' and '{{/av-insert}}'. The lazy
    /// quantifier stops at the first '}}'.
    /// </summary>
    private static readonly Regex AvMustacheRegex = new Regex(@"{{\s*#?\/?\s*av-insert[^>]*?}}", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Returns true on either marker form; a closing angle tag alone does not count.
    /// </summary>
    public bool IsTagged(string input)
    {
        return AvInsertRegex.IsMatch(input) || AvMustacheRegex.IsMatch(input);
    }

    public string StripTags(string input)
    {
        // Opening and closing av-insert tags are removed whole, attributes and closing '>' included.
        input = AvInsertTagRegex.Replace(input, string.Empty);
        input = AvMustacheRegex.Replace(input, "");
        return input;
    }

}
