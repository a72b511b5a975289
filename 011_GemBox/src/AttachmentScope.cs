/*
 * Links a set of annotations to a document for the life of a using block. The constructor makes
 * the scope the document's active scope. Attach records each annotation and points its OwnerPage
 * at the scope. Dispose clears the document's active scope, then resets each recorded annotation's
 * cached appearance and owner.
 */
using System;
using System.Collections.Generic;

internal sealed class AttachmentScope : IDisposable
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PdfDocument document;

	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly List<PdfAnnotation> annotations = new List<PdfAnnotation>();

	public AttachmentScope(PdfDocument document)
	{
		this.document = document;
		this.document.ActiveScope = this;
	}

	public void Attach(PdfAnnotation annotation)
	{
		this.annotations.Add(annotation);
		annotation.OwnerPage = this;
	}

	public void Dispose()
	{
		// The document field is nulled below, so a second Dispose returns here and the cleanup
		// runs only once.
		if (this.document == null)
			return;

		this.document.ActiveScope = null;
		this.document = null;

		foreach (var item in this.annotations)
		{
			item.CachedAppearance = null;
			item.OwnerPage = null;
		}

		this.annotations.Clear();
	}
}
