/*
 * Writes an XML part describing document styles: Register adds the part to the write context with
 * a callback, and that callback builds a writer over the context and its formatting state and
 * serializes in one pass. Inside the root element come the document defaults, any raw label
 * content of the main document part, then one entry per style. The switch helpers map enums to
 * attribute text and throw for values they do not list.
 */
#nullable disable

using System.Collections.Generic;

using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class StyleSheetWriter
{
    private readonly DocxWriteContext context;
    /// <summary>
    /// Supplies the style-to-name pairs that drive both the style loop and font serialization.
    /// </summary>
    private readonly StyleNameAssigner styleNames;

    private StyleSheetWriter(DocxWriteContext context, StyleNameAssigner styleNames)
    {
        this.context = context;
        this.styleNames = styleNames;
    }

    private ResourceRegistry GetMainDocumentPart()
        => context.GetMainDocumentPart();

    public static void Register(DocxWriteContext context)
    {
        // The serializer is created inside the callback, so GetFormattingState is read when the
        // context runs the callback, not when Register is called.
        context.AddXmlPart(
            ResourceStrings.GetString(-1865394802), ResourceStrings.GetString(-1865001031), ResourceStrings.GetString(-1865394897), delegate (XmlContentWriter writer)
            {
                var serializer = new StyleSheetWriter(context, context.GetFormattingState());
                serializer.SerializeCollection(writer);
            },
            true);
    }

    private void SerializeCollection(XmlContentWriter writer)
    {
        writer.StartElement(ResourceStrings.GetString(-1865021777));
        MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1865011805));

        // Defaults precede the label content and every style entry.
        WriteDocumentDefaults(writer);

        ResourceRegistry mainPart = GetMainDocumentPart();
        // A missing main part or label skips this step.
        if (mainPart != null && mainPart.GetLabel() != null)
            writer.WriteRawContent(mainPart.GetLabel());

        // Each style is written with the name the assigner gave it, in the assigner's enumeration
        // order.
        foreach (KeyValuePair<Style, string> kvp in styleNames.GetStyleNames())
            WriteStyle(writer, kvp.Key, kvp.Value);

        writer.EndElement();
    }

    private void SerializeFont(XmlContentWriter writer, TextStyle textStyle)
    {
        writer.StartElement(ResourceStrings.GetString(-1865021812));

        // The whole style-name map goes along with the text style; the remaining arguments are
        // fixed at null and false.
        MarkupHelpers.bnuk(writer, textStyle, null, styleNames.GetStyleNames(), false);

        writer.EndElement();
    }

    private void SerializeParStyle(XmlContentWriter writer, ParagraphProperties paragraphProperties)
    {
        writer.StartElement(ResourceStrings.GetString(-1865021703));

        // Only LineSpacingRule.AtLeast and the write context are supplied; every other optional
        // argument is null or false.
        MarkupHelpers.bnuj(writer, paragraphProperties, LineSpacingRule.AtLeast, null, null, context, null, null, false, null, null);

        writer.EndElement();
    }

    /// <summary>
    /// Character, list, paragraph and table map to attribute text; any other StyleType throws the
    /// exception from DocumentEnumMapper.
    /// </summary>
    private static string StyleTypeToAttributeValue(StyleType styleType)
        => styleType switch
        {
            StyleType.Character => ResourceStrings.GetString(-1865003916),
            StyleType.List => ResourceStrings.GetString(-1865394589),
            StyleType.Paragraph => ResourceStrings.GetString(-1865266258),
            StyleType.Table => ResourceStrings.GetString(-1865410443),
            _ => throw DocumentEnumMapper.CreateNotSupportedException(styleType)
        };

    /// <summary>
    /// Covers the whole table, first and last rows and columns, odd and even bands of rows and
    /// columns, and the four corner cells; anything else throws.
    /// </summary>
    private static string TableStyleFormatTypeToAttributeValue(TableStyleFormatType tableStyleFormatType)
        => tableStyleFormatType switch
        {
            TableStyleFormatType.WholeTable => ResourceStrings.GetString(-1865021503),
            TableStyleFormatType.FirstRow => ResourceStrings.GetString(-1865019187),
            TableStyleFormatType.LastRow => ResourceStrings.GetString(-1865017555),
            TableStyleFormatType.FirstColumn => ResourceStrings.GetString(-1865021904),
            TableStyleFormatType.LastColumn => ResourceStrings.GetString(-1865021919),
            TableStyleFormatType.OddBandedColumns => ResourceStrings.GetString(-1865021933),
            TableStyleFormatType.EvenBandedColumns => ResourceStrings.GetString(-1865021837),
            TableStyleFormatType.OddBandedRows => ResourceStrings.GetString(-1865021949),
            TableStyleFormatType.EvenBandedRows => ResourceStrings.GetString(-1865021853),
            TableStyleFormatType.TopRightCell => ResourceStrings.GetString(-1865021869),
            TableStyleFormatType.TopLeftCell => ResourceStrings.GetString(-1865021882),
            TableStyleFormatType.BottomRightCell => ResourceStrings.GetString(-1865021879),
            TableStyleFormatType.BottomLeftCell => ResourceStrings.GetString(-1865021764),

            _ => throw DocumentEnumMapper.CreateNotSupportedException(tableStyleFormatType)
        };
}
