/*
 * Reads a document's style and page-layout markup into a shared StyleResolver2. ReadDocumentBody
 * is the entry point: it walks the child elements through reader.GetChildContents and hands each
 * known name to ReadStyles, ReadCommonStyles, ReadPageContent or ReadMasterStyles, which dispatch
 * further to the private readers here or to other factories. The results are stored in the
 * resolver's keyed collections (lists, numberings, page setups, image cache, stories) or in its
 * current-value properties. Order matters, because ReadMasterPage looks up page setups that
 * ReadPageLayout must already have stored. Attribute keys that no branch recognises are passed to
 * DocumentExtensions6.Touch, and child names that no branch recognises get no handling here.
 */
using GemBox.Document;
using System.Collections.Generic;

using CultureInfo = System.Globalization.CultureInfo;

/// <summary>
/// Stateless: every method works only on the reader and the resolver passed in, so all parsed state
/// lives in the StyleResolver2.
/// </summary>
internal static class DocumentPropertiesParser
{
    #region Common

    /// <summary>
    /// Builds one NamedStyle from the element's attributes and registers it in resolver.GetLists()
    /// under its id. The id and family values go through StripQuotes, while the generic family,
    /// pitch and character set values are passed on unchanged.
    /// </summary>
    private static void ReadNamedStyle(XmlElementReader reader, StyleResolver2 resolver)
    {
        var namedStyle = new NamedStyle();

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            string key = pair.Key;

            if (key == ResourceStrings.GetString(-1864974593))
                namedStyle.SetId(DocumentConverters.StripQuotes(pair.Value));
            else if (key == ResourceStrings.GetString(-1864976654))
                namedStyle.SetFamily(DocumentConverters.StripQuotes(pair.Value));
            else if (key == ResourceStrings.GetString(-1864976660))
                namedStyle.SetGenericFamily(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976692))
                namedStyle.SetPitch(pair.Value);
            else if (key == ResourceStrings.GetString(-1864977115))
                namedStyle.SetCharacterSet(pair.Value);
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        // Stored through the indexer keyed by GetId(), so a later element with the same id is
        // written to the same key.
        resolver.GetLists()[namedStyle.GetId()] = namedStyle;
    }

    /// <summary>
    /// The attributes are read only to be touched, and none of them affects the result. Returns the
    /// columns from the last matching child, or null when there is no such child.
    /// </summary>
    private static TextColumnCollection ReadSectionColumns(XmlElementReader reader)
    {
        TextColumnCollection columns = null;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            DocumentExtensions6.Touch(pair.Key);
        }

        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864977124))
                columns = ReadTextColumns(reader);
        }

        return columns;
    }

    /// <summary>
    /// Wraps the optional section columns in a ColumnFormat, which may hold null columns. A named
    /// format is cached under its name, and an unnamed one (the default-style path passes null)
    /// becomes resolver.CurrentImage. Either way the assignment expression returns the new format.
    /// </summary>
    private static IElementResult CreateColumnFormat(XmlElementReader reader, StyleResolver2 resolver, string name)
    {
        TextColumnCollection columns = null;
        ColumnFormat columnFormat;

        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864977144))
                columns = ReadSectionColumns(reader);
        }

        // Built after the child loop so that it holds the last columns read, if any.
        columnFormat = new ColumnFormat(columns);

        if (name != null)
            return resolver.GetImageCache()[name] = columnFormat;

        return resolver.CurrentImage = columnFormat;
    }

    /// <summary>
    /// Handles a default-style element by dispatching on its type with a null name, so each factory
    /// treats the result as the unnamed default. Any return values are discarded.
    /// </summary>
    private static void ReadDefaultStyle(XmlElementReader reader, StyleResolver2 resolver)
    {
        string type = reader.GetAttribute(ResourceStrings.GetString(-1864977047));

        // The loop reads the same type key that GetAttribute read, so a value found here replaces
        // the earlier one.
        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            if (pair.Key == ResourceStrings.GetString(-1864977047))
                type = pair.Value;
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        // Without a type there is nothing to dispatch. A type that matches no branch is ignored
        // silently.
        if (type == null)
            return;

        if (type == ResourceStrings.GetString(-1864977004))
            StyleFactory.CreateStyle(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1865266258))
            ParagraphParser.CreateBlockFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1865263874))
            CreateColumnFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1865410443))
            TableElementFactory.ApplyTableFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1864976901))
            TableElementFactory.ApplyCellFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1864976985))
            TableElementFactory.ApplyColumnFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1864977018))
            TableElementFactory.ApplyRowFormat(reader, resolver, null);
        else if (type == ResourceStrings.GetString(-1865258864))
            StyleReader.CreateStyle(reader, resolver, null);
    }

    /// <summary>
    /// Parses line-numbering settings. The start value uses invariant-culture int.Parse, and the
    /// two flags use bool.Parse, which throws a FormatException for any text other than true or
    /// false. The settings reach resolver.CurrentSection only when the enabled flag is absent or
    /// true.
    /// </summary>
    private static void ReadLineNumbering(XmlElementReader reader, StyleResolver2 resolver)
    {
        NumberingSettings settings;
        string id;
        // Defaults to true, so a missing flag still publishes the settings.
        bool enabled = true;
        settings = new NumberingSettings();

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            id = pair.Key;

            if (id == ResourceStrings.GetString(-1864976918))
                settings.SetStart(int.Parse(pair.Value, CultureInfo.InvariantCulture));
            else if (id == ResourceStrings.GetString(-1864976306))
                enabled = bool.Parse(pair.Value);
            else if (id == ResourceStrings.GetString(-1864976955))
                settings.SetDistance(DocumentConverters.ParseMeasure(pair.Value));
            else if (id == ResourceStrings.GetString(-1864977357))
                settings.SetRestart(bool.Parse(pair.Value));
        }

        if (enabled)
            resolver.CurrentSection = settings;
    }

    /// <summary>
    /// Collects the name, prefix, suffix, start value, number format, position and restart text as
    /// raw strings and registers the definition in resolver.GetNumberings(), keyed by its name.
    /// </summary>
    private static void ReadNumberingDefinition(XmlElementReader reader, StyleResolver2 resolver)
    {
        string id;
        NumberingDefinition definition = new NumberingDefinition();

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            id = pair.Key;

            if (id == ResourceStrings.GetString(-1864977368))
                definition.SetName(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977406))
                definition.SetPrefix(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977309))
                definition.SetSuffix(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977329))
                definition.SetStartValue(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977224))
                definition.SetNumberFormat(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977263))
                definition.SetPosition(pair.Value);
            else if (id == ResourceStrings.GetString(-1864977165))
                definition.SetRestart(pair.Value);
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        resolver.GetNumberings()[definition.GetName()] = definition;
    }

    /// <summary>
    /// Builds a TextColumnCollection from a column count, which defaults to 1, and an optional
    /// spacing measure. Example: a count of "3" with spacing parsed to 12 gives three columns with
    /// EvenlySpaced true and SpaceAfter 12. Without spacing, the collection keeps its own defaults
    /// for both properties.
    /// </summary>
    private static TextColumnCollection ReadTextColumns(XmlElementReader reader)
    {
        TextColumnCollection columns;
        int columnCount = 1;
        string id;
        double? spaceAfter = null;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            id = pair.Key;

            if (id == ResourceStrings.GetString(-1864977195))
                columnCount = int.Parse(pair.Value, CultureInfo.InvariantCulture);
            else if (id == ResourceStrings.GetString(-1864977201))
                spaceAfter = DocumentConverters.ParseMeasure(pair.Value);
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        columns = new TextColumnCollection(columnCount);

        // Even spacing is switched on only when a spacing value was given, so that SpaceAfter has
        // a value to apply.
        if (spaceAfter != null)
        {
            columns.EvenlySpaced = true;
            columns.SpaceAfter = spaceAfter.Value;
        }

        return columns;
    }

    /// <summary>
    /// Fills a PageSetup from page-layout attributes. Borders, paddings and line widths are
    /// collected both for all sides together and for each side, with the per-side value winning.
    /// After the attributes are read, each margin is widened by that side's padding and border
    /// width and the borders are applied. Child text columns are read last, and the page height and
    /// width are applied after them.
    /// </summary>
    private static void ReadPageLayoutProperties(XmlElementReader reader, PageSetup pageSetup)
    {
        string key;
        BorderSpec border = null;
        PageMargins pageMargins = pageSetup.PageMargins;
        // Header and footer distances start at 36. No attribute branch below changes them, so only
        // later callers such as the header and footer margin readers can.
        pageMargins.Footer = 36d;
        pageMargins.Header = 36d;
        BorderSpec2 lineWidth = null;
        // The null in each nullable local marks an attribute that was absent, which lets the
        // per-side values fall back to the general ones.
        double? padding = null;
        BorderSpec bottomBorder = null, leftBorder = null, rightBorder = null, topBorder = null;
        double? bottomPadding = null, leftPadding = null, rightPadding = null, topPadding = null;
        BorderSpec2 bottomLineWidth = null, leftLineWidth = null, rightLineWidth = null, topLineWidth = null;
        double? pageHeight = null;
        double? pageWidth = null;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            key = pair.Key;

            // An unparseable or missing colour yields Color.Empty instead of null.
            if (key == ResourceStrings.GetString(-1864975711))
                pageSetup.PageColor = DocumentConverters.ParseColor(pair.Value, null) ?? Color.Empty;
            else if (key == ResourceStrings.GetString(-1864975737))
                border = BorderSpec.Parse(pair.Value, MultipleBorderTypes.Outside);
            else if (key == ResourceStrings.GetString(-1864975625))
                bottomBorder = BorderSpec.Parse(pair.Value, MultipleBorderTypes.Bottom);
            else if (key == ResourceStrings.GetString(-1864976085))
                leftBorder = BorderSpec.Parse(pair.Value, MultipleBorderTypes.Left);
            else if (key == ResourceStrings.GetString(-1864975950))
                rightBorder = BorderSpec.Parse(pair.Value, MultipleBorderTypes.Right);
            else if (key == ResourceStrings.GetString(-1864975894))
                topBorder = BorderSpec.Parse(pair.Value, MultipleBorderTypes.Top);
            else if (key == ResourceStrings.GetString(-1864975655))
                pageMargins.Bottom = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976015))
                pageMargins.Left = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864975994))
                pageMargins.Right = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864975930))
                pageMargins.Top = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976218))
                padding = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976378))
                bottomPadding = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864975888))
                leftPadding = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976078))
                rightPadding = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976020))
                topPadding = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864979653))
                pageHeight = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864979690))
                pageWidth = DocumentConverters.ParseMeasure(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976252))
                lineWidth = BorderSpec2.Parse(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976154))
                bottomLineWidth = BorderSpec2.Parse(pair.Value);
            else if (key == ResourceStrings.GetString(-1864976191))
                leftLineWidth = BorderSpec2.Parse(pair.Value);
            else if (key == ResourceStrings.GetString(-1864974546))
                rightLineWidth = BorderSpec2.Parse(pair.Value);
            else if (key == ResourceStrings.GetString(-1864974582))
                topLineWidth = BorderSpec2.Parse(pair.Value);
            else if (key == ResourceStrings.GetString(-1864977224))
                pageSetup.PageNumberStyle = DocumentConverters.ParseNumberStyle(pair.Value);
            else if (key == ResourceStrings.GetString(-1864979710))
                pageSetup.Orientation = DocumentConverters.ParseOrientation(pair.Value);
            else if (key == ResourceStrings.GetString(-1864974424))
                pageSetup.RightToLeft = DocumentConverters.ContainsTabToken(pair.Value);
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        // Each margin grows by padding plus border width, per-side first, then general, then 0.
        // Example: bottom margin 72, general padding 10, no bottom padding, bottom border absent,
        // general border width 2 gives 72 + 10 + 2 = 84. This runs even when no margin attribute
        // was present, adding to whatever PageMargins already held.
        pageMargins.Bottom += (bottomPadding ?? padding.GetValueOrDefault()) + (bottomBorder?.GetWidth() ?? border?.GetWidth() ?? 0d);
        pageMargins.Left += (leftPadding ?? padding.GetValueOrDefault()) + (leftBorder?.GetWidth() ?? border?.GetWidth() ?? 0d);
        pageMargins.Right += (rightPadding ?? padding.GetValueOrDefault()) + (rightBorder?.GetWidth() ?? border?.GetWidth() ?? 0d);
        pageMargins.Top += (topPadding ?? padding.GetValueOrDefault()) + (topBorder?.GetWidth() ?? border?.GetWidth() ?? 0d);

        // ApplyBorders receives both the per-side and the general values, so the fallback between
        // them is resolved inside it, in the same order the margins use.
        DocumentLayoutHelpers.ApplyBorders(pageSetup.PageBorders, MultipleBorderTypes.Bottom, bottomBorder, border, bottomLineWidth, lineWidth, bottomPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(pageSetup.PageBorders, MultipleBorderTypes.Left, leftBorder, border, leftLineWidth, lineWidth, leftPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(pageSetup.PageBorders, MultipleBorderTypes.Right, rightBorder, border, rightLineWidth, lineWidth, rightPadding, padding);
        DocumentLayoutHelpers.ApplyBorders(pageSetup.PageBorders, MultipleBorderTypes.Top, topBorder, border, topLineWidth, lineWidth, topPadding, padding);

        // Text columns come from a child element, and a later matching child replaces an earlier
        // one.
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864977124))
                pageSetup.TextColumns = ReadTextColumns(reader);
        }

        // Size is set only when given, so the PageSetup's own defaults remain otherwise.
        if (pageHeight.HasValue)
            pageSetup.PageHeight = pageHeight.Value;

        if (pageWidth.HasValue)
            pageSetup.PageWidth = pageWidth.Value;
    }

    /// <summary>
    /// Reads one page layout: its id attribute, then its properties and its header and footer
    /// margin children, all writing into one shared PageSetup. The result is stored in
    /// resolver.GetPageSetups(), where ReadMasterPage looks it up by name.
    /// </summary>
    private static void ReadPageLayout(XmlElementReader reader, StyleResolver2 resolver)
    {
        PageSetup pageSetup = new PageSetup();

        // A layout without an id attribute is stored under string.Empty rather than null.
        string pageSetupId = string.Empty;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            if (pair.Key == ResourceStrings.GetString(-1864974593))
                pageSetupId = pair.Value;
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864979612))
                ReadPageLayoutProperties(reader, pageSetup);
            else if (childName == ResourceStrings.GetString(-1864979647))
                HeaderFooterMargins.ApplyHeaderMargin(reader, resolver, pageSetup);
            else if (childName == ResourceStrings.GetString(-1864979528))
                HeaderFooterMargins.ApplyFooterMargin(reader, resolver, pageSetup);
        }

        resolver.GetPageSetups()[pageSetupId] = pageSetup;
    }

    /// <summary>
    /// Reads a style element's naming attributes, builds the formatting object for its type with
    /// the style's name, and then copies the name, parent, next, display and list-style names onto
    /// the result.
    /// </summary>
    private static void ReadStyle(XmlElementReader reader, StyleResolver2 resolver, bool isCommon)
    {
        string type = null;
        IElementResult result = null;
        string name = null;
        string parentName = null;
        string displayName = null;
        string nextName = null;
        string listStyleName = null;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            string attrName = pair.Key;

            if (attrName == ResourceStrings.GetString(-1864979553))
                parentName = pair.Value;
            else if (attrName == ResourceStrings.GetString(-1864974593))
                name = pair.Value;
            else if (attrName == ResourceStrings.GetString(-1864977047))
                type = pair.Value;
            else if (attrName == ResourceStrings.GetString(-1864974731))
                displayName = pair.Value;
            else if (attrName == ResourceStrings.GetString(-1864979466))
                nextName = pair.Value;
            else if (attrName == ResourceStrings.GetString(-1864974825))
                listStyleName = pair.Value;
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        // An absent or unmatched type leaves result null, so none of the metadata below is
        // applied.
        if (type != null)
        {
            if (type == ResourceStrings.GetString(-1864977004))
                result = StyleFactory.CreateStyle(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1865266258))
                result = ParagraphParser.CreateBlockFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1865263874))
                result = CreateColumnFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1865410443))
                result = TableElementFactory.ApplyTableFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1864976901))
                result = TableElementFactory.ApplyCellFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1864976985))
                result = TableElementFactory.ApplyColumnFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1864977018))
                result = TableElementFactory.ApplyRowFormat(reader, resolver, name);
            else if (type == ResourceStrings.GetString(-1865258864))
                result = StyleReader.CreateStyle(reader, resolver, name);
        }

        if (result != null)
        {
            result.SetName(name);
            result.SetParentName(parentName);
            result.SetNextName(nextName);
            result.SetDisplayName(displayName);
            result.SetListStyleName(listStyleName);

            // Only styles from the common block (isCommon true) that still lack a base style get
            // one, picked by FindDefaultStyle from resolver.GetDefaultStyles().
            if (isCommon && result.GetBaseStyle() == null)
                result.SetBaseStyle(result.FindDefaultStyle(resolver.GetDefaultStyles()));
        }
    }

    /// <summary>
    /// Dispatches the common-styles block: images, default styles, named styles with isCommon set,
    /// list templates and list styles, line numbering and numbering definitions. Children are
    /// handled one by one in document order.
    /// </summary>
    private static void ReadCommonStyles(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864979480))
                ShapeFactory.RegisterImage(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979908))
                ReadDefaultStyle(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979950))
                ReadStyle(reader, resolver, true);
            else if (childName == ResourceStrings.GetString(-1864979518))
                ListStyleBuilder.ApplyListTemplate(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979968))
                ListStyleBuilder.ApplyListStyle(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979865))
                ReadLineNumbering(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979904))
                ReadNumberingDefinition(reader, resolver);
        }
    }

    /// <summary>
    /// Builds a master page as a TableBuilder2. It takes its name and page-layout name from the
    /// attributes, attaches the PageSetup stored under that layout name, and adds the header and
    /// footer variants in the order they appear.
    /// </summary>
    private static void ReadMasterPage(XmlElementReader reader, StyleResolver2 resolver)
    {
        TableBuilder2 masterPage;
        string name = null;
        string pageLayoutName = null;
        PageSetup pageSetup;

        foreach (KeyValuePair<string, string> pair in reader.GetAttributes())
        {
            string key = pair.Key;

            if (key == ResourceStrings.GetString(-1864974593))
                name = pair.Value;
            else if (key == ResourceStrings.GetString(-1864979807))
                pageLayoutName = pair.Value;
            else
                DocumentExtensions6.Touch(pair.Key);
        }

        masterPage = new TableBuilder2();
        masterPage.SetName(name);

        // The layout must already be in GetPageSetups. If no layout is stored under that name, the
        // master page is kept without a page setup.
        if (resolver.GetPageSetups().TryGetValue(pageLayoutName, out pageSetup))
            masterPage.SetPageSetup(pageSetup);

        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864979836))
                masterPage.GetElements().Add(CellReader.ReadHeader(reader, resolver));
            else if (childName == ResourceStrings.GetString(-1864979727))
                masterPage.GetElements().Add(CellReader.ReadLeftHeader(reader, resolver));
            else if (childName == ResourceStrings.GetString(-1864979736))
                masterPage.GetElements().Add(CellReader.ReadFirstHeader(reader, resolver));
            else if (childName == ResourceStrings.GetString(-1864979776))
                masterPage.GetElements().Add(CellReader.ReadFooter(reader, resolver));
            else if (childName == ResourceStrings.GetString(-1864980163))
                masterPage.GetElements().Add(CellReader.ReadLeftFooter(reader, resolver));
            else if (childName == ResourceStrings.GetString(-1864980204))
                masterPage.GetElements().Add(CellReader.ReadFirstFooter(reader, resolver));
        }

        // Registered in GetStories by name. The first master page read also becomes CurrentStory,
        // and later ones leave it unchanged.
        resolver.GetStories()[masterPage.GetName()] = masterPage;

        if (resolver.CurrentStory == null)
            resolver.CurrentStory = masterPage;
    }

    /// <summary>
    /// Hands each master-page child of the master-styles block to ReadMasterPage.
    /// </summary>
    private static void ReadMasterStyles(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864980212))
                ReadMasterPage(reader, resolver);
        }
    }

    /// <summary>
    /// Handles only the named-style children of this block. Every other child name is passed over.
    /// </summary>
    public static void ReadStyles(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864980124))
                ReadNamedStyle(reader, resolver);
        }
    }

    /// <summary>
    /// Reads the page-content block: styles with isCommon false, so they get no default base style,
    /// then list templates and styles, page layouts and sections.
    /// </summary>
    public static void ReadPageContent(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864979950))
                ReadStyle(reader, resolver, false);
            else if (childName == ResourceStrings.GetString(-1864979518))
                ListStyleBuilder.ApplyListTemplate(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864979968))
                ListStyleBuilder.ApplyListStyle(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864980130))
                ReadPageLayout(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864974954))
                SectionParser.BuildSection(reader, resolver);
        }
    }

    /// <summary>
    /// Entry point: routes the top-level blocks to their readers in the order they appear. Page
    /// layouts from ReadPageContent therefore reach the resolver before ReadMasterStyles only when
    /// that block comes first in the document.
    /// </summary>
    public static void ReadDocumentBody(XmlElementReader reader, StyleResolver2 resolver)
    {
        foreach (string childName in reader.GetChildContents())
        {
            if (childName == ResourceStrings.GetString(-1864974904))
                ReadStyles(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864980042))
                ReadCommonStyles(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864975317))
                ReadPageContent(reader, resolver);
            else if (childName == ResourceStrings.GetString(-1864980062))
                ReadMasterStyles(reader, resolver);
        }
    }

    #endregion
}
