/*
 * Collects styles by identifier, each paired with the identifier of the style it is based on, and
 * tracks default paragraph, character and table styles. A lookup falls back to the matching
 * default when the identifier is empty or unknown, or when it names a style of another type.
 * LinkStyles adds every collected style to a DocumentModel, following base names depth-first so a
 * base is added before the styles that use it. It also adds one paragraph style when none with
 * that name was added, and may replace the default character style with one from StyleResolver. It
 * reads only the styles collected so far.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class StyleRegistry
{
    private readonly Dictionary<string, StyleEntry> styles = new Dictionary<string, StyleEntry>();

    public StyleRegistry()
    {
    }

    public ParagraphStyle GetDefaultParagraphStyle()
    {
        return mvx;
    }

    private void SetDefaultParagraphStyle(ParagraphStyle value)
    {
        mvx = value;
    }

    public CharacterStyle GetDefaultCharacterStyle()
    {
        return mvy;
    }

    private void SetDefaultCharacterStyle(CharacterStyle value)
    {
        mvy = value;
    }

    public TableStyle GetDefaultTableStyle()
    {
        return mvz;
    }

    private void SetDefaultTableStyle(TableStyle value)
    {
        mvz = value;
    }

    public ParagraphStyle GetParagraphStyle(string identifier)
    {
        // Example: an identifier that maps to a CharacterStyle returns the default paragraph
        // style, because the as cast yields null.
        return string.IsNullOrEmpty(identifier) ? GetDefaultParagraphStyle() : FindStyle(identifier) as ParagraphStyle ?? GetDefaultParagraphStyle();
    }

    public CharacterStyle GetCharacterStyle(string identifier)
    {
        return string.IsNullOrEmpty(identifier) ? GetDefaultCharacterStyle() : FindStyle(identifier) as CharacterStyle ?? GetDefaultCharacterStyle();
    }

    public TableStyle GetTableStyle(string identifier)
    {
        return string.IsNullOrEmpty(identifier) ? GetDefaultTableStyle() : FindStyle(identifier) as TableStyle ?? GetDefaultTableStyle();
    }

    private Style FindStyle(string identifier)
    {
        StyleEntry entry;
        // The empty check also keeps a null key away from TryGetValue, which Dictionary rejects.
        if (!string.IsNullOrEmpty(identifier) && styles.TryGetValue(identifier, out entry))
            return entry.Style;

        return null;
    }

    internal bool ContainsStyle(string identifier)
    {
        return styles.ContainsKey(identifier);
    }

    internal void AddStyle(string identifier, Style style, string basedOn, bool isDefault)
    {
        // A non-default style cannot replace an existing entry whose identifier equals the cmpb()
        // of a current default. In every other case the new entry overwrites any earlier one with
        // the same identifier.
        if (styles.ContainsKey(identifier) && (GetDefaultParagraphStyle()?.cmpb() == identifier || GetDefaultCharacterStyle()?.cmpb() == identifier || GetDefaultTableStyle()?.cmpb() == identifier) && !isDefault)
            return;

        styles[identifier] = new StyleEntry(style, basedOn);

        // Only paragraph, character and table styles can become defaults; other types are stored
        // without changing one.
        if (isDefault)
            switch (style.StyleType)
            {
                case StyleType.Paragraph:
                    SetDefaultParagraphStyle((ParagraphStyle)style);
                    break;
                case StyleType.Character:
                    SetDefaultCharacterStyle((CharacterStyle)style);
                    break;
                case StyleType.Table:
                    SetDefaultTableStyle((TableStyle)style);
                    break;
            }
    }

    internal void LinkStyles(DocumentModel documentModel)
    {
        // Maps cmpb() to styles already added, so a style reached both directly and as a base is
        // added once.
        var dictionary = new Dictionary<string, Style>();
        foreach (var entry in styles.Values)
            AddToDocument(entry, documentModel, dictionary);

        // Adds a paragraph style with this resource-string name, after applying cmpc, cmpe and
        // cmps, when no added paragraph style has that name.
        if (!dictionary.Values.Any(style => style.StyleType == StyleType.Paragraph && style.Name == ResourceStrings.GetString(-1865345936)))
        {
            var v2 = new ParagraphStyle(ResourceStrings.GetString(-1865345936));
            v2.cmpc(ResourceStrings.GetString(-1865345936));
            v2.cmpe(true);
            v2.cmps(true);
            AddToDocument(new StyleEntry(v2, null), documentModel, dictionary);
        }

        // A default character style whose cmpb() differs from this resource string is replaced by
        // the style StyleResolver gets or adds for DefaultParagraphFont.
        if (GetDefaultCharacterStyle() != null && GetDefaultCharacterStyle().cmpb() != ResourceStrings.GetString(-1865021538))
            SetDefaultCharacterStyle((CharacterStyle)StyleResolver.GetOrAddStyle(StyleTemplateType.DefaultParagraphFont, documentModel, false));
    }

    private void AddToDocument(StyleEntry entry, DocumentModel documentModel, IDictionary<string, Style> addedStyles)
    {
        var style = entry.Style;

        // The name is recorded before the base chain is followed, so circular based-on names stop
        // at a style already added instead of recursing without end.
        if (addedStyles.ContainsKey(style.cmpb()))
            return;

        addedStyles.Add(style.cmpb(), style);

        StyleEntry basedOnEntry;

        // List styles never get a base, and a base name missing from the registry is ignored.
        if (!string.IsNullOrEmpty(entry.BaseName) && style.StyleType != StyleType.List && styles.TryGetValue(entry.BaseName, out basedOnEntry))
        {
            // A style that names itself as its base gets the first style of the same type already
            // in the document instead, or null when there is none.
            if ((object)style == basedOnEntry.Style)
            {
                Style firstStyleByType = null;

                foreach (var s in documentModel.Styles)
                {
                    if (s.StyleType == style.StyleType)
                    {
                        firstStyleByType = s;
                        break;
                    }
                }

                style.BaseStyle = firstStyleByType;
            }
            else
            {
                // The base is added first. It becomes BaseStyle only when both styles have the
                // same type.
                AddToDocument(basedOnEntry, documentModel, addedStyles);
                if (style.StyleType == basedOnEntry.Style.StyleType)
                    style.BaseStyle = basedOnEntry.Style;
            }
        }

        // Added after its whole base chain, so documentModel.Styles ends up in base-first order.
        documentModel.Styles.Add(style);
    }

    /// <summary>
    /// Pairs a style with the identifier of the style it is based on, which may be null or empty.
    /// </summary>
    private sealed class StyleEntry
    {
        public readonly Style Style;
        public readonly string BaseName;

        public StyleEntry(Style style, string basedOn)
        {
            Style = style;
            BaseName = basedOn;
        }
    }
}
