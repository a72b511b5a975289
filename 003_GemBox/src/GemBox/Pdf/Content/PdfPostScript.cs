/*
 * Represents a PostScript external object backed by a stream dictionary. The static constructor
 * registers a factory that wraps dictionaries as this type; Create builds a fresh stream and
 * Initialize sets its subtype to PS. It has zero size and no transform adjustment, and drawing
 * adds a group holding a form element that references it with the given transform.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfPostScript : PdfExternalObject
	{
		static PdfPostScript()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary<PdfPostScript>(dictionary => new PdfPostScript(dictionary)));
		}

		private PdfPostScript(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static PdfPostScript Create()
		{
			var postScript = new PdfPostScript(PdfStream.Create().Dictionary);
			postScript.Initialize();
			return postScript;
		}

		internal override void Initialize()
		{
			base.Initialize();

			Subtype = PdfObjectType.PS;
		}

		internal override string ResourceNamePrefix => "Ps";

		internal override PdfObjectType Subtype
		{
			get => this.GetSubtypeValue(true, false, PdfObjectType.PS);
			set => this.SetSubtypeValue(value, true, false, PdfObjectType.PS);
		}

		private protected override PdfSize ContentObjectSize => new PdfSize(0, 0);

		// Empty.
		private protected override void ContentObjectAdjustTransform(ref PdfMatrix transform) { }

		private protected override void ContentObjectDraw(PdfContentGroup content, ref PdfMatrix transform)
		{
			var element = content.Elements.AddGroup().Elements.AddForm(this, PdfContentFormatData.Initial);
			element.transform = transform;
		}
	}
}
