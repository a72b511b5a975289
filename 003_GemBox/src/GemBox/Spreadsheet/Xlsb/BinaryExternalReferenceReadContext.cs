/*
 * Turns a workbook name in a parsed reference into a real name when the name is a numeric index
 * into the XTI table. Example: "2" selects Xtis[2], and that entry's supporting link decides the
 * result. Same or self links give ExternalReferences[0]; a book source link gives the name mapped
 * for that record. Non-numeric names and other link kinds are returned unchanged.
 */
using System.Globalization;
using GemBox.Spreadsheet.Xlsb.Records;

namespace GemBox.Spreadsheet.Xlsb
{
	internal class BinaryExternalReferenceReadContext : ExcelReferenceReadContext
	{
		private readonly XlsbReadContext packageContext;

		internal BinaryExternalReferenceReadContext(XlsbReadContext packageContext)
		{
			this.packageContext = packageContext;
		}

		protected override string ConvertExternalWorkbookName(string externalWorkbookName)
		{
			int indexInReferenceTable;
			if (int.TryParse(externalWorkbookName, NumberStyles.Integer, CultureInfo.InvariantCulture, out indexInReferenceTable))
			{
				var extRef = packageContext.ReferenceReadingContext.ExternSheet.Xtis[indexInReferenceTable];
				var supLink = packageContext.ReferenceReadingContext.SupportingLinks[(int)extRef.ExternalLink];
				switch (supLink.SupRecord)
				{
					case BrtSupSame _:
					case BrtSupSelf _:
						return packageContext.ExternalReferences[0];
					case BrtSupBookSrc brtSupBook:
						return this.packageContext.ReferenceReadingContext.ExternalReferences[brtSupBook];
				}
			}
			return externalWorkbookName;
		}
	}
}
