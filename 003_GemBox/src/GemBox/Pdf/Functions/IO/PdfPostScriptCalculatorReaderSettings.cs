/*
 * Reader settings that pass one new ByteArrayRefBuilder as both of the base's first two buffer
 * arguments, making them one shared buffer.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Functions.IO
{
	sealed internal class PdfPostScriptCalculatorReaderSettings : PdfReaderSettings
	{
		internal PdfPostScriptCalculatorReaderSettings() : this(new ByteArrayRefBuilder())
		{
		}

		private PdfPostScriptCalculatorReaderSettings(ByteArrayRefBuilder nameBuffer) : base(nameBuffer, nameBuffer, true, true, true, false, false, null)
		{
		}
	}
}
