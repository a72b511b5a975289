/*
 * Tracks the element collection and transform currently being written. Enter switches to a group's
 * elements and resets the transform to identity. Leave climbs back to the parent group and
 * restores its elements and transform, so each Enter needs a matching Leave.
 */
using System;
using System.Diagnostics;

using GemBox.Pdf;
using GemBox.Pdf.Content;

#nullable enable

internal abstract class ContentWriterBase : PdfDocumentSource
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected Type3ContentKind contentKind;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected PdfMatrix transform;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected PdfContentElementCollection elements;

	protected ContentWriterBase(PdfDocument document, TextAppearance appearance, PdfContentElementCollection elements)
		: base(document, appearance)
	{
		this.elements = elements;
	}

	protected void Enter(PdfContentGroup group)
	{
		elements = group.Elements;
		transform = PdfMatrix.Identity;
	}

	protected PdfContentGroup Leave()
	{
		var result = elements.ParentGroup;
		elements = result.ElementsCore;
		transform = result.TransformMatrix;
		return result;
	}
}
