/*
 * Static descriptors for the parts of a binary spreadsheet package. Each descriptor pairs a name,
 * a content type, a relationship type, a default part path and attribute flags, and Define builds
 * it. All eight parts are InternalOnly. The workbook, calculation chain, shared strings and styles
 * parts are also Unique, while the worksheet, chartsheet, comments and binary index parts are not,
 * so a package can hold several of those. The read and write directors look these descriptors up
 * when they locate or emit parts.
 */
using GemBox.OpenXml.IO.Packaging;


namespace GemBox.Spreadsheet.Xlsb
{
    #region SpreadsheetBinaryPartTypes

    internal class SpreadsheetBinaryPartTypes
    {
        /// <summary>
        /// Name of the top-level directory that holds the workbook parts in the package.
        /// </summary>
        public const string MainDirectory = "xl";

		/// <summary>
		/// Protected so that derived classes can declare more part types through the same factory
		/// as the fields below.
		/// </summary>
		protected static BinaryPartType Define(string name, string contentType,
			string sourceRelationship, string commonPath, PackagePartTypeAttributes attributes)
		{
			return new BinaryPartType(name, contentType, sourceRelationship, commonPath, attributes);
		}

        #region Binary Path Parts

        /// <summary>
        /// The read director finds the workbook by scanning part content types for exactly this
        /// content type string, not by this path, so the two must stay equal.
        /// </summary>
        public static readonly BinaryPartType Workbook = Define
			(
				"Workbook",
				"application/vnd.ms-excel.sheet.binary.macroEnabled.main",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument",
                "/xl/workbook.bin",
				PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique
			);

        /// <summary>
        /// The path is a shared default for every worksheet. Without the Unique flag, several
        /// worksheet parts can coexist.
        /// </summary>
        public static readonly BinaryPartType Worksheet = Define
            (
                "Worksheet",
                "application/vnd.ms-excel.worksheet",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet",
                "/xl/worksheets/sheet.bin",
                PackagePartTypeAttributes.InternalOnly
            );

        public static readonly BinaryPartType CalculationChain = Define
            (
                "CalculationChain",
                "application/vnd.ms-excel.calcChain",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/calcChain",
                "/xl/calcChain.bin",
                PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique
            );

        public static readonly BinaryPartType Chartsheet = Define
            (
                "Chartsheet",
                "application/vnd.ms-excel.chartsheet",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet",
                "/xl/chartsheets/sheet.bin",
                PackagePartTypeAttributes.InternalOnly
            );

        /// <summary>
        /// When no part exists at this path, the read director tries "/sharedStrings.bin" at the
        /// package root. If that is also missing, it skips shared strings.
        /// </summary>
        public static readonly BinaryPartType SharedStringTable = Define
            (
                "SharedStringTable",
                "application/vnd.ms-excel.sharedStrings",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings",
                "/xl/sharedStrings.bin",
                PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique
            );

        public static readonly BinaryPartType Styles = Define
            (
                "Styles",
                "application/vnd.ms-excel.styles",
                "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles",
                "/xl/styles.bin",
                PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique
            );

		public static readonly BinaryPartType Comments = Define
			(
				"Comments",
				"application/vnd.ms-excel.comments",
				"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments",
				"/xl/comments.bin",
				PackagePartTypeAttributes.InternalOnly
			);

		public static readonly BinaryPartType BinaryIndex = Define
			(
				"BinaryIndex",
				"application/vnd.ms-excel.binIndexWs",
				"http://schemas.microsoft.com/office/2006/relationships/xlBinaryIndex",
				"/xlworksheets/binaryIndex.bin",
				PackagePartTypeAttributes.InternalOnly
			);

        #endregion
    }

    #endregion
}
