/*
 * Provides shared pieces for OpenDocument spreadsheet package handling: part paths and namespace
 * constants, a paper size table, value-equality style keys, sheet-qualified cell address composing
 * and parsing, and conversion between style family names and an enum. OdsStyle chooses its family
 * from what it is built from and holds cell, row/column or table sub-styles, all compared by value
 * so that equal formatting matches in hash-based lookups. TableCellAddressParser calls the shared
 * static ParseSheetName and its own ParseCellAddress in turn, and both advance one index cursor
 * through the same input string.
 */
using System;
using System.Text;

namespace GemBox.Spreadsheet
{
	#region OdsDirector

	internal abstract class OdsDirector : PackageDirector
	{
		#region Fields

		public const string Manifest = "/META-INF/manifest.xml";

		public const string SchemasPrefix = "urn:oasis:names:tc:opendocument:xmlns:";
		public const string XmlnsManifestSchema = SchemasPrefix + "manifest:1.0";
		protected const string MetaNamespace = SchemasPrefix + "meta:1.0";

		public const string MainMediaType = "application/vnd.oasis.opendocument.spreadsheet";
		public const string MainRoot = "/";
		public const string ContentXml = "/content.xml";
		public const string StylesXml = "/styles.xml";
		public const string SettingsXml = "/settings.xml";
		public const string MetaXml = "/meta.xml";
		public const string MimeType = "/mimetype";

		/// <summary>
		/// Each row holds width and height in millimetres, matching the sizes in the row comments,
		/// followed by a third value; read entries as [row, column].
		/// </summary>
		protected static int[,] PaperSizes = new int[,]
		{
			{ 216, 279, 1 }, // Letter, 8 12 x 11 in.
			{ 297, 420, 8 }, // A3, 297 × 420 mm (11.7 × 16.5 in.)
			{ 210, 297, 9 }, // A4, 210 × 297 mm (8.3 × 11.7 in.)
			{ 148, 210, 11 }, // A5, 148 × 210 mm (5.83 × 8.27 in.)
		};

		#endregion Fields

		#region Constructors

		protected OdsDirector(PackageBuilderBase builder, ExcelFile excelFile)
			: base(builder, excelFile)
		{ }

		#endregion Constructors

		#region Class OdsStyle

		/// <summary>
		/// Style key that combines a family with optional cell, row/column and table parts; Equals
		/// and GetHashCode compare by value, so two objects built from identical formatting are
		/// treated as one style.
		/// </summary>
		protected class OdsStyle
		{
			#region Fields

			public StyleFamily StyleFamily;

			public CellStyle CellStyle;
			public OdsRowColumnStyle RowColumnStyle;
			public OdsTableStyle TableStyle;

			#endregion Fields

			#region Constructors

			public OdsStyle(StyleFamily styleFamily)
			{
				this.StyleFamily = styleFamily;
			}

			private OdsStyle(StyleFamily styleFamily, CellStyle cellStyle, OdsRowColumnStyle rowColumnStyle, OdsTableStyle tableStyle)
				: this(styleFamily)
			{
				this.CellStyle = cellStyle;
				this.RowColumnStyle = rowColumnStyle;
				this.TableStyle = tableStyle;
			}

			public OdsStyle(ExcelWorksheet ws)
				: this(StyleFamily.Table, null, null, new OdsTableStyle(ws))
			{ }

			/// <summary>
			/// Any colRow that is not an ExcelRow takes the column branch and must be an
			/// ExcelColumn, because the cast requires it; row and column styles keep both the cell
			/// style and the size/break part.
			/// </summary>
			public OdsStyle(ExcelColumnRowBase colRow)
				: this(colRow is ExcelRow ? StyleFamily.TableRow : StyleFamily.TableColumn,
					   colRow.Style,
					   colRow is ExcelRow ? new OdsRowColumnStyle((ExcelRow)colRow) : new OdsRowColumnStyle((ExcelColumn)colRow),
					   null)
			{ }

			public OdsStyle(ExcelCell cell)
				: this(cell.Style)
			{ }

			public OdsStyle(CellStyle style)
				: this(StyleFamily.TableCell, style, null, null)
			{ }

			#endregion Constructors

			#region Methods

