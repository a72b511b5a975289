/// <summary>
/// Form field reporting an Unknown type; a static constructor registers a factory that wraps a
/// dictionary in it, and it creates no annotation.
/// </summary>
internal sealed class UnknownPdfField : GemBox.Pdf.Forms.PdfField
{
	static UnknownPdfField()
	{
		GemBox.Pdf.Objects.PdfBasicCollection.Register(
			ReflectionHelper.CreateFactory<UnknownPdfField>(
				d => new UnknownPdfField(d)
			)
		);
	}

	internal UnknownPdfField(GemBox.Pdf.Objects.PdfDictionary dictionary) : base(dictionary)
	{
	}

	public override GemBox.Pdf.Forms.PdfFieldType FieldType
	{
		get
		{
			return GemBox.Pdf.Forms.PdfFieldType.Unknown;
		}
	}

	private protected override GemBox.Pdf.Annotations.PdfAppearance GetAppearance()
	{
		// Built on the first request, then reused from the cached field.
		return appearance ?? (appearance = new FieldAppearance(this));
	}

	internal override GemBox.Pdf.Annotations.PdfAnnotation CreateAnnotation(GemBox.Pdf.PdfRectangle mediaBox)
	{
		return null;
	}
}
