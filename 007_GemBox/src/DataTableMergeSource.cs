using System;
using System.Data;
using System.Diagnostics;

/// <summary>
/// Feeds the rows of a DataTable, in order, into a mail merge, one row per MoveNext call.
/// </summary>
internal sealed class DataTableMergeSource : GemBox.Email.IMailMergeDataSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataTable table;

    /// <summary>
    /// The index of the current row in the data table.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index = 0;

    /// <summary>
    /// The current row being merged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataRow currentRow = null;

    public DataTableMergeSource(DataTable table)
    {
        this.table = table ?? throw new ArgumentNullException(StringPool.GetString(-1530318118));
    }

    /// <summary>
    /// Moves to the next record in the data source to merge.
    /// </summary>
    /// <returns><c>True</c> if there is a next record to merge; <c>False</c> otherwise.</returns>
    public bool MoveNext()
    {
        // Once past the end, the current row is cleared, so a later GetValue throws instead of
        // returning stale values.
        if (this.index >= this.table.Rows.Count)
        {
            this.currentRow = null;
            return false;
        }
        // Rows are read by index at call time, so rows added before the cursor reaches them are
        // included.
        this.currentRow = this.table.Rows[this.index];
        this.index++;
        return true;
    }

    /// <summary>
    /// Determines if the field with the specified name exists.
    /// </summary>
    /// <param name="fieldName">The name of the field to check.</param>
    /// <returns><c>True</c> if the field exists; <c>False</c> otherwise.</returns>
    public bool Contains(string fieldName)
    {
        return this.table.Columns.Contains(fieldName);
    }

    /// <summary>
    /// Gets a field value that corresponds to the specified field name.
    /// </summary>
    /// <param name="fieldName">The name of the field for which to get a value.</param>
    /// <returns>A value of the field or <c>null</c> if field's value doesn't exist.</returns>
    public string GetValue(string fieldName)
    {
        // GetValue is valid only after MoveNext has returned true.
        if (this.currentRow == null)
        {
            throw new InvalidOperationException(StringPool.GetString(-1530318099));
        }
        object value = this.currentRow[fieldName];
        // A database null is a DBNull object rather than null, so it yields DBNull's string form,
        // not null.
        if (value == null)
        {
            return null;
        }
        return value.ToString();
    }
}
