namespace GemBox.Spreadsheet
{
    /// <summary>
	/// Defines the width and the formatting properties of a column.
	/// </summary>
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        [System.Reflection.DefaultMember("Item")]
        private sealed class ColumnCollection : ColumnRowCollection
        {
            public ColumnCollection(ExcelColumn col, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
            {
                // Ties the collection to its column; the index range goes to the base.
                Parent = col;
            }
        }
    }
}