			public override int GetHashCode()
			{
				// CellStyle is hashed through its Element, so separate CellStyle objects with
				// equal Elements hash alike, which matches the Element comparison in Equals.
				return ((int)StyleFamily
					^ (CellStyle == null ? 0 : CellStyle.Element.GetHashCode())
					^ (RowColumnStyle == null ? 0 : RowColumnStyle.GetHashCode())
					^ (TableStyle == null ? 0 : TableStyle.GetHashCode()));
			}

			public override bool Equals(object obj)
			{
				OdsStyle other = obj as OdsStyle;

				// Cell styles match when both are the same reference (including both null) or when
				// both are non-null with equal Elements; if only one side is null, the styles are
				// not equal.
				return (other != null
						&& StyleFamily == other.StyleFamily
						&& (this.CellStyle == other.CellStyle
							|| (CellStyle != null && other.CellStyle != null
								&& (Object.Equals(CellStyle.Element, other.CellStyle.Element))))
						&& Object.Equals(RowColumnStyle, other.RowColumnStyle)
						&& Object.Equals(TableStyle, other.TableStyle));
			}

			#endregion Methods

		} // OdsStyle

		#endregion Class OdsStyle

		#region Class OdsRowColumnStyle

		/// <summary>
		/// Key for a row or column's size and page break flag; equality compares both fields by
		/// value.
		/// </summary>
		protected class OdsRowColumnStyle
		{
			#region Fields

			public OdsSize Size;
			public bool PageBreak;

			#endregion Fields

			#region Constructors

			public OdsRowColumnStyle()
			{ }

			private OdsRowColumnStyle(OdsSize size, bool pageBreak)
			{
				this.Size = size;
				this.PageBreak = pageBreak;
			}

			/// <summary>
			/// Rows measure height in points and columns measure width in inches; the page break
			/// flag is true when the owner's horizontal (row) or vertical (column) break collection
			/// contains this index.
			/// </summary>
			public OdsRowColumnStyle(ExcelRow row)
				: this(new OdsSize(row.Height, OdsSize.Units.Point),
					   row.Parent.Parent.HorizontalPageBreaks.Contains(row.Index))
			{ }

			public OdsRowColumnStyle(ExcelColumn column)
				: this(new OdsSize(column.Width, OdsSize.Units.Inch),
					   column.Parent.Parent.VerticalPageBreaks.Contains(column.Index))
			{ }

			#endregion Constructors

			#region Methods

			public override int GetHashCode()
			{
				return ((Size == null ? 0 : Size.GetHashCode()) ^ PageBreak.GetHashCode());
			}

			public override bool Equals(object obj)
			{
				OdsRowColumnStyle other = obj as OdsRowColumnStyle;

				return (other != null
						&& Object.Equals(Size, other.Size)
						&& this.PageBreak == other.PageBreak);
			}

			#endregion Methods

		} // OdsRowColumnStyle

		#endregion Class OdsRowColumnStyle

		#region Class OdsTableStyle

		protected class OdsTableStyle
		{
			#region Fields

			public string MasterStyleName;
			/// <summary>
			/// Defaults to true, so a table style built with the parameterless constructor counts
			/// as displayed.
			/// </summary>
			public bool Display = true;

			#endregion Fields

			#region Constructors

			public OdsTableStyle()
			{ }

			private OdsTableStyle(string masterStyleName, bool display)
			{
				this.MasterStyleName = masterStyleName;
				this.Display = display;
			}

			/// <summary>
			/// Display is true only for SheetVisibility.Visible, so every other visibility value
			/// gives false; the master style name is left null.
			/// </summary>
			public OdsTableStyle(ExcelWorksheet ws)
				: this(null, ws.Visibility == SheetVisibility.Visible)
			{ }

			#endregion Constructors

			#region Methods

			public override int GetHashCode()
			{
				return ((MasterStyleName == null ? 0 : MasterStyleName.GetHashCode())
					^ Display.GetHashCode());
			}

			public override bool Equals(object obj)
			{
				OdsTableStyle other = obj as OdsTableStyle;

				return (other != null
						&& this.MasterStyleName == other.MasterStyleName
						&& this.Display == other.Display);
			}

			#endregion Methods

		} // OdsTableStyle

		#endregion Class OdsTableStyle

		#region Class OdsMasterStyle

		/// <summary>
		/// Key pairing a page layout name with header/footer content; null parts hash as 0.
		/// </summary>
		protected class OdsMasterStyle
		{
			#region Fields

