/*
 * Holds chart data-label options and a registry of drawings. DataLabelSettings keeps nullable
 * settings where null means unset, picks a format label for pie and doughnut charts, and merges
 * its values into another instance. DrawingRegistry keys ChildGroupNode entries by
 * CellReference.IdentityKey in a Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain get/set pairs over nullable fields. Null marks a value as not set, and the merge method
/// depends on that.
/// </summary>
internal abstract class DataLabelSettings
{
    private string description;

    private bool? visible;

    private GemBox.Spreadsheet.Drawing.ShapeFormatData shapeFormat;

    private GemBox.Spreadsheet.Drawing.TextParagraphFormatData paragraphFormat;

    private GemBox.DrawingML.TextFormatData textFormat;

    private GemBox.Spreadsheet.Charts.DataLabelPosition? labelPosition;

    private bool? showValue;

    private bool? showCategory;

    private bool? showSeriesName;

    private bool? showPercent;

    private bool? showBubbleSize;

    private bool? showLegendKey;

    private string referenceName;

    private string referenceTitle;

    private System.Collections.Generic.ICollection<string> referenceLinks;

    public string GetDescription()
    {
        return this.description;
    }

    public void SetDescription(string value)
    {
        this.description = value;
    }

    public bool? GetVisible()
    {
        return this.visible;
    }

    public void SetVisible(bool? value)
    {
        this.visible = value;
    }

    public GemBox.Spreadsheet.Drawing.ShapeFormatData GetShapeFormat()
    {
        return this.shapeFormat;
    }

    public void SetShapeFormat(GemBox.Spreadsheet.Drawing.ShapeFormatData value)
    {
        this.shapeFormat = value;
    }

    public GemBox.Spreadsheet.Drawing.TextParagraphFormatData GetParagraphFormat()
    {
        return this.paragraphFormat;
    }

    public void SetParagraphFormat(GemBox.Spreadsheet.Drawing.TextParagraphFormatData value)
    {
        this.paragraphFormat = value;
    }

    public GemBox.DrawingML.TextFormatData GetTextFormat()
    {
        return this.textFormat;
    }

    public void SetTextFormat(GemBox.DrawingML.TextFormatData value)
    {
        this.textFormat = value;
    }

    public GemBox.Spreadsheet.Charts.DataLabelPosition? GetLabelPosition()
    {
        return this.labelPosition;
    }

    public void SetLabelPosition(GemBox.Spreadsheet.Charts.DataLabelPosition? value)
    {
        this.labelPosition = value;
    }

    public bool? GetShowValue()
    {
        return this.showValue;
    }

    public void SetShowValue(bool? value)
    {
        this.showValue = value;
    }

    public bool? GetShowCategory()
    {
        return this.showCategory;
    }

    public void SetShowCategory(bool? value)
    {
        this.showCategory = value;
    }

    public bool? GetShowSeriesName()
    {
        return this.showSeriesName;
    }

    public void SetShowSeriesName(bool? value)
    {
        this.showSeriesName = value;
    }

    public bool? GetShowPercent()
    {
        return this.showPercent;
    }

    public void SetShowPercent(bool? value)
    {
        this.showPercent = value;
    }

    public bool? GetShowBubbleSize()
    {
        return this.showBubbleSize;
    }

    public void SetShowBubbleSize(bool? value)
    {
        this.showBubbleSize = value;
    }

    public bool? GetShowLegendKey()
    {
        return this.showLegendKey;
    }

    public void SetShowLegendKey(bool? value)
    {
        this.showLegendKey = value;
    }

    public string ReferenceName
    {
        get
        {
            return this.referenceName;
        }
        set
        {
            this.referenceName = value;
        }
    }

    public string ReferenceTitle
    {
        get
        {
            return this.referenceTitle;
        }
        set
        {
            this.referenceTitle = value;
        }
    }

    public System.Collections.Generic.ICollection<string> ReferenceLinks
    {
        get
        {
            return this.referenceLinks;
        }
        set
        {
            this.referenceLinks = value;
        }
    }

    /// <summary>
    /// Returns a label only for Pie or Doughnut, and null for every other chart type.
    /// </summary>
    public string ResolveLabelFormat(GemBox.Spreadsheet.Charts.ChartType chartType)
    {
        if (chartType == GemBox.Spreadsheet.Charts.ChartType.Pie || chartType == GemBox.Spreadsheet.Charts.ChartType.Doughnut)
        {
            // The label is chosen only when series name and bubble size are both true and
            // category, percent and legend key are each false or null. For example, series name
            // true, bubble size null and everything else null gives null, because bubble size is
            // not true.
            if (this.GetShowCategory() == true ||
                this.GetShowSeriesName() != true ||
                this.GetShowPercent() == true ||
                this.GetShowBubbleSize() != true ||
                this.GetShowLegendKey() == true)
            {
                return null;
            }

            return StringTable.GetLabel(-535622479);
        }

        return null;
    }

    /// <summary>
    /// Writes this instance's values into the argument. With overwrite false, every listed field is
    /// replaced, even by nulls. With overwrite true, only fields the argument leaves null are
    /// filled. ReferenceLinks is not part of the copy.
    /// </summary>
    public virtual void __n4afca775bfc1fb22cfec73e6(DataLabelSettings source, bool overwrite)
    {
        if (!overwrite || source.GetDescription() is null)
            source.SetDescription(this.GetDescription());

        if (!overwrite || source.GetVisible() is null)
            source.SetVisible(this.GetVisible());

        // Formats are copied through bnay() and cast back, and a null format stays null.
        if (!overwrite || source.GetShapeFormat() is null)
            source.SetShapeFormat((GemBox.Spreadsheet.Drawing.ShapeFormatData)this.GetShapeFormat()?.bnay());

        if (!overwrite || source.GetParagraphFormat() is null)
            source.SetParagraphFormat((GemBox.Spreadsheet.Drawing.TextParagraphFormatData)this.GetParagraphFormat()?.bnay());

        if (!overwrite || source.GetTextFormat() is null)
            source.SetTextFormat((GemBox.DrawingML.TextFormatData)this.GetTextFormat()?.bnay());

        if (!overwrite || source.GetLabelPosition() is null)
            source.SetLabelPosition(this.GetLabelPosition());

        if (!overwrite || source.GetShowValue() is null)
            source.SetShowValue(this.GetShowValue());

        if (!overwrite || source.GetShowCategory() is null)
            source.SetShowCategory(this.GetShowCategory());

        if (!overwrite || source.GetShowSeriesName() is null)
            source.SetShowSeriesName(this.GetShowSeriesName());

        if (!overwrite || source.GetShowPercent() is null)
            source.SetShowPercent(this.GetShowPercent());

        if (!overwrite || source.GetShowBubbleSize() is null)
            source.SetShowBubbleSize(this.GetShowBubbleSize());

        if (!overwrite || source.GetShowLegendKey() is null)
            source.SetShowLegendKey(this.GetShowLegendKey());

        if (!overwrite || source.ReferenceName is null)
            source.ReferenceName = this.ReferenceName;

        if (!overwrite || source.ReferenceTitle is null)
            source.ReferenceTitle = this.ReferenceTitle;
    }
}

/// <summary>
/// Entries are keyed by each CellReference's IdentityKey, so two references with equal keys share
/// one slot.
/// </summary>
internal sealed class DrawingRegistry
{
    private Hashtable drawings;

    public DrawingRegistry()
    {
        this.drawings = new Hashtable();
    }

    /// <summary>
    /// The array has one slot per entry, in Hashtable order, which is unspecified. Only SetDrawing
    /// adds values, so every value is a ChildGroupNode and the copy into the typed array holds.
    /// </summary>
    public DependencyNode[] GetDrawingArray()
    {
        var values = new ChildGroupNode[this.drawings.Count];
        this.drawings.Values.CopyTo(values, 0);
        return values;
    }

    // Removes all entries in the hashtable.
    public void ClearDrawings()
    {
        this.drawings.Clear();
    }

    /// <summary>
    /// Returns null when the key is absent, since the Hashtable indexer does.
    /// </summary>
    public ChildGroupNode GetDrawing(CellReference shape)
    {
        return (ChildGroupNode)this.drawings[shape.IdentityKey];
    }

    /// <summary>
    /// Setting an existing key replaces its entry rather than adding a second one.
    /// </summary>
    public void SetDrawing(CellReference shape, ChildGroupNode metadata)
    {
        this.drawings[shape.IdentityKey] = metadata;
    }

    // Removes the element with the specified key from the hashtable.
    public ChildGroupNode RemoveDrawing(CellReference shape)
    {
        // A missing key gives null, and Remove on it does nothing.
        ChildGroupNode metadata = (ChildGroupNode)this.drawings[shape.IdentityKey];
        this.drawings.Remove(shape.IdentityKey);
        return metadata;
    }

    /// <summary>
    /// Calls the visitor once per stored value. Adding or removing entries from inside the visitor
    /// makes the enumerator throw on its next MoveNext.
    /// </summary>
    public void ForEachDrawing(IDrawingVisitor matchWpPrstGeom)
    {
        var enumerator = this.drawings.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            matchWpPrstGeom.__ncd87ee0a0f46a992ffd5b375((ChildGroupNode)enumerator.Current);
        }
    }
}
