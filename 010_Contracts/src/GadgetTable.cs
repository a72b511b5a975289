/*
 * Builds a gadget table of named columns and string rows and renders it as HTML or CSV. Columns
 * are added first; each one is keyed by a variable name that maps to a slot in every row. Rows
 * come from NewRow, are filled by slot index, and are then passed to AddRow. Both renderers output
 * only visible columns, ordered by display_index, and read each cell through the variable-to-slot
 * map.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace Contracts
{
    public class GadgetTable
    {
        public class Row
        {
            internal Row(int num_columns)
            {
                this.values = new string[num_columns];
                // The field initializer runs before this constructor body, so every new row
                // actually starts with the colour parsed from #646363, not black.
                this.Colour = this.FromHex("#646363");
            }

            public string this[int i]
            {
                get
                {
                    return this.values[i];
                }
                set
                {
                    this.values[i] = value;
                }
            }
            public Color Colour = Color.Black;

            private string[] values;

            /// <summary>
            /// Accepts six hex digits with or without a leading '#'; any other length throws. For
            /// example, "#4c8fcc" gives R=0x4c=76, G=0x8f=143 and B=0xcc=204. Non-hex characters
            /// make int.Parse throw.
            /// </summary>
            public System.Drawing.Color FromHex(string hex)
            {
                if (hex.StartsWith("#"))
                {
                    hex = hex.Substring(1);
                }
                if (hex.Length != 6)
                {
                    throw new Exception("Color not valid");
                }
                return System.Drawing.Color.FromArgb(
                    int.Parse(hex.Substring(0,2), NumberStyles.HexNumber),
                    int.Parse(hex.Substring(2,2), NumberStyles.HexNumber),
                    int.Parse(hex.Substring(4,2), NumberStyles.HexNumber));
            }
        }

        public class Column
        {
            public string name;
            public string variable;
            public bool visible;
            public int display_index;
        }

        /// <summary>
        /// Maps each column's variable to its position in _columns, which is also its slot in every
        /// row's values array.
        /// </summary>
        private Dictionary<string, int> _vars_to_cols = new Dictionary<string, int>();
        private List<Column> _columns = new List<Column>();
        private List<Row> _rows = new List<Row>();

        public GadgetTable()
        {
            this.Width = GadgetConstants.DEFAULT_GADGET_WIDTH;
            this.DefaultHeight = Int32.MinValue;
            this.UseAlternateRowColouring = true;
        }

        /// <summary>
        /// display_index starts as the insertion position, so the default display order is the
        /// order columns were added. Adding a variable again points the map at the newest column.
        /// Any earlier column with that variable then reads the newest column's slot.
        /// </summary>
        public void AddColumn(string name, string variable, bool visible)
        {
            Column col = new Column();
            col.name = name;
            col.variable = variable;
            col.visible = visible;
            col.display_index = this._columns.Count;
            this._columns.Add(col);
            this._vars_to_cols[variable] = _columns.Count - 1;
        }

        public int ColumnCount
        {
            get
            {
                return this._columns.Count;
            }
        }
        public void AddColumn(string name, string variable)
        {
            this.AddColumn(name, variable, true);
        }

        public int GetColumnIndexByVariable(string variable)
        {
            return this._vars_to_cols.ContainsKey(variable) ? this._vars_to_cols[variable] : -1;
        }

        /// <summary>
        /// A row's array is sized to the column count at this moment. Columns added after a row is
        /// created have no slot in it, and rendering that row then throws IndexOutOfRangeException.
        /// </summary>
        public Row NewRow()
        {
            return new Row(this._columns.Count);
        }

        public IEnumerable<Column> Columns { get { return this._columns; } }
        public IEnumerable<Row> Rows { get { return this._rows; } }
        public void AddRow(Row row)
        {
            this._rows.Add(row);
        }

        public bool UseAlternateRowColouring { get; set; }
        public int DefaultHeight { get; set; }
        public int Width { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            int margin = 12;
            int table_width = this.Width - 2 * (margin);

            builder.AppendLine(string.Format("<TABLE style=\"width: {0}px; margin-left: {1}px; margin-right: {1}px;\">", table_width, margin));
            builder.AppendLine("<thead>");
            builder.AppendLine("<TR>");

            // Hidden columns are left out of both the header and the body. The remaining columns
            // are sorted by display_index, which callers may change through the public field.
            List<Column> sorted_cols = new List<Column>();
            foreach (Column col in this._columns)
            {
                if (col.visible)
                {
                    sorted_cols.Add(col);
                }
            }
            sorted_cols.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });
            foreach (Column col in sorted_cols)
            {
                String style = "text-align: left; background-color: white; color: #4c8fcc; padding: 12px; font-weight: bold; font-size: 14px; border-bottom: solid 1px #4c8fcc;";
                builder.Append(string.Format("<TH style=\"{0}\">{1}</TH>", style, WebUtility.HtmlEncode(col.name), margin));
            }
            builder.AppendLine("</TR>");
            builder.AppendLine("</thead>");
            String table_height_string = "";

            builder.AppendLine(string.Format("<tbody>", table_height_string));
            for (int i = 0; i < this._rows.Count; i++)
            {
                Row row = this._rows[i];
                if (this.UseAlternateRowColouring && i % 2 != 0)
                {
                    // Each row's own Colour becomes its CSS text colour; odd rows also get the
                    // shaded background.
                    builder.AppendLine("<TR style=\"background: #dbecf7; color: " + ColorTranslator.ToHtml(row.Colour) + "\">");
                }
                else
                {
                    builder.AppendLine("<TR style=\"color: " + ColorTranslator.ToHtml(row.Colour) + ";\">");
                }
                foreach (Column col in sorted_cols)
                {
                    String style = "word-break: break-word; font-size: smaller; padding: 12px;";
                    // Only the cells of the last row get the bottom border, which closes the table
                    // visually.
                    if (i == _rows.Count - 1)
                    {
                        style += " border-bottom: solid 1px #4c8fcc;";
                    }
                    // The cell is found by variable, not by its position in sorted_cols, so
                    // reordering columns does not move data between them.
                    builder.Append(string.Format("<TD style=\"{0}\">{1}</TD>", style, WebUtility.HtmlEncode(row[_vars_to_cols[col.variable]])));
                }
                builder.AppendLine("</TR>");
            }
            builder.AppendLine("</tbody>");
            builder.AppendLine("</TABLE>");
            return builder.ToString();
        }


        /// <summary>
        /// Uses the same visible-column order as ToString: one header line of column names, then
        /// one line per row. Row colours are not carried into the CSV.
        /// </summary>
        public string ToCSV()
        {
            StringBuilder csv_table = new StringBuilder();
            List<Column> sorted_cols = this._columns.Where(c => c.visible).ToList();
            sorted_cols.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });

            csv_table.AppendLine(string.Join(",", sorted_cols.Select(x => General.CSVEscapeSpecialChar(x.name))));

            foreach(var row in _rows)
            {
                csv_table.AppendLine(string.Join(",", sorted_cols.Select(c => General.CSVEscapeSpecialChar(row[_vars_to_cols[c.variable]]))));
            }
            return csv_table.ToString();
        }
    }
}
