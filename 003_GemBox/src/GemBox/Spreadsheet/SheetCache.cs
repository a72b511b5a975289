/*
 * Caches per-sheet rendering styles: a CellElementMap for each row, another for each cell, a
 * boolean flag for each cell, and a default map. The dictionaries are keyed on row and cell
 * objects, so lookups depend on how those types define equality.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    internal sealed class SheetCache : RenderState2
    {
        /// <summary>
        /// Starts as an empty dictionary. SetRowStyles swaps in the caller's own dictionary, so
        /// later changes made by either side are seen by both.
        /// </summary>
        private System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelRow, CellElementMap> rowStyles = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.ExcelRow, CellElementMap>();
        private System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelCell, CellElementMap> cellStyles = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.ExcelCell, CellElementMap>();
        /// <summary>
        /// This field is readonly and has no setter, so the dictionary lives as long as the cache
        /// and can only be changed in place.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelCell, bool> cellFlags = new System.Collections.Generic.Dictionary<GemBox.Spreadsheet.ExcelCell, bool>();
        private CellElementMap defaultStyle = new CellElementMap();
        public SheetCache() {
        }

        /// <summary>
        /// Gets the row styles.
        /// </summary>
        public System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelRow, CellElementMap> RowStyles() {
            return this.rowStyles;
        }

        public void SetRowStyles(System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelRow, CellElementMap> value) {
            this.rowStyles = value;
        }

        /// <summary>
        /// Gets the cell styles.
        /// </summary>
        public System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelCell, CellElementMap> CellStyles() {
            return this.cellStyles;
        }

        public void SetCellStyles(System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelCell, CellElementMap> value) {
            this.cellStyles = value;
        }

        public System.Collections.Generic.IDictionary<GemBox.Spreadsheet.ExcelCell, bool> CellFlags() {
            return this.cellFlags;
        }

        /// <summary>
        /// Gets the default cell style.
        /// </summary>
        public CellElementMap DefaultStyle() {
            return this.defaultStyle;
        }

        /// <summary>
        /// Replaces the default map, and passing null makes DefaultStyle return null.
        /// </summary>
        public void SetDefaultStyle(CellElementMap value) {
            this.defaultStyle = value;
        }
    }
}
