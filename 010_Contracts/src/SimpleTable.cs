/*
 * Collects named columns and string-valued rows, then renders the visible columns as an HTML
 * table, CSV text, an XML document or a nested dictionary. Each column maps a variable name to a
 * slot position through a shared lookup, and every renderer reads a row's value through that slot.
 * Columns should all be added before rows are created, because NewRow sizes a row to the current
 * column count. Visible columns are ordered by display index, which is assigned from insertion
 * order.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Xml.Linq;


namespace Contracts
{
	/// <summary>
	/// Creates a simplified html/csv/xml table quickly
	/// </summary>
	public class SimpleTable
	{
		/// <summary>
		/// Maps each variable to its slot in _columns and in every Row; adding a variable again
		/// repoints it to the newest column, so the older column then renders the newer column's
		/// values.
		/// </summary>
		Dictionary<string, int> _vars_to_cols = new Dictionary<string, int>();
		List<Column> _columns = new List<Column>();
		List<Row>    _rows = new List<Row>();

		public SimpleTable()
		{
			UseStyles = true;
		}

		public void AddColumn(string name, string variable, bool visible)
		{
			Column c = new Column();
			c.name = name;
			c.variable = variable;
			c.visible = visible;
			// Display index equals insertion position, so sorting by it keeps the order the
			// columns were added in.
			c.display_index = _columns.Count;

			_columns.Add(c);
			_vars_to_cols[variable] = _columns.Count - 1;
		}

		public int ColumnCount
		{
			get { return _columns.Count; }
		}

		public void AddColumn(string name, string variable)
		{
			AddColumn(name, variable, true);
		}

		public int GetColumnIndexByVariable(string variable)
		{
			// An unknown variable yields -1 instead of throwing.
			if (!_vars_to_cols.ContainsKey(variable)) return -1;
			return _vars_to_cols[variable];
		}

		public Row NewRow()
		{
			// The row's length is fixed here; a column added afterwards has no slot in it, and
			// rendering that column indexes past the end of the row.
			return new Row(_columns.Count);
		}

		public IEnumerable<Column> Columns
		{
			get { return _columns; }
		}

		public IEnumerable<Row> Rows
		{
			get { return _rows; }
		}

		public void AddRow(Row row)
		{
			_rows.Add(row);
		}

		public virtual string TableClass
		{
			get { return "synergy_table"; }
		}

		public virtual string TableHeaderClass
		{
			get { return "synergy_th"; }
		}

		public virtual string TableCellClass
		{
			get { return "synergy_td"; }
		}

		public virtual string TableCellClassAlternate
		{
			get { return "synergy_td_alternate"; }
		}
		/// <summary>
		/// When false, ToString emits bare tags with no class attributes and uses TH for header
		/// cells.
		/// </summary>
		public bool UseStyles { get; set; }

		public bool ExcludeColumnsWithoutValues { get; set; }

		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();

			var use_styles = UseStyles;

			if (!use_styles)
			{
				sb.AppendLine(string.Format("<TABLE>"));
			}
			else
			{
				sb.AppendLine(string.Format("<TABLE class=\"{0}\">", TableClass));
			}

			sb.AppendLine("<thead>");

			sb.AppendLine("<TR>");
			// Hidden columns are dropped before sorting; each renderer repeats this
			// filter-and-sort.
			var visible_columns = new List<Column>();
			foreach (var p in _columns)
			{
				if (p.visible)
				{
					visible_columns.Add(p);
				}
			}

			visible_columns.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });

			foreach (var p in visible_columns)
			{
				if (!use_styles)
				{
					sb.Append(string.Format("<TH align=\"left\">{0}</TH>", System.Net.WebUtility.HtmlEncode(p.name)));
				}
				else
				{
					sb.Append(string.Format("<TD align=\"left\" class=\"{0}\">{1}</TD>", TableHeaderClass, System.Net.WebUtility.HtmlEncode(p.name)));
				}
			}
			sb.AppendLine("</TR>");
			sb.AppendLine("</thead>");

			sb.AppendLine("<tbody>");

			var row = 0;
			foreach (var r in _rows)
			{
				sb.AppendLine("<TR>");

				foreach (var p in visible_columns)
				{
					string cls;
					// Striping: the first data row (row 0) gets TableCellClass, the second the
					// alternate class, and so on.
					if (row % 2 == 1)
						cls = TableCellClassAlternate;
					else
						cls = TableCellClass;

					if (!use_styles)
					{
						// A null cell encodes to null and formats as an empty cell.
						sb.Append(string.Format("<TD>{0}</TD>", System.Net.WebUtility.HtmlEncode(r[_vars_to_cols[p.variable]])));
					}
					else
					{
						sb.Append(string.Format("<TD class=\"{0}\">{1}</TD>", cls, System.Net.WebUtility.HtmlEncode(r[_vars_to_cols[p.variable]])));
					}
				}

				row++;
				sb.AppendLine("</TR>");
			}
			sb.AppendLine("</tbody>");
			sb.AppendLine("</TABLE>");

			return sb.ToString();
		}
		public string ToCSV()
		{
			var sb = new System.Text.StringBuilder();

			var visible_columns = _columns.Where(c => c.visible).ToList();
			visible_columns.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });

			// The header line holds the escaped column names, followed by one comma-joined line
			// per row.
			sb.AppendLine(string.Join(",", visible_columns.Select(x => General.CSVEscapeSpecialChar(x.name))));

			foreach (var r in _rows)
			{
				sb.AppendLine(string.Join(",", visible_columns.Select(c => General.CSVEscapeSpecialChar(r[_vars_to_cols[c.variable]]))));				
			}


			return sb.ToString();
		}

		public XDocument CreateXDocument()
		{
			var visible_columns = _columns.Where(c => c.visible).ToList();
			visible_columns.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });

			XDocument xDoc = new XDocument();
			xDoc.Declaration = new XDeclaration("1.0", "UTF-8", "yes");
			XElement xRoot = new XElement("Files");

			foreach (var r in _rows)
				{
					var row = new XElement("File");

					// Each visible column becomes a child element named by its variable;
					// ToDictionary throws ArgumentException if two visible columns share a
					// variable.
					foreach (var kv in visible_columns.ToDictionary(x => x.variable, c => General.CSVEscapeSpecialChar(r[_vars_to_cols[c.variable]])))
					{
						row.Add(new XElement(kv.Key, kv.Value));
					}

					xRoot.Add(row);
				}

			xDoc.Add(xRoot);
			return xDoc;
		}

		/// <summary>
		/// Builds a dictionary holding the header under the table name and each row under its row name.
		/// </summary>
		/// <returns></returns>
		public Dictionary<String, Object> ToDictionary(string table_name, bool is_dynamic, Dictionary<string,string> row_display_names)
		{
			var res = new Dictionary<String, Object>();
			var visible_columns = _columns.Where(c => c.visible).ToList();
			visible_columns.Sort(delegate (Column c1, Column c2) { return c1.display_index.CompareTo(c2.display_index); });

			var header = new Dictionary<String,Object>();
			foreach (var col in visible_columns)
			{
				// The header maps each visible column name to itself, storing a null name as an
				// empty value.
				header[col.name] = col.name == null ? "" : col.name;
			}
			res[table_name] = header;

			var row_index = 1;
			foreach(var row in _rows)
            {
				// Dynamic rows are keyed "1", "2", and so on. Otherwise the key is the row's value
				// in the first visible column, so this needs at least one visible column, equal
				// values overwrite earlier rows, and a value equal to table_name replaces the
				// header.
				var row_name = is_dynamic ? row_index.ToString() : row[_vars_to_cols[visible_columns[0].variable]];
				// The display name is looked up by the value in slot 0, the first column added
				// rather than the first visible one; the lookup throws KeyNotFoundException when
				// row_display_names lacks that value.
				var cols = is_dynamic ? new Dictionary<String, Object>() : new SimpleTableDictonaryRow(row_display_names[row[0]]);
				foreach(var col in visible_columns)
                {
					// Row entries are keyed by column name, not by variable.
					cols[col.name] = row[_vars_to_cols[col.variable]];
                }
				res[row_name] = cols;
				row_index++;
            }

			return res;
		}


		public class Column
		{
			public string name;
			public string variable;
			public bool visible;
			public int display_index;
		}

		public class Row
		{
			/// <summary>
			/// Holds one string per column slot, indexed by the positions stored in _vars_to_cols;
			/// slots that are never set stay null.
			/// </summary>
			string[] values;

			internal Row(int num_columns)
			{
				values = new string[num_columns];
			}

			public string this[int i]
			{
				get { return values[i]; }
				set { values[i] = value; }
			}
		}
	}

	public class SimpleTableDictonaryRow : Dictionary<string, object>
	{
		/// <summary>
		/// Carried alongside the row's column-name-to-value entries, which the dictionary base
		/// holds.
		/// </summary>
		public string DisplayName { get; }
		public SimpleTableDictonaryRow(string display_name)
        {
			DisplayName = display_name;
        }
	}
}