			public string PageLayoutName;
			public SheetHeaderFooter HeaderFooter;

			#endregion Fields

			#region Methods

			public override int GetHashCode()
			{
				return ((PageLayoutName == null ? 0 : PageLayoutName.GetHashCode())
					^ (HeaderFooter == null ? 0 : HeaderFooter.GetHashCode()));
			}

			public override bool Equals(object obj)
			{
				OdsMasterStyle other = obj as OdsMasterStyle;

				return (other != null
						&& this.PageLayoutName == other.PageLayoutName
						&& Object.Equals(this.HeaderFooter, other.HeaderFooter));
			}

			#endregion Methods

		} // OdsMasterStyle

		#endregion Class OdsMasterStyle

		#region Class TableCellAddressComposer

		protected static class TableCellAddressComposer
		{
			#region Methods

			/// <summary>
			/// The name is quoted if any character is not a letter or digit, and inner single
			/// quotes are doubled. For example, "Sheet1" is returned unchanged, "My Sheet" becomes
			/// 'My Sheet' and Bob's becomes 'Bob''s'. An empty name is returned as it is.
			/// </summary>
			public static string ComposeSheetName(string sheetName)
			{
				bool isQuoted = false;
				foreach (char c in sheetName)
				{
					if (!Char.IsLetterOrDigit(c))
					{
						isQuoted = true;
						break;
					}
				}

				if (isQuoted)
				{
					var sb = new StringBuilder(sheetName.Length * 2);
					sb.Append('\'');
					for (int j = 0; j < sheetName.Length; j++)
					{
						char c = (char)sheetName[j];
						if (c == '\'')
						{
							sb.Append('\'');
						}
						sb.Append(c);
					}
					sb.Append('\'');

					return sb.ToString();
				}
				else
				{
					return sheetName;
				}
			}

			/// <summary>
			/// Builds the sheet part, a dot, then the column name and row name for the anchor's
			/// indexes, with no '$' markers.
			/// </summary>
			public static string ComposeAddress(string sheetName, AnchorCell anchor)
			{
				return ComposeSheetName(sheetName) + '.'
					+ ExcelColumnCollection.ColumnIndexToName(anchor.Column.Index)
					+ ExcelRowCollection.RowIndexToName(anchor.Row.Index);
			}

			/// <summary>
			/// Element 0 is the absolute last cell alone; element 1 is the absolute cell or range.
			/// If the names are A/1 and B/2 on sheet S, this gives "$S.$B$2" and "$S.$A$1:.$B$2".
			/// When first equals last, element 1 drops the ":." part.
			/// </summary>
			public static string[] ComposeAddress(CellRange range)
			{
				string sheetPrefix = "$" + ComposeSheetName(range.Parent.Name) + ".";

				string first = "$" + ExcelColumnCollection.ColumnIndexToName(range.FirstColumnIndex)
					+ "$" + ExcelRowCollection.RowIndexToName(range.FirstRowIndex);

				string last = "$" + ExcelColumnCollection.ColumnIndexToName(range.LastColumnIndex)
					+ "$" + ExcelRowCollection.RowIndexToName(range.LastRowIndex);

				return new string[] { sheetPrefix + last, sheetPrefix + first + (first == last ? "" : ":." + last) };
			}

			#endregion Methods

		} // TableCellAddressComposer

		#endregion Class TableCellAddresComposer

		#region Class TableCellAddressParser

		/// <summary>
		/// Splits an address of the form sheet.cell or sheet.cell:.cell into a sheet name and two
		/// cell names, with '$' markers removed.
		/// </summary>
		protected class TableCellAddressParser
		{
			#region Fields

			private string sheetName;
			private string topLeftCell;
			private string bottomRightCell;

			/// <summary>
			/// Shared cursor into input; each parse step starts where the previous one stopped.
			/// </summary>
			private int index;
			private string input;

			#endregion Fields

			#region Constructors

			public TableCellAddressParser(string input)
				: this(input, '.')
			{ }

			public TableCellAddressParser(string input, char endChar)
			{
				this.input = input;
				this.sheetName = this.ParseSheetName(endChar);
				this.topLeftCell = this.ParseCellAddress(endChar);
				// Skips the sheet part of the second cell and discards its value. For "S.A1:.B2",
				// the first cell stops after ':' at index 5, this call hits '.' at once and
				// returns "", and the next call reads "B2". For "S.A1", the cursor is already at
				// the end, so the second cell becomes null.
				this.ParseSheetName(endChar);
				this.bottomRightCell = this.ParseCellAddress(endChar);
			}

