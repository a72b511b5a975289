/*
 * Holds the settings and replaceable conversion callbacks for exporting a spreadsheet cell range
 * to HTML. Each constructor fixes the XmlDocument tied to the export and then fills every callback
 * slot with the matching DefaultHtmlExporter method, so a new options object is usable without
 * further setup. Callers can swap any single callback through its property and keep the defaults
 * for the rest. The node-producing callbacks receive this options object, which gives a
 * replacement access to the flags and to ExportingXmlDocument.
 */
using System.Xml;

namespace GemBox.Spreadsheet
{
	public class HtmlExporterOptions
	{
		#region Delegates

		/// <summary>
		/// The two string-returning callbacks work on a single cell and its position and do not
		/// receive the options object; the XmlNode-returning callbacks below all do.
		/// </summary>
		public delegate string CellValueToHtmlDelegate(ExcelCell cell, HtmlExportPosition position);
		public delegate string CellStyleToHtmlDelegate(ExcelCell cell, HtmlExportPosition position);
		public delegate XmlNode CellToHtmlDelegate(HtmlExporterOptions options, ExcelCell cell, HtmlExportPosition position);
		public delegate XmlNode RowNumberToHtmlDelegate(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex);
		public delegate XmlNode RowToHtmlDelegate(HtmlExporterOptions options, ExcelRow row, CellRange range, int htmlRowIndex);
		public delegate XmlNode ColumnLetterToHtmlDelegate(HtmlExporterOptions options, ExcelColumn column, int htmlColumnIndex);
		public delegate XmlNode ColumnLettersToHtmlDelegate(HtmlExporterOptions options, ExcelColumn startColumn, ExcelColumn endColumn);
		public delegate XmlNode TableToHtmlDelegate(HtmlExporterOptions options, CellRange range);
		/// <summary>
		/// Only this callback returns a whole XmlDocument rather than a single node, and it takes
		/// the range being exported.
		/// </summary>
		public delegate XmlDocument PageToHtmlDelegate(HtmlExporterOptions options, CellRange range);

		#endregion

		#region Private Fields

		private CellValueToHtmlDelegate methodCellValueToHtml;
		private CellStyleToHtmlDelegate methodCellStyleToHtml;
		private CellToHtmlDelegate methodCellToHtml;
		private RowNumberToHtmlDelegate methodRowNumberToHtml;
		private RowToHtmlDelegate methodRowToHtml;
		private ColumnLetterToHtmlDelegate methodColumnLetterToHtml;
		private ColumnLettersToHtmlDelegate methodColumnLettersToHtml;
		private TableToHtmlDelegate methodTableToHtml;
		private PageToHtmlDelegate methodPageToHtm;

		private bool showRowNumbers;
		private bool showColumnLetters;
		private bool calculateTableWidth;
		private bool exportHiddenRows;
		private bool exportHiddenColumns;
		private bool showGridLines;
		/// <summary>
		/// Set only by a constructor and exposed without a setter, so it stays the same document
		/// for the life of the options object.
		/// </summary>
		private XmlDocument exportingXmlDocument;

		#endregion

		#region Constructor

		/// <summary>
		/// Starts from a fresh, empty XmlDocument.
		/// </summary>
		public HtmlExporterOptions()
		{
			this.exportingXmlDocument = new XmlDocument();

			this.SetDefaultValues();
		}

		/// <summary>
		/// Stores the given document as passed, with no null check, then applies the same defaults
		/// as the parameterless constructor.
		/// </summary>
		public HtmlExporterOptions(XmlDocument exportingXmlDocument)
		{
			this.exportingXmlDocument = exportingXmlDocument;

			this.SetDefaultValues();
		}

		#endregion

