/// <summary>
/// Handles the font entry of a graphics state resource. ApplyTextFont copies the state's font and
/// size onto a content stream. GetFontOperand and SetFontOperand convert between a content format's
/// text font and a two-element array holding the font's owning container and its size. Equals2 and
/// GetHashCode2 compare such arrays by their first element and by a shared comparer on the size, so
/// equal entries hash alike.
/// </summary>
internal sealed class FontResourceHandler:ContentFormatHandler
{
	#region Public properties

	public PdfEntryDescriptor Key => GraphicsStateResource.FontKey;

	#endregion


	#region Public methods

	public void ApplyTextFont(ContentStream stream, GraphicsStateResource state)
	{
		global::GemBox.Pdf.Content.Text.PdfBasicFont font;
		double fontSize;

		state.Font(out font, out fontSize);
		
		GraphicsStateExtensions.SetFont(stream, font, fontSize, true);
	}

	#endregion

	#region Operand handling

	public global::GemBox.Pdf.Objects.PdfBasicObject GetFontOperand(global::GemBox.Pdf.Content.PdfContentFormat contentFormat)
	{
		global::GemBox.Pdf.Content.Text.PdfBasicFont font;
		double fontSize;

		font = contentFormat.Text.GetFont(out fontSize);
		if (font != null)
		{
			global::GemBox.Pdf.Objects.PdfArray array = global::GemBox.Pdf.Objects.PdfArray.Create(2);
			array.Add(font.EnsureSource().GetOwningContainer());
			array.Add(global::GemBox.Pdf.Objects.PdfNumber.Create(fontSize));
			return array;
		}
		// With no font set there is no operand, so callers get null instead of an array.
		return null;
	}

	public void SetFontOperand(global::GemBox.Pdf.Content.PdfContentFormat contentFormat, global::GemBox.Pdf.Objects.PdfBasicObject basicObject)
	{
		global::GemBox.Pdf.Objects.PdfArray array = (global::GemBox.Pdf.Objects.PdfArray)basicObject;
		// Expects element 0 to be an indirect object wrapping the font dictionary; the size is
		// resolved to a direct number before use.
		contentFormat.Text.SetFont(global::GemBox.Pdf.Content.Text.PdfBasicFont.FromDictionary((global::GemBox.Pdf.Objects.PdfDictionary)((global::GemBox.Pdf.Objects.PdfIndirectObject)array[0]).Value), ((global::GemBox.Pdf.Objects.PdfNumber)array[1].ResolveDirect()).Value);
	}

	public bool Equals2(global::GemBox.Pdf.Objects.PdfBasicObject v1, global::GemBox.Pdf.Objects.PdfBasicObject v2)
	{
		return Equals2((global::GemBox.Pdf.Objects.PdfArray)v1, (global::GemBox.Pdf.Objects.PdfArray)v2);
	}

	public int GetHashCode2(global::GemBox.Pdf.Objects.PdfBasicObject obj)
	{
		global::GemBox.Pdf.Objects.PdfArray array = (global::GemBox.Pdf.Objects.PdfArray)obj;
		return System.HashCode.Combine(((global::GemBox.Pdf.Objects.PdfIndirectObject)array[0]).GetHashCode(), Comparers.Comparer2.GetHashCode(((global::GemBox.Pdf.Objects.PdfNumber)array[1]).Value));
	}

	private static bool Equals2(global::GemBox.Pdf.Objects.PdfArray v1, global::GemBox.Pdf.Objects.PdfArray v2)
	{
		// First elements are compared with ==, and sizes go through the same comparer that
		// GetHashCode2 uses.
		return v1[0] == v2[0] && Comparers.Comparer2.Equals(((global::GemBox.Pdf.Objects.PdfNumber)v1[1]).Value, ((global::GemBox.Pdf.Objects.PdfNumber)v2[1]).Value);
	}

	#endregion
}
