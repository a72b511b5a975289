/*
 * Collects workbook-level data: a title, style and font dictionaries with case-insensitive name
 * keys, options and settings objects, and lists of items, definitions, names and aliases. Callers
 * fill it through the Add methods and read the lists back as read-only views.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class WorkbookContext : UniqueItemSet
{
    private string title;
    private IDictionary<string, PictureItem> styles;
    private IDictionary<string, WorkbookStreamSource> fonts;
    private RichValueTable options;
    private RecordStores settings;
    private readonly List<PartContent> items = new List<PartContent>();
    private readonly List<ArchiveEntry> definitions = new List<ArchiveEntry>();
    private readonly List<string> names = new List<string>();
    private readonly List<string> aliases = new List<string>();

    public WorkbookContext()
    {
        // Ordinal ignore-case keys make "Body" and "BODY" the same entry.
        this.SetStyles(new Dictionary<string, PictureItem>(StringComparer.OrdinalIgnoreCase));
        this.SetFonts(new Dictionary<string, WorkbookStreamSource>(StringComparer.OrdinalIgnoreCase));
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public IDictionary<string, PictureItem> GetStyles()
    {
        return styles;
    }

    private void SetStyles(IDictionary<string, PictureItem> value)
    {
        styles = value;
    }

    public IDictionary<string, WorkbookStreamSource> GetFonts()
    {
        return fonts;
    }

    private void SetFonts(IDictionary<string, WorkbookStreamSource> value)
    {
        fonts = value;
    }

    public RichValueTable GetOptions()
    {
        return options;
    }

    public void SetOptions(RichValueTable value)
    {
        options = value;
    }

    public RecordStores GetSettings()
    {
        return settings;
    }

    public void SetSettings(RecordStores value)
    {
        settings = value;
    }

    /// <summary>
    /// AsReadOnly wraps the live list, so later Add calls show up in views already handed out.
    /// </summary>
    public ReadOnlyCollection<PartContent> GetItems2()
    {
        return items.AsReadOnly();
    }

    public ReadOnlyCollection<string> GetNames()
    {
        return names.AsReadOnly();
    }

    public ReadOnlyCollection<string> GetAliases()
    {
        return aliases.AsReadOnly();
    }

    public void AddItem(PartContent item)
    {
        ArgumentGuard.ThrowIfNull(item, nameof(item));

        items.Add(item);
    }

    /// <summary>
    /// Dictionary.Add throws on a key already present under the ignore-case comparison, and pairs
    /// added before it stay in place.
    /// </summary>
    public void AddStyles(IEnumerable<KeyValuePair<string, PictureItem>> items)
    {
        foreach (var keyValuePair in items)
        {
            GetStyles().Add(keyValuePair);
        }
    }

    public void AddFonts(IEnumerable<KeyValuePair<string, WorkbookStreamSource>> items)
    {
        foreach (var keyValuePair in items)
        {
            GetFonts().Add(keyValuePair);
        }
    }

    /// <summary>
    /// Duplicates and null are accepted, and names keep insertion order.
    /// </summary>
    public void AddName(string index)
    {
        names.Add(index);
    }

    public void AddAlias(string index)
    {
        aliases.Add(index);
    }

    /// <summary>
    /// Returns the list itself, typed only as IEnumerable.
    /// </summary>
    public IEnumerable<ArchiveEntry> GetDefinitions()
    {
        return definitions;
    }

    /// <summary>
    /// Null is ignored, and a definition whose path equals an existing one by ordinal == is
    /// dropped, so the first one added for a path wins.
    /// </summary>
    public void AddDefinition(ArchiveEntry definition)
    {
        if (definition == null)
            return;

        if (definitions.Find(existing => existing.GetPath() == definition.GetPath()) == null)
            definitions.Add(definition);
    }
}
