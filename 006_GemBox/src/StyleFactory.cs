/*
 * Builds paragraph style sets from an XML element's attributes. CreateStyle scans the element's
 * child contents, and each child that matches one resource string makes it parse the element's own
 * attributes into a FrameStyle through ParseFrameStyle. It wraps the result in a
 * ParagraphStyleSet; the result stays null if no child matched. The set is stored under refId in
 * the resolver's character styles or, without refId, as the resolver's current character style.
 * ParseFrameStyle sets most properties directly for each attribute, but it gathers padding and
 * caption attributes into locals and combines them after the loop.
 */
#nullable disable
using System.Collections.Generic;
using GemBox.Document;


/// <summary>
/// Creates <see cref="ParagraphStyleSet"/> instances from parsed <see cref="FrameStyle"/> attributes.
/// </summary>
internal static class StyleFactory
{
    private static FrameStyle ParseFrameStyle(XmlElementReader element)
    {
        var result = new FrameStyle();
        // Padding parts and caption parts arrive as separate attributes in any order, so they are
        // gathered first and each group becomes a single object once all attributes are read.
        bool setPadding = false;
        double? padding = default;
        double? bottomPadding = default;
        double? leftPadding = default;
        double? rightPadding = default;
        double? topPadding = default;
        bool setCaption = false;
        string capType = null;
        string capNumbering = null;
        bool? capSupLabel = default;
        string capLabel = null;

        // Each case compares the key to a resource string in turn, and the first match applies;
        // continue then moves to the next attribute, so a later duplicate attribute overwrites an
        // earlier value.
        foreach (KeyValuePair<string, string> attr in element.GetAttributes())
        {
            switch (attr.Key)
            {
                case string key when key == ResourceStrings.GetString(-1864983332): result.SetFontName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985808): result.SetAsciiFontName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985788): result.SetFontColor(DocumentConverters.ParseColor(attr.Value, null)); continue;
                case string key when key == ResourceStrings.GetString(-1864985835): result.SetLinkedStyleName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985666): result.SetHeaderName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985685): result.SetFooterName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985703): result.SetStyleName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985628): result.SetParentStyleName(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864975711): result.SetBorderColor(DocumentConverters.ParseColor(attr.Value, null)); continue;
                case string key when key == ResourceStrings.GetString(-1864975737): result.SetShading(BorderSpec.Parse(attr.Value, MultipleBorderTypes.Outside)); continue;
                case string key when key == ResourceStrings.GetString(-1864985663): result.SetMargin(DocumentConverters.ParsePadding(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864976218): padding = DocumentConverters.ParseMeasure(attr.Value); setPadding = true; continue;
                case string key when key == ResourceStrings.GetString(-1864975888): leftPadding = DocumentConverters.ParseMeasure(attr.Value); setPadding = true; continue;
                case string key when key == ResourceStrings.GetString(-1864976078): rightPadding = DocumentConverters.ParseMeasure(attr.Value); setPadding = true; continue;
                case string key when key == ResourceStrings.GetString(-1864976020): topPadding = DocumentConverters.ParseMeasure(attr.Value); setPadding = true; continue;
                case string key when key == ResourceStrings.GetString(-1864976378): bottomPadding = DocumentConverters.ParseMeasure(attr.Value); setPadding = true; continue;
                case string key when key == ResourceStrings.GetString(-1864986004): result.SetCaption(attr.Value); continue;
                case string key when key == ResourceStrings.GetString(-1864985846): result.SetHorizontalAlignment(DocumentConverters.ParseHorizontalPositionType(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864985745): result.SetHorizontalAnchor(DocumentConverters.ParseHorizontalPositionAnchor(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864986041): result.SetVerticalAlignment(DocumentConverters.ParseVerticalPositionType(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864985922): result.SetVerticalAnchor(DocumentConverters.ParseVerticalPositionAnchor(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864986061): capType = attr.Value; setCaption = true; continue;
                case string key when key == ResourceStrings.GetString(-1864986078): capNumbering = attr.Value; setCaption = true; continue;
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace, and throws FormatException on any other value, which ends the parse.
                case string key when key == ResourceStrings.GetString(-1864985963): capSupLabel = bool.Parse(attr.Value); setCaption = true; continue;
                case string key when key == ResourceStrings.GetString(-1864985885): capLabel = attr.Value; setCaption = true; continue;
                case string key when key == ResourceStrings.GetString(-1864986086): result.SetHeight(DocumentConverters.ParseMeasure(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864985997): result.SetBackgroundColor(DocumentConverters.ParseColor(attr.Value, null)); continue;
                case string key when key == ResourceStrings.GetString(-1864985972): result.SetWidth(DocumentConverters.ParseMeasure(attr.Value)); continue;
                case string key when key == ResourceStrings.GetString(-1864980267): result.SetDescription(attr.Value); continue;
                // Unrecognised keys go to Touch and have no other effect on the style.
                default: DocumentExtensions6.Touch(attr.Key); continue;
            }
        }
        if (setPadding)
        {
            // Each side uses its own value when given, else the general padding, else 0. E.g.
            // padding 5 with only a left value of 2 gives left 2 and top, right and bottom 5.
            result.SetPadding(new Padding(
                leftPadding ?? padding.GetValueOrDefault(), topPadding ?? padding.GetValueOrDefault(),
                rightPadding ?? padding.GetValueOrDefault(), bottomPadding ?? padding.GetValueOrDefault()));
        }
        if (setCaption)
        {
            // Caption parts that were not given stay null and are passed on as null.
            result.SetCulture(new TextWrapSettings(capType,
                capNumbering,
                capSupLabel,
                capLabel));
        }
        return result;
    }

    public static IElementResult CreateStyle(XmlElementReader element, StyleResolver2 resolver, string refId)
    {
        FrameStyle result = null;

        // When several children match, the attributes are parsed again each time and the last
        // result wins; each parse reads this element's attributes, not the child's.
        foreach (string child in element.GetChildContents())
        {
            if (child == ResourceStrings.GetString(-1864985915))
            {
                result = ParseFrameStyle(element);
            }
        }
        // When no child matched, result is null, and the style set is still created and stored.
        var table = new ParagraphStyleSet(result);
        if (refId != null)
        {
            // The value of the indexer assignment, the stored table, is what gets returned.
            return resolver.GetCharacterStyles()[refId] = table;
        }
        // Without a refId, the table becomes the current character style instead of being
        // registered by id.
        return resolver.CurrentCharacterStyle = table;
    }
}
