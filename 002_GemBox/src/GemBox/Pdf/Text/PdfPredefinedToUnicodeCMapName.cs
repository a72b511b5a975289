/*
 * Lists the predefined CMaps for the GB1, CNS1, Japan1 and Korea1 collections, numbered 1 to 4.
 * Each has its PostScriptName and a file path in a different zip resource from the encoding CMaps;
 * Unknown, value 0, has neither.
 */
namespace GemBox.Pdf.Text
{
	internal enum PdfPredefinedToUnicodeCMapName
	{
		[PostScriptName(null)]
		Unknown = 0,
		[PostScriptName("Adobe-GB1-UCS2")]
		[ResourceLocation("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-GB1-UCS2")]
		Adobe_GB1_UCS2 = 1,
		[PostScriptName("Adobe-CNS1-UCS2")]
		[ResourceLocation("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-CNS1-UCS2")]
		Adobe_CNS1_UCS2 = 2,
		[PostScriptName("Adobe-Japan1-UCS2")]
		[ResourceLocation("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Japan1-UCS2")]
		Adobe_Japan1_UCS2 = 3,
		[PostScriptName("Adobe-Korea1-UCS2")]
		[ResourceLocation("GemBox.Pdf.Resources.mapping-resources-pdf-master.zip", "pdf2unicode/Adobe-Korea1-UCS2")]
		Adobe_Korea1_UCS2 = 4
	}
}
