/*
 * Wraps a PDF dictionary as a caret markup annotation. Instances come either from the converter
 * registered in the static constructor, for existing dictionaries, or from CreateWithBounds, which
 * fills an empty dictionary with the type and bounds. The appearance object is created on first
 * access and then reused. Setting Intent also recolors that appearance. Copying runs the base
 * InitializeFrom first and then the caret-specific values.
 */
namespace GemBox.Pdf.Annotations;

using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents the PDF caret annotation.
/// </summary>
public sealed class PdfCaretAnnotation : PdfMarkupAnnotation
{
	private PdfCaretAppearance? appearance;
	private readonly PdfAnnotationType annotationType;

	#region Constructors

	private PdfCaretAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
		// The type is fixed here, so AnnotationType never has to read it back from the dictionary.
		this.annotationType = PdfAnnotationType.Caret;
	}

	internal static PdfCaretAnnotation CreateWithBounds(PdfRectangle bounds)
	{
		// A new, empty dictionary is filled only by InitializeWithBounds; CreateAnnotation uses
		// this path when copying.
		var annotation = new PdfCaretAnnotation(PdfDictionary.Create());
		annotation.InitializeWithBounds(bounds);

		return annotation;
	}

	private protected override void InitializeWithBounds(PdfRectangle bounds)
	{
		this.SetAnnotationType(PdfAnnotationType.Caret);
		this.SetBounds(bounds);
	}

	#endregion

	#region Public properties

	/// <summary>
	/// The annotation type. It is always PdfAnnotationType.Caret.
	/// </summary>
	public override PdfAnnotationType AnnotationType => this.annotationType;

	/// <summary>
	/// Gets the appearance of the annotation.
	/// </summary>
	public new PdfCaretAppearance Appearance => this.appearance ??= new PdfCaretAppearance(this);

	[System.Runtime.CompilerServices.SpecialName]
	private protected override PdfAppearance? Internal_get_Appearance() => this.Appearance;

	/// <summary>
	/// Gets or sets the descriptive text associated with the symbol that is displayed in the caret annotation.
	/// </summary>
	public string? Content
	{
		get => this.GetContent();
		set => this.SetContent(value);
	}

	/// <summary>
	/// Describes the intent of the markup annotation.
	/// </summary>
	public new PdfMarkupAnnotationIntent Intent
	{
		get => base.Intent;
		set
		{
			this.Internal_set_Intent(value);
			// The caret-replace intent selects one fixed RGB color, and any other intent selects a
			// second one, so the symbol color follows every intent change.
			this.Appearance.Color = value == PdfMarkupAnnotationIntent.CaretReplace
				? PdfColor.FromRgb(0.972549, 0.392151, 0.392151)
				: PdfColor.FromRgb(0.752945, 0.215683, 0.768631);
		}
	}

	private protected override bool IsIntentSupported(PdfMarkupAnnotationIntent value)
	{
		// Only intents ordered strictly after Caret, up to and including CaretReplace in the enum,
		// are accepted; Caret itself is rejected.
		return value is > PdfMarkupAnnotationIntent.Caret and <= PdfMarkupAnnotationIntent.CaretReplace;
	}

	/// <summary>
	/// Shrinks the bounds of the annotation.
	/// </summary>
	public PdfPadding BoundsPadding
	{
		get => this.GetPadding(BoundsPaddingProperty);
		set => this.SetValue(BoundsPaddingProperty, value, false);
	}

	#endregion

	#region Copy

	/// <inheritdoc />
	internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds) => CreateWithBounds(bounds);
	
	/// <inheritdoc />
	internal override void InitializeFrom(PdfAnnotation annotation)
	{
		base.InitializeFrom(annotation);

		// The cast throws InvalidCastException when the source is not a caret annotation.
		this.CopyValuesFrom((PdfCaretAnnotation)annotation);
	}

	private void CopyValuesFrom(PdfCaretAnnotation annotation)
	{
		this.Content = annotation.Content;
		this.BoundsPadding = annotation.BoundsPadding;
	}

	#endregion

	#region Static fields and constructor

	internal static readonly PdfObjectDescriptor BoundsPaddingProperty;

	internal static readonly PdfObjectDescriptor AppearanceStateProperty;

	static PdfCaretAnnotation()
	{
		// "RD" holds an array and is tied to PDF 1.5; "Sy" holds a name. Both are optional.
		BoundsPaddingProperty = new PdfObjectDescriptor(
			"RD", PdfObjectKind.Array, 412, PdfVersion.PDF_1_5, PropertyRequirement.Optional, null);
		AppearanceStateProperty = new PdfObjectDescriptor(
			"Sy", PdfObjectKind.Name, 412, PdfVersion.PDF_1_0, PropertyRequirement.Optional, null);

		// Lets dictionaries read from a document be wrapped as PdfCaretAnnotation through the
		// private constructor.
		PdfBasicCollection.RegisterConverter((PdfAnnotationRegistration)ObjectFactory.Create<PdfCaretAnnotation>(
			static dictionary => new PdfCaretAnnotation(dictionary)));
	}

	#endregion
}
