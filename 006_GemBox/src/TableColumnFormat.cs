internal sealed partial class TableColumnFormat : FormatBase<TableColumnFormat> {
    public TableColumnFormat(GemBox.Document.Tables.TableColumn column) {
        // A null column is replaced by a new TableColumn, so Column() is non-null right after
        // construction.
        SetColumn(column ?? new GemBox.Document.Tables.TableColumn());
    }

    public GemBox.Document.Tables.TableColumn Column() {
        return column;
    }

    public void SetColumn(GemBox.Document.Tables.TableColumn value) {
        column = value;
    }

    /// <summary>
    /// Returns null for any document: a column format has no style of its own.
    /// </summary>
    public override GemBox.Document.Style __nb8af43b4150103f7b05713dd(GemBox.Document.DocumentModel document) {
        return null;
    }

    public override void __nb8af43b4150103f7b05713dd() {
    }

    /// <summary>
    /// When achk() is null nothing is applied; otherwise its column is passed to bdgt on this
    /// format's column.
    /// </summary>
    protected override void __n006f3a3f38c547a11fb47f62(GemBox.Document.DocumentModel document, ApplyContext context) {
        if (achk() == null) {
            return;
        }

        Column().bdgt(achk().Column());
    }
}