			#endregion Constructors

			#region Properties

			public string SheetName
			{
				get { return this.sheetName; }
			}

			public string TopLeftCell
			{
				get { return this.topLeftCell; }
			}

			/// <summary>
			/// Falls back to the top-left cell when the address held only one cell.
			/// </summary>
			public string BottomRightCell
			{
				get
				{
					if (this.bottomRightCell != null)
						return this.bottomRightCell;
					else
						return this.topLeftCell;
				}
			}

			#endregion Properties

			#region Methods

			private string ParseSheetName(char endChar)
			{
				return OdsDirector.ParseSheetName(this.input, endChar, ref this.index);
			}

			private string ParseCellAddress(char endChar)
			{
				// A null result, rather than an empty one, is what tells BottomRightCell that no
				// second cell exists.
				if (this.index == this.input.Length)
					return null;
				if (this.input[this.index] == endChar)
					this.index++;

				var sb = new StringBuilder(4);

				while (this.index < this.input.Length)
				{
					char c = this.input[index];

					// Stops at '.' or ':' whatever endChar is, and consumes that separator.
					if (c == '.' || c == ':')
					{
						index++;
						break;
					}

					if (c != '$')
						sb.Append(c);

					index++;
				}

				return sb.ToString();
			}

			#endregion Methods

		} // TableCellAddressParser

		#endregion Class TableCellAddressParser

		#region Class StyleFamily

		protected enum StyleFamily : int
		{
			Unknown = -1,
			Table = 0,
			TableColumn = 1,
			TableRow = 2,
			TableCell = 3,
		}

		#endregion Class StyleFamily

		#region Methods

		/// <summary>
		/// Reads a sheet name starting at index and skips one leading '$'. A quote outside quotes
		/// opens quoting, a doubled quote inside quotes yields one quote, and a single quote closes
		/// quoting; quote marks themselves are not added. An unquoted endChar stops the loop
		/// without being consumed. For example, "'a.b'.C1" returns "a.b" and leaves index at 5.
		/// </summary>
		protected static string ParseSheetName(string input, char endChar, ref int index)
		{
			// At the end of input the result is "", which the parser's second sheet step relies
			// on.
			if (index == input.Length)
				return "";
			if (input[index] == '$')
				index++;

			var sb = new StringBuilder(input.Length);

			bool isInQuotes = false;
			while (index < input.Length)
			{
				char c = input[index];

				if (c == '\'')
				{
					if (!isInQuotes)
					{
						isInQuotes = true;
					}
					else if (index + 1 < input.Length)
					{
						if (input[index + 1] == '\'')
						{
							index++;
							sb.Append(input[index]);
						}
						else
						{
							isInQuotes = false;
						}
					}
				}
				else if (c == endChar && !isInQuotes)
				{
					break;
				}
				else
				{
					sb.Append(c);
				}

				index++;
			}

			return sb.ToString();
		}

		protected static string ConvertStyleFamilyEnumToString(StyleFamily styleFamily)
		{
			switch (styleFamily)
			{
				case StyleFamily.Table:
					return "table";
				case StyleFamily.TableColumn:
					return "table-column";
				case StyleFamily.TableRow:
					return "table-row";
				case StyleFamily.TableCell:
					return "table-cell";
				default:
					// Unknown and any other value have no ODS name, so writing one throws.
					throw new SpreadsheetException("Error: Unknown style family type!");
			}
		}

		/// <summary>
		/// Any name that does not match, including null, maps to StyleFamily.Unknown instead of
		/// throwing.
		/// </summary>
		protected static StyleFamily GetStyleFamilyEnum(string styleFamily)
		{
			switch (styleFamily)
			{
				case "table":
					return StyleFamily.Table;
				case "table-column":
					return StyleFamily.TableColumn;
				case "table-row":
					return StyleFamily.TableRow;
				case "table-cell":
					return StyleFamily.TableCell;
				default:
					return StyleFamily.Unknown;
			}
		}

		#endregion Methods

	} // OdsDirector

	#endregion OdsDirector
}
