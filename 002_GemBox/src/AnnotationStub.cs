/*
 * Wraps a PDF annotation dictionary of any subtype. The static constructor registers a factory
 * that builds instances from dictionaries. AnnotationType comes from the Subtype entry.
 */
using System;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

internal sealed class AnnotationStub : PdfAnnotation
{
	PdfAppearance appearance;

	static AnnotationStub()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<AnnotationStub>(dictionary => new AnnotationStub(dictionary)));
	}

	AnnotationStub(PdfDictionary dictionary) : base(dictionary)
	{
	}

	private protected override void SetRectangle(PdfRectangle rectangle)
	{
		throw new InvalidOperationException();
	}

	public override PdfAnnotationType AnnotationType => GetAnnotationType(Subtype);

	private protected override PdfAppearance Appearance()
	{
		// Created on the first call and cached in the field, so later calls return the same
		// object.
		return appearance ??= new GenericAppearance(this);
	}

	internal override PdfAnnotation CreateCopy(PdfRectangle rectangle)
	{
		return null;
	}
}
