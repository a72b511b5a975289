/*
 * Writes graphics state and a transform into a content writer. The constructor canonicalizes the
 * given graphics-state actions into a dictionary keyed with DictionaryComparer. ApplyTransform
 * first writes any pending state changes for the appearance and then concatenates the matrix.
 */
using System.Collections.Generic;
using GemBox.Pdf;
using GemBox.Pdf.Content;

internal sealed class TransformedResource : PdfDocumentSource
{
	private readonly ContentWriter writer;
	private readonly bool optimize;
	private readonly IDictionary<GraphicsStateResource, GraphicsStateResource> resources = new Dictionary<GraphicsStateResource, GraphicsStateResource>(DictionaryComparer.Instance);

	internal TransformedResource(ContentWriter writer, bool optimize, ActionCollection actions, PdfDocument document) : base(document, null)
	{
		this.writer = writer;
		this.optimize = optimize;

		if (actions != null)
		{
			foreach (GraphicsStateResource resource in actions)
				GraphicsStateExtensions.Canonicalize(resources, resource);
		}
	}

	public void ApplyTransform(ref TextAppearance appearance, in PdfMatrix matrix)
	{
		// State changes are written before the matrix, so both are emitted in that order within
		// the content stream.
		GraphicsStateExtensions.ApplyChanges(this, ApplyScope.All, ref appearance, writer, optimize, resources);

		// An identity matrix writes nothing. Otherwise the arguments follow the PDF order a b c d
		// e f.
		if (!matrix.IsIdentity)
			writer.WriteTransform(matrix.scaleX, matrix.skewY, matrix.skewX, matrix.scaleY, matrix.offsetX, matrix.offsetY);
	}
}
