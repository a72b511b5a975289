/*
 * An external PDF object kind backed by a stream dictionary, with a factory registered so parsed
 * dictionaries can be wrapped as this type. It reports zero size and applies no transform of its
 * own. Drawing adds an element through blom with the default text appearance, and Render builds a
 * fresh one-page document whose media box is the unit square mapped through the given matrix.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfExternalPage : PdfExternalObject
{
	static PdfExternalPage()
	{
		// Registration sits in the static constructor, so it runs before this type is first used.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary(static (PdfDictionary dictionary) => new PdfExternalPage(dictionary)));
	}

	private PdfExternalPage(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	internal static PdfExternalPage CreateNew()
	{
		PdfExternalPage page = new PdfExternalPage(PdfStream.Create().Dictionary);
		// Initialize sets the PS flag; pages created any other way must call it themselves.
		page.Initialize();
		return page;
	}

	internal override void Initialize()
	{
		base.Initialize();
		this.SetFlags(PdfObjectType.PS);
	}

	internal override string GetResourceName()
	{
		return ResourceStrings.ResolveString(1898330491);
	}

	internal override PdfObjectType GetFlags()
	{
		return ((PdfObject)this).GetOptionalFlagValue(true, false, PdfObjectType.PS);
	}

	internal override void SetFlags(PdfObjectType value)
	{
		((PdfObject)this).SetOptionalFlagValue(value, true, false, PdfObjectType.PS);
	}

	private protected override PdfVisualContentElement CreateVisualContent(PdfContent content, SaveOptions options)
	{
		return content.Elements.blom(this, TextAppearance.Default);
	}

	internal override PdfDocument Render(TextAppearance appearance, PdfMatrix transform, IPageContentProvider provider)
	{
		PdfDocument pdfDocument = new PdfDocument();
		PdfPage pdfPage = pdfDocument.Pages.Add();
		PdfRect rect = new PdfRect(0.0, 0.0, 1.0, 1.0);
		// The unit rectangle 0,0 to 1,1 is transformed, so a matrix scaling by 200 and 100 gives a
		// 200 by 100 media box.
		transform.TransformRect(ref rect);
		pdfPage.SetMediaBox(rect.left, rect.bottom, rect.Right, rect.Top);
		return pdfDocument;
	}

	private protected override PdfSize GetSize()
	{
		return new PdfSize(0.0, 0.0);
	}

	private protected override void ApplyTransform(ref PdfMatrix matrix)
	{
	}

	private protected override void DrawTo(PdfContentGroup group, in PdfMatrix transform)
	{
		group.Elements.bloo().Elements.blom(this, TextAppearance.Default).TransformMatrix = transform;
	}
}
