/// <summary>
/// Per-worksheet store of relations that maps each DrawingOwner to a list of kind and target
/// entries, on top of the UniqueItemSet base.
/// </summary>
internal sealed class WorksheetRelations : UniqueItemSet
{
    private readonly GemBox.Spreadsheet.ExcelWorksheet worksheet;
    private readonly System.Collections.Generic.Dictionary<DrawingOwner, System.Collections.Generic.List<RelationEntry>> relations = new System.Collections.Generic.Dictionary<DrawingOwner, System.Collections.Generic.List<RelationEntry>>();

    public WorksheetRelations(GemBox.Spreadsheet.ExcelWorksheet worksheet)
    {
        this.worksheet = worksheet;
    }

    public GemBox.Spreadsheet.ExcelWorksheet GetWorksheet()
    {
        return worksheet;
    }

    /// <summary>
    /// Empty only when no owner has relations and the base set reports no items.
    /// </summary>
    public bool IsEmpty()
    {
        return relations.Count == 0 && !this.HasItems();
    }

    /// <summary>
    /// Creates an owner's list on first use and appends to it; the same kind and target may be
    /// added more than once.
    /// </summary>
    public void AddRelation(DrawingOwner owner, RelationKind kind, string target)
    {
        if (!relations.ContainsKey(owner))
        {
            relations[owner] = new System.Collections.Generic.List<RelationEntry>();
        }
        relations[owner].Add(new RelationEntry(kind, target));
    }

    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it are seen here.
    /// </summary>
    public bool TryGetRelations(DrawingOwner owner, out System.Collections.Generic.List<RelationEntry> entries)
    {
        if (!relations.ContainsKey(owner))
        {
            entries = null;
            return false;
        }
        entries = relations[owner];
        return true;
    }

    public enum RelationKind
    {
        /// <summary>
        /// Undefined is the zero value, so a default RelationKind is Undefined.
        /// </summary>
        Undefined,
        Chart
    }

    public sealed class RelationEntry
    {
        private readonly RelationKind kind;
        private readonly string target;

        public RelationEntry(RelationKind kind, string target)
        {
            this.kind = kind;
            this.target = target;
        }

        public RelationKind GetKind()
        {
            return kind;
        }

        public string GetTarget()
        {
            return target;
        }
    }
}
