/*
 * Resolves the workbook part of an external formula reference through the package's external
 * reference list.
 */
using System.Globalization;

namespace GemBox.Spreadsheet.OpenXml
{
	internal sealed class OpenXmlExcelReferenceReadContext : ExcelReferenceReadContext
	{
		private readonly ReadContext packageContext;

		internal OpenXmlExcelReferenceReadContext(ReadContext packageContext)
		{
			this.packageContext = packageContext;
		}

		/// <summary>
		/// A numeric name is treated as an index, so "1" becomes
		/// packageContext.ExternalReferences[1]; any non-numeric name is returned unchanged.
		/// </summary>
		protected override string ConvertExternalWorkbookName(string externalWorkbookName)
		{
			if (int.TryParse(externalWorkbookName, NumberStyles.Integer, CultureInfo.InvariantCulture, out int externalReferenceIndex))
				return packageContext.ExternalReferences[externalReferenceIndex];
			else
				return externalWorkbookName;
		}
	}
}
