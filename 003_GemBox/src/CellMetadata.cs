/*
 * Holds side data for RenderState2: a flag, an index and a comment list keyed by ExcelCell, plus a
 * label, a format option bag and a document-level comment list. The dictionaries are handed out by
 * reference, so callers fill and read them directly. Only the per-cell comment map can be replaced
 * with another instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GemBox.Spreadsheet;

internal sealed class CellMetadata : RenderState2
{
    private List<string> comments;

    private PropertyBag formatOptions;

    private string label;

    private readonly Dictionary<ExcelCell, bool> cellFlags = new Dictionary<ExcelCell, bool>();

    private readonly Dictionary<ExcelCell, int> cellIndexes = new Dictionary<ExcelCell, int>();

    private IDictionary<ExcelCell, IList<string>> cellComments = new Dictionary<ExcelCell, IList<string>>();

    public CellMetadata()
    {
        SetFormatOptions(new PropertyBag());
    }

    public PropertyBag GetFormatOptions()
    {
        return formatOptions;
    }

    private void SetFormatOptions(PropertyBag value)
    {
        formatOptions = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public Dictionary<ExcelCell, bool> GetCellFlags()
    {
        return cellFlags;
    }

    public Dictionary<ExcelCell, int> GetCellIndexes()
    {
        return cellIndexes;
    }

    public IDictionary<ExcelCell, IList<string>> GetCellComments()
    {
        return cellComments;
    }

    public void SetCellComments(IDictionary<ExcelCell, IList<string>> value)
    {
        cellComments = value;
    }

    /// <summary>
    /// Wraps the live list, so comments added later show up through an earlier result. Before the
    /// first AddComment it wraps an empty array instead.
    /// </summary>
    public ReadOnlyCollection<string> GetComments()
    {
        IList<string> list = comments;
        return new ReadOnlyCollection<string>(list ?? Array.Empty<string>());
    }

    public void AddComment(string comment)
    {
        // The list is created on first use.
        if (comments == null)
        {
            comments = new List<string>();
        }
        comments.Add(comment);
    }
}