		/// <summary>
		/// Assigns each of the nine callback slots its DefaultHtmlExporter counterpart; fields not
		/// set here keep their language defaults, so every boolean flag except grid lines starts
		/// false.
		/// </summary>
		private void SetDefaultValues()
		{
			this.methodCellValueToHtml = DefaultHtmlExporter.DefaultCellValueToHtml;
			this.methodCellStyleToHtml = DefaultHtmlExporter.DefaultCellStyleToHtml;
			this.methodCellToHtml = DefaultHtmlExporter.DefaultCellToHtml;
			this.methodRowNumberToHtml = DefaultHtmlExporter.DefaultRowNumberToHtml;
			this.methodRowToHtml = DefaultHtmlExporter.DefaultRowToHtml;
			this.methodColumnLetterToHtml = DefaultHtmlExporter.DefaultColumnLetterToHtml;
			this.methodColumnLettersToHtml = DefaultHtmlExporter.DefaultColumnLettersToHtml;
			this.methodTableToHtml = DefaultHtmlExporter.DefaultTableToHtml;
			this.methodPageToHtm = DefaultHtmlExporter.DefaultPageToHtml;

			// Grid lines are the only flag switched on by default.
			this.showGridLines = true;
		}

		#region Public Members

		/// <summary>
		/// These auto-properties are not touched by SetDefaultValues, so ExportPictures starts
		/// false and both picture paths start null.
		/// </summary>
		public bool ExportPictures
		{
			get;
			set;
		}

		public string PicturesDirectoryImgSrcPath
		{
			get;
			set;
		}

		public string PicturesDirectoryPath
		{
			get;
			set;
		}

		/// <summary>
		/// There is no setter; to export into a particular document, pass it to the constructor
		/// instead.
		/// </summary>
		public XmlDocument ExportingXmlDocument
		{
			get
			{
				return this.exportingXmlDocument;
			}
		}

		public bool ShowGridLines
		{
			get
			{
				return this.showGridLines;
			}
			set
			{
				this.showGridLines = value;
			}
		}

		public bool CalculateTableWidth
		{
			get
			{
				return this.calculateTableWidth;
			}
			set
			{
				this.calculateTableWidth = value;
			}
		}

		public bool ExportHiddenRows
		{
			get
			{
				return this.exportHiddenRows;
			}
			set
			{
				this.exportHiddenRows = value;
			}
		}

		public bool ExportHiddenColumns
		{
			get
			{
				return this.exportHiddenColumns;
			}
			set
			{
				this.exportHiddenColumns = value;
			}
		}

		public bool ShowRowNumbers
		{
			get
			{
				return this.showRowNumbers;
			}
			set
			{
				this.showRowNumbers = value;
			}
		}

		public bool ShowColumnLetters
		{
			get
			{
				return this.showColumnLetters;
			}
			set
			{
				this.showColumnLetters = value;
			}
		}

		/// <summary>
		/// Each callback property reads and writes its backing field directly, with no null or
		/// other check on the new value.
		/// </summary>
		public CellValueToHtmlDelegate MethodCellValueToHtml
		{
			get
			{
				return this.methodCellValueToHtml;
			}
			set
			{
				this.methodCellValueToHtml = value;
			}
		}

		public CellStyleToHtmlDelegate MethodCellStyleToHtml
		{
			get
			{
				return this.methodCellStyleToHtml;
			}
			set
			{
				this.methodCellStyleToHtml = value;
			}
		}

		public CellToHtmlDelegate MethodCellToHtml
		{
			get
			{
				return this.methodCellToHtml;
			}
			set
			{
				this.methodCellToHtml = value;
			}
		}

		public RowNumberToHtmlDelegate MethodRowNumberToHtml
		{
			get
			{
				return this.methodRowNumberToHtml;
			}
			set
			{
				this.methodRowNumberToHtml = value;
			}
		}

		public RowToHtmlDelegate MethodRowToHtml
		{
			get
			{
				return this.methodRowToHtml;
			}
			set
			{
				this.methodRowToHtml = value;
			}
		}

		public ColumnLetterToHtmlDelegate MethodColumnLetterToHtml
		{
			get
			{
				return this.methodColumnLetterToHtml;
			}
			set
			{
				this.methodColumnLetterToHtml = value;
			}
		}

		public ColumnLettersToHtmlDelegate MethodColumnLettersToHtml
		{
			get
			{
				return this.methodColumnLettersToHtml;
			}
			set
			{
				this.methodColumnLettersToHtml = value;
			}
		}

		public TableToHtmlDelegate MethodTableToHtml
		{
			get
			{
				return this.methodTableToHtml;
			}
			set
			{
				this.methodTableToHtml = value;
			}
		}

		public PageToHtmlDelegate MethodPageToHtml
		{
			get
			{
				return this.methodPageToHtm;
			}
			set
			{
				this.methodPageToHtm = value;
			}
		}

		#endregion

	}
}
