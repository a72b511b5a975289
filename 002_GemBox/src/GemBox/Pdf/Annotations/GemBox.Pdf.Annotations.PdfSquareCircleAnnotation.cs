/*
 * Represents square and circle markup annotations with one class; the concrete type is read from
 * the dictionary on load or passed in on creation. The static constructor defines the entry that
 * holds the rectangle difference and registers the factory that wraps loaded dictionaries.
 * BoundsPadding reads and writes that entry as padding, while the obsolete RectangleDifference
 * writes a raw rectangle to the same entry. The appearance is created lazily and cached.
 * CreateInstance and CopyPropertiesFrom together clone an annotation: base properties first, then
 * description and padding.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

public sealed class PdfSquareCircleAnnotation : PdfMarkupAnnotation
{
	/// <summary>
	/// Describes the optional array entry, from PDF 1.5, that holds the difference between the
	/// annotation rectangle and the drawn shape.
	/// </summary>
	private static readonly PdfPropertyInfo RectangleDifferenceEntry;

	private readonly PdfAnnotationType annotationType;

	private PdfSquareCircleAppearance appearance;

	static PdfSquareCircleAnnotation()
	{
		RectangleDifferenceEntry = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168147), PdfObjectType.Array, 410, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
		// The factory reads the annotation type from each dictionary, so both square and circle
		// dictionaries load as this class.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSquareCircleAnnotation>(dictionary => new PdfSquareCircleAnnotation(dictionary, PdfAnnotation.ReadAnnotationType(dictionary))));
	}

	[Obsolete("Use BoundsPadding property instead.")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public PdfRectangle RectangleDifference {
		set
		{
			// A null value writes null to the entry.
			Entries.SetEntry(RectangleDifferenceEntry, (value != null) ? value.Source.GetWritable(false) : null);
		}
	}

	public PdfPadding BoundsPadding {
		get
		{
			return GetPadding(RectangleDifferenceEntry);
		}
		set
		{
			SetPadding(RectangleDifferenceEntry, value, false);
		}
	}

	private PdfSquareCircleAnnotation(PdfDictionary dictionary, PdfAnnotationType type)
		: base(dictionary)
	{
		annotationType = type;
	}

	internal static PdfSquareCircleAnnotation CreateSquareCircle(PdfRectangle bounds, PdfAnnotationType type)
	{
		var pdfSquareCircleAnnotation = new PdfSquareCircleAnnotation(PdfDictionary.Create(), type);
		// The constructor keeps the type only in a field, so it must also be written into the new
		// dictionary.
		pdfSquareCircleAnnotation.SetAnnotationType(type);
		pdfSquareCircleAnnotation.InitializeBounds(bounds);
		return pdfSquareCircleAnnotation;
	}

	private protected override void InitializeBounds(PdfRectangle bounds)
	{
		SetBounds(bounds);
	}

	public override PdfAnnotationType AnnotationType => annotationType;

	/// <summary>
	/// Created on first access and reused afterward.
	/// </summary>
	public PdfSquareCircleAppearance Appearance => appearance ?? (appearance = new PdfSquareCircleAppearance(this));

	[global::System.Runtime.CompilerServices.SpecialName]
	private protected override PdfAppearance GetAppearance()
	{
		return Appearance;
	}

	public string Description {
		get
		{
			return GetContents();
		}
		set
		{
			SetContents(value);
		}
	}

	internal override PdfAnnotation CreateInstance(PdfRectangle bounds)
	{
		return CreateSquareCircle(bounds, AnnotationType);
	}

	internal override void CopyPropertiesFrom(PdfAnnotation source)
	{
		base.CopyPropertiesFrom(source);
		// The cast throws InvalidCastException when the source is not a square or circle
		// annotation.
		CopyPropertiesFrom((PdfSquareCircleAnnotation)source);
	}

	private void CopyPropertiesFrom(PdfSquareCircleAnnotation source)
	{
		Description = source.Description;
		BoundsPadding = source.BoundsPadding;
	}
}
