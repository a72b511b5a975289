/*
 * Describes one dictionary entry by its key and PDF version; PDF 2.0 entries report IsVersion2.
 */
namespace GemBox.Pdf.Objects
{
	internal sealed class PdfDictionaryEntryInfo : PdfValueInfo
	{
		#region Properties

		public PdfName Key
		{
			get;
		}

		public PdfVersion PdfVersion
		{
			get;
		}

		protected override bool IsVersion2
		{
			get => PdfVersion == PdfVersion.PDF_2_0;
		}

		#endregion
	}
}
