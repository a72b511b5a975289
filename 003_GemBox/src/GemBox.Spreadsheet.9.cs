/// <summary>
/// Describes a set of source worksheet items and pivot items tied to an optional pivot field and up
/// to two keys, with flags for rows, columns and hidden items. Instances never change after
/// construction. Merge builds a new selection instead, joining both sides and rejecting conflicts.
/// Equals and GetHashCode compare the keys, the pivot field, the ordered source fields and the row
/// flag.
/// </summary>
internal sealed class PivotFieldSelection
{
    private readonly GemBox.Spreadsheet.PivotTables.PivotField pivotField;

    private readonly PivotKey primaryKey;

    private readonly PivotKey secondaryKey;

    private readonly System.Collections.ObjectModel.ReadOnlyCollection<WorksheetItem> sourceFields;

    private readonly System.Collections.ObjectModel.ReadOnlyCollection<PivotItem2> items;

    private readonly bool rowIncluded;

    private readonly bool columnIncluded;

    private readonly bool hiddenAllowed;

    public PivotFieldSelection(
      System.Collections.Generic.IList<WorksheetItem> sourceFields,
      System.Collections.Generic.IList<PivotItem2> items,
      GemBox.Spreadsheet.PivotTables.PivotField pivotField,
      PivotKey primaryKey,
      PivotKey secondaryKey,
      bool rowIncluded = true,
      bool columnIncluded = true,
      bool hiddenAllowed = false)
    {
        // ReadOnlyCollection wraps the given lists without copying them, so later changes to those
        // lists show through here.
        this.sourceFields = new System.Collections.ObjectModel.ReadOnlyCollection<WorksheetItem>(sourceFields);
        this.items = new System.Collections.ObjectModel.ReadOnlyCollection<PivotItem2>(items);
        this.pivotField = pivotField;
        this.primaryKey = primaryKey;
        this.secondaryKey = secondaryKey;
        this.rowIncluded = rowIncluded;
        this.columnIncluded = columnIncluded;
        this.hiddenAllowed = hiddenAllowed;
    }

    public PivotKey GetPrimaryKey() => primaryKey;

    public PivotKey GetSecondaryKey() => secondaryKey;

    /// <summary>
    /// Uses the secondary key when one is set, otherwise the primary key.
    /// </summary>
    public PivotKey GetEffectiveKey() => GetSecondaryKey() ?? GetPrimaryKey();

    public System.Collections.ObjectModel.ReadOnlyCollection<PivotItem2> GetItems() => items;

    public GemBox.Spreadsheet.PivotTables.PivotField GetPivotField() => pivotField;

    public System.Collections.ObjectModel.ReadOnlyCollection<WorksheetItem> GetSourceFields() => sourceFields;

    public bool IsRowIncluded() => rowIncluded;

    public bool IsColumnIncluded() => columnIncluded;

    public bool IsHiddenAllowed() => hiddenAllowed;

    /// <summary>
    /// Treats a null first entry the same as an empty field list.
    /// </summary>
    public bool HasNoFields() => GetSourceFields().Count == 0 || GetSourceFields()[0] == null;

    public PivotFieldSelection Merge(PivotFieldSelection other)
    {
        // Two non-null primary keys must be equal, and two non-null pivot fields must be the same
        // instance. A null on either side never conflicts.
        if (GetPrimaryKey() != null && other.GetPrimaryKey() != null && !object.Equals(GetPrimaryKey(), other.GetPrimaryKey()))
            throw new System.InvalidOperationException(StringTable.GetLabel(-535044990));
        if (GetPivotField() != null && other.GetPivotField() != null && (object)GetPivotField() != (object)other.GetPivotField())
            throw new System.InvalidOperationException(StringTable.GetLabel(-535044878));
        System.Collections.Generic.List<WorksheetItem> combinedFields = new System.Collections.Generic.List<WorksheetItem>(GetSourceFields().Count + other.GetSourceFields().Count);
        combinedFields.AddRange(GetSourceFields());
        combinedFields.AddRange(other.GetSourceFields());
        PivotKey mergedSecondaryKey;
        // If both sides have a secondary key, both keys of the result become null. Otherwise each
        // key is the first non-null of this then other. For example, (P, null) merged with (null,
        // S) gives (P, S), and (P, S1) merged with (P, S2) gives (null, null).
        if (GetSecondaryKey() != null && other.GetSecondaryKey() != null)
            mergedSecondaryKey = null;
        else
            mergedSecondaryKey = GetSecondaryKey() ?? other.GetSecondaryKey();
        PivotKey mergedPrimaryKey;
        if (GetSecondaryKey() != null && other.GetSecondaryKey() != null)
            mergedPrimaryKey = null;
        else
            mergedPrimaryKey = GetPrimaryKey() ?? other.GetPrimaryKey();
        // This side's fields and items come first, and each flag stays true only if it is true on
        // both sides.
        return new PivotFieldSelection(combinedFields, System.Linq.Enumerable.ToList<PivotItem2>(System.Linq.Enumerable.Concat<PivotItem2>(GetItems(), other.GetItems())), GetPivotField() ?? other.GetPivotField(), mergedPrimaryKey, mergedSecondaryKey, IsRowIncluded() && other.IsRowIncluded(), IsColumnIncluded() && other.IsColumnIncluded(), IsHiddenAllowed() && other.IsHiddenAllowed());
    }

    protected bool IsEqualTo(PivotFieldSelection other) =>
        object.Equals(GetPrimaryKey(), other.GetPrimaryKey()) &&
        object.Equals(GetSecondaryKey(), other.GetSecondaryKey()) &&
        object.Equals(GetPivotField(), other.GetPivotField()) &&
        System.Linq.Enumerable.SequenceEqual<WorksheetItem>(GetSourceFields(), other.GetSourceFields()) &&
        IsRowIncluded() == other.IsRowIncluded();

    public override bool Equals(object a)
    {
        if (a == null)
            return false;
        if ((object)this == a)
            return true;
        if (a.GetType() != this.GetType())
            return false;
        return IsEqualTo((PivotFieldSelection)a);
    }

    /// <summary>
    /// Hashes the field count rather than the fields. Equal selections have equal sequences and so
    /// equal counts, which keeps the hash consistent with Equals.
    /// </summary>
    public override int GetHashCode() => HashBuilder.Combine<int, int, int, int, int>(HashCodeExtensions.SafeHashCode(GetPrimaryKey()), HashCodeExtensions.SafeHashCode(GetSecondaryKey()), HashCodeExtensions.SafeHashCode(GetPivotField()), GetSourceFields().Count, IsRowIncluded().GetHashCode());
}
