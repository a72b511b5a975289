/*
 * Builds document sections, styles and page setup from an XML reader, using a StyleResolver2 that
 * holds the document and the style tables read so far. ApplyDirectives dispatches on each child
 * name to reading styles, reading page content, or UpdateTemplate. UpdateTemplate sets the
 * document defaults, links and resolves every style group, appends block content and copies line
 * numbering to every section. AppendContinuousSection adds a continuous section cloned from the
 * last one and fills it with blocks.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal static class SectionComposer
{
    /// <summary>
    /// Links each style to its base. No base name means defaultStyle, a name found in styles means
    /// that style, and an unknown name leaves the base unchanged.
    /// </summary>
    private static void CreateRevisionSummaryDocumentCore<T>(StyleResolver2 resolver, IDictionary<string, T> styles, T? defaultStyle) where T : LinkedStyle<T>
    {
        foreach (T styleRunner in styles.Values)
        {
            if (styleRunner.GetBaseStyleName() == null)
                styleRunner.SetBaseStyle(defaultStyle!);
            else
            {
                if (styles.TryGetValue(styleRunner.GetBaseStyleName()!, out T newSuper))
                    styleRunner.SetBaseStyle(newSuper);
            }
        }

        // All bases are linked before any Resolve call, so every style already has its base link
        // when any style is resolved, whatever the dictionary order.
        foreach (T value in styles.Values)
        {
            value.Resolve(resolver.GetDocument(), resolver);
        }

        // Resources are released in a separate pass, after every style has been resolved.
        foreach (T flow in styles.Values)
        {
            flow.ReleaseResources();
        }
    }

    private static void AppendBlocks(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (BlockState info in ParagraphFactory.EnumerateFieldElements(reader, resolver))
        {
            // The last section is fetched on each iteration, so each block goes to whichever
            // section is last at that moment. A later index overrides an earlier
            // PageStartingNumber.
            Section section = DocumentExtensions6.GetOrAddLastSection(resolver);
            section.Blocks.Add(info.GetBlock());
            if (info.GetIndex().HasValue)
                section.PageSetup.PageStartingNumber = info.GetIndex();
        }
    }

    private static void UpdateTemplate(XmlElementReader reader, StyleResolver2 resolver)
    {
        // The document-wide default paragraph and character formats come from CurrentTableStyle
        // when it is set.
        if (resolver.CurrentTableStyle != null)
        {
            resolver.GetDocument().DefaultParagraphFormat.ApplyFrom(resolver.CurrentTableStyle!.GetParagraphFormat()!);
            resolver.GetDocument().DefaultCharacterFormat.ApplyFrom(resolver.CurrentTableStyle!.GetCharacterFormat());
        }
        // Seven style groups are linked and resolved, each with the matching current value as the
        // default base.
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetCharacterStyles(), resolver.CurrentCharacterStyle!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetTableStyles(), resolver.CurrentTableStyle!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetHyperlinks(), resolver.CurrentHyperlink!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetFrames(), resolver.CurrentFrame!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetParagraphFormats(), resolver.CurrentParagraphStyle!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetHeaders(), resolver.CurrentHeader!);
        CreateRevisionSummaryDocumentCore(resolver, resolver.GetFooters(), resolver.CurrentFooter!);

        foreach (string flag in reader.GetChildContents())
        {
            if (flag == ResourceStrings.GetString(-1864974886))
            {
                AppendBlocks(reader, resolver);
            }
        }
        // Line numbering from CurrentSection is copied onto the page setup of every section.
        // IsContinuous true gives Continuous, and false gives NewSection.
        if (resolver.CurrentSection != null)
        {
            foreach (PageSetup item in resolver.GetDocument().Sections.Select(section => section.PageSetup))
            {
                item.LineNumberCountBy = resolver.CurrentSection.GetLineNumberCountBy();
                item.LineNumberDistanceFromText = resolver.CurrentSection.GetLineNumberDistanceFromText();
                item.LineNumberRestartSetting = resolver.CurrentSection.IsContinuous() ? LineNumberRestartSetting.Continuous : LineNumberRestartSetting.NewSection;
            }
        }
    }

    public static void AppendContinuousSection(XmlElementReader reader, StyleResolver2 resolver)
    {
        Section lastSection = DocumentExtensions6.GetOrAddLastSection(resolver);
        // The new section is a clone of the last one, with SectionStart set to Continuous and its
        // headers and footers added one by one from the last section.
        Section section = (Section)lastSection.Clone(resolver.GetDocument());

        foreach (HeaderFooter item in lastSection.HeadersFooters)
            section.HeadersFooters.Add(item.Clone(true));
        section.PageSetup.SectionStart = SectionStart.Continuous;
        resolver.GetDocument().Sections.Add(section);
        string? layoutId = null;

        // One attribute supplies the layout id used to look up the column format in the image
        // cache. Every other attribute name is passed to Touch.
        foreach (KeyValuePair<string, string?> mapItem in reader.GetAttributes())
        {
            if (mapItem.Key == ResourceStrings.GetString(-1864973187))
            {
                layoutId = mapItem.Value;
                continue;
            }
            DocumentExtensions6.Touch(mapItem.Key);
        }
        ColumnFormat layoutSection = resolver.GetImageCache()[layoutId!];
        section.PageSetup.TextColumns = layoutSection.GetTextColumns()!;

        // Blocks go into the new section, and any block state with an index sets
        // PageStartingNumber, the last such index winning.
        foreach (BlockState info in ParagraphFactory.EnumerateFieldElements(reader, resolver))
        {
            section.Blocks.Add(info.GetBlock());
            if (info.GetIndex().HasValue)
                section.PageSetup.PageStartingNumber = info.GetIndex();
        }
    }

    public static void ApplyDirectives(XmlElementReader reader, StyleResolver2 resolver)
    {
        // Each child name picks a handler: styles, page content, or UpdateTemplate. Other names
        // are skipped.
        foreach (string flag in reader.GetChildContents())
        {
            if (flag == ResourceStrings.GetString(-1864974904))
                DocumentPropertiesParser.ReadStyles(reader, resolver);
            else if (flag == ResourceStrings.GetString(-1864975317))
                DocumentPropertiesParser.ReadPageContent(reader, resolver);
            else if (flag == ResourceStrings.GetString(-1864975347))
                UpdateTemplate(reader, resolver);
        }
    }
}
