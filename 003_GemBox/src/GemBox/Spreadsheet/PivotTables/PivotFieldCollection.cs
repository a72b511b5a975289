using System;

namespace GemBox.Spreadsheet.PivotTables
{
    /// <summary>
    /// Provides methods for managing a collection of fields
    /// in a pivot table (<see cref="PivotTable"/>).
    /// </summary>
    public sealed class PivotFieldCollection : PivotFieldBaseCollection
    {
        #region Constructors (1)

        internal PivotFieldCollection(PivotTable pivotTable)
            : base(pivotTable)
        {
        }

        #endregion
        #region Methods (2)

        /// <summary>
        /// Adds a new calculated field
        /// and appends it to the end of the collection.
        /// </summary>
        /// <param name="fieldName">Name of the calculated field.</param>
        /// <param name="formula">The formula with which to add the field.</param>
        /// <returns>An added field.</returns>
        public PivotField AddCalculated(string fieldName, string formula)
        {
            // The editability check runs before any argument check, so a table that cannot be
            // edited fails here even when the arguments are also invalid.
            PivotTable.EnsureEditable(GetPivotTable());

            // Both null and an empty name are rejected with the same exception.
            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044198));
            }

            if (string.IsNullOrEmpty(formula))
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044071));
            }

            // Names must be unique across the table's fields, because the new field is later
            // looked up by this name.
            if (!GetPivotTable().IsUniqueFieldName(fieldName))
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044033));
            }

            Book book = new Book(GetPivotTable().PivotCache, fieldName);
            book.SetFormula(formula);
            Book item = book;
            GetPivotTable().PivotCache.GetCacheFields().Add(item);

            // The field is found by name only after its cache field has been added above, so this
            // lookup must follow the Add call. The uniqueness check ensures it resolves to the new
            // field.
            PivotField field = GetPivotTable().PivotFields[fieldName];
            return GetPivotTable().DataFields.Add(field);
        }

        /// <summary>
        /// Removes a specified calculated field.
        /// </summary>
        /// <param name="fieldName">Name of the calculated field to remove.</param>
        public void RemoveCalculated(string fieldName)
        {
            PivotTable.EnsureEditable(GetPivotTable());

            if (string.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044198));
            }

            PivotField pivotField = GetPivotTable().PivotFields[fieldName];
            if (pivotField == null)
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044174));
            }

            // Only calculated fields may be removed. Ordinary fields are rejected here.
            if (!pivotField.IsCalculated)
            {
                throw new ArgumentException(GemBox.Spreadsheet.StringTable.GetLabel(-535044001));
            }

            // Removal goes through the cache field, not the pivot field, mirroring how
            // AddCalculated adds it.
            GetPivotTable().PivotCache.GetCacheFields().Remove(pivotField.GetCacheField());
        }

        #endregion
    }
}
