using System.Collections;
using System.IO;

namespace GemBox.Spreadsheet
{
    /// <summary>Base of the XLSX read and write directors: the package, the workbook, and the OOXML part names.</summary>
    internal abstract class XlsxDirector
    {
        protected readonly PackageBuilderBase builder;
        protected readonly ExcelFile excelFile;

        protected XlsxDirector(PackageBuilderBase builder, ExcelFile excelFile)
        {
            this.builder = builder;
            this.excelFile = excelFile;
        }

        public abstract void Construct();

        /// <summary>Excel's default column width (8.43 characters) in 1/256 of a character.</summary>
        protected readonly int defaultColumnWidth = 2340;

        public const string ContentTypes = "/[Content_Types].xml";
        public const string xlDirectoryPath = "/xl/";
        public const string workbookXmlPath = "/xl/workbook.xml";
        public const string stylesXmlPath = "/xl/styles.xml";
        public const string sharedStringsXmlPath = "/xl/sharedStrings.xml";
        public const string drawingXmlPath = "/xl/drawings/";
        public const string mediaPath = "/xl/media/";
        public const string appXmlPath = "/docProps/app.xml";
        public const string coreXmlPath = "/docProps/core.xml";
        public const string customXmlPath = "/docProps/custom.xml";
        public const string appXmlResourcePath = ".OpenXml.Template.app.xml";
        public const string coreXmlResourcePath = ".OpenXml.Template.core.xml";
        public const string customXmlResourcePath = ".OpenXml.Template.custom.xml";

        public const string workbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        public const string worksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        public const string stylesXmlContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        public const string stringsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        public const string commentContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        public const string calcChainContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.calcChain+xml";
        public const string drawingContentType = "application/vnd.openxmlformats-officedocument.drawing+xml";
        public const string vmlDrawingContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";
        public const string chartsContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        public const string appXmlContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        public const string coreXmlContentType = "application/vnd.openxmlformats-package.core-properties+xml";
        public const string customXmlContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";

        public const string relationshipsSchema = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        public const string sheetRelationshipSchema = relationshipsSchema + "/worksheet";
        public const string charsheetRelType = relationshipsSchema + "/chartsheet";
        public const string stringsSchema = relationshipsSchema + "/sharedStrings";
        public const string drawingRelationshipSchema = relationshipsSchema + "/drawing";
        public const string vmlDrawingRelationshipSchema = relationshipsSchema + "/vmlDrawing";
        public const string commentsRelationshipSchema = relationshipsSchema + "/comments";
        public const string hyperlinkRelationshipSchema = relationshipsSchema + "/hyperlink";
        public const string imageRelationshipSchema = relationshipsSchema + "/image";
        public const string appXmlSchemaType = relationshipsSchema + "/extended-properties";
        public const string coreXmlSchemaType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
        public const string customXmlSchemaType = relationshipsSchema + "/custom-properties";

        public const string xmlnsMainSchema = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        public const string xmlnsExcelSchema = "urn:schemas-microsoft-com:office:excel";
        public const string xmlnsOfficeSchema = "urn:schemas-microsoft-com:office:office";
        public const string xmlnsVmlSchema = "urn:schemas-microsoft-com:vml";
        public const string xmlnsDrawingMainSchema = "http://schemas.openxmlformats.org/drawingml/2006/main";
        public const string xmlnsSpreadsheetDrawingSchema = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

        /// <summary>The core-properties part the package's root relationships name (docProps/core.xml by default).</summary>
        public static string GetCoreXmlPath(PackageBuilderBase package)
        {
            var rels = new SpreadsheetRelationshipCollection();
            rels.LoadRels(string.Empty, package);
            var target = rels.GetFirstVisibleOccurrencePath(coreXmlSchemaType);
            return target == null ? coreXmlPath : "/" + target.TrimStart('/');
        }
    }

    /// <summary>
    /// An OPC package as the directors see it: <see cref="Parts"/> maps each part path ("/xl/workbook.xml")
    /// to its content type; parts are read with GetPart and written with CreatePart.
    /// </summary>
    internal abstract class PackageBuilderBase : System.IDisposable
    {
        public Hashtable Parts { get; } = new Hashtable();

        public abstract Stream GetPart(string path);

        /// <summary>A stream for a new part; the part is stored when the stream is closed.</summary>
        public abstract Stream CreatePart(string path, string contentType);

        public virtual void Dispose() { }
    }
}
