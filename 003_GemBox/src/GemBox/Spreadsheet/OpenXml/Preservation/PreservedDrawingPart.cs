/*
 * Collects drawing XML strings for a source worksheet, each tagged with a drawing type and kept in
 * the order added.
 */
namespace GemBox.Spreadsheet.OpenXml.Preservation;

using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class PreservedDrawingPart : PreservedPartBase
{
public ExcelWorksheet SourceWorksheet { get; }

private readonly List<KeyValuePair<DrawingType, string>> drawings = new List<KeyValuePair<DrawingType, string>>();

public PreservedDrawingPart(ExcelWorksheet sourceWorksheet)
    {
        this.SourceWorksheet = sourceWorksheet;
    }

    public IEnumerable<KeyValuePair<DrawingType, string>> Drawings => this.drawings;

    /// <summary>
    /// Empty only when no drawing was added and the inherited relationship state reports none.
    /// </summary>
    public bool IsEmpty => this.drawings.Count == 0 && !this.HasRelationships;

/// <summary>
/// Stores the string as given, and duplicates are kept.
/// </summary>
public void AddDrawing(DrawingType type, string drawingXml)
    {
        this.drawings.Add(new KeyValuePair<DrawingType, string>(type, drawingXml));
    }

    public enum DrawingType
    {
        Undefined = 0,
        Chart
    }
}
