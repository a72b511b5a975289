/*
 * Lets the debugger show an indirect object's value; reading it may load the object.
 */
namespace GemBox.Pdf.Objects;

internal sealed class PdfIndirectObjectDebugView
{
	private readonly PdfIndirectObject indirect;

	public PdfIndirectObjectDebugView(PdfIndirectObject indirect)
	{
		this.indirect = indirect;
	}

	public PdfBasicObject? Value => indirect.Value;
}
