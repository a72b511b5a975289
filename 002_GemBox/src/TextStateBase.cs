/*
 * Base for text-state objects bound to a font-descriptor document whose dictionary they commit.
 * Complete resets the state, marks it finished and then commits the dictionary, in that order.
 * Subclasses supply the font, writing direction, width and decoding per character. The PDF/A level
 * is read from document metadata and is None when metadata is absent.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content.Text;

internal abstract class TextStateBase
{
	protected bool isActive;

	protected readonly FontDescriptor3 document;

	private bool finished = false;

	protected TextStateBase(FontDescriptor3 textReader)
	{
		document = textReader;
	}

	protected PdfALevel GetDocumentMetadataValue()
	{
		return ((PdfDocument)document.GetDictionary().Owner.Document).Metadata?.GetPdfALevel() ?? PdfALevel.None;
	}

	public bool IsFinished()
	{
		return finished;
	}

	private void SetFinished(bool value) => finished = value;

	public virtual void Complete()
	{
		ResetState();

		SetFinished(true);
		document.GetDictionary().Commit();
	}

	public abstract bool IsVertical();

	public abstract double GetWidth();

	public abstract PdfBasicFont DecodeCharacter(int input, Slice2<char> unicodeChars, bool linkCodePointToGlyph, out byte? nextInput, out byte byteLength, out int charLength, out bool charDefined);

	public abstract PdfBasicFont GetFont();

	public abstract void ResetState();
}
