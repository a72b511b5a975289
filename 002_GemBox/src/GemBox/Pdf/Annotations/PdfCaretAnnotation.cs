using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

/// <summary>
/// Represents a caret annotation defined by the PDF 32000-1:2008 specification.
/// </summary>
/// <seealso cref="PdfAnnotationType.Caret"/>
public sealed class PdfCaretAnnotation : PdfMarkupAnnotation
{
	internal static readonly PdfPropertyInfo BoundsPaddingName = new(PdfResourceStrings.GetString(1898168147), PdfObjectType.Array, 412, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);

	internal static readonly PdfPropertyInfo SymbolName = new(PdfResourceStrings.GetString(1898168132), PdfObjectType.Name, 412, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	static PdfCaretAnnotation()
	{
		// A static constructor runs once, before the type is first used, so this factory is
		// registered before any caret annotation is created or read.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfCaretAnnotation>(dictionary => new PdfCaretAnnotation(dictionary)));
	}

	private readonly PdfAnnotationType _AnnotationType;

	private PdfCaretAppearance? _Appearance;

	private PdfCaretAnnotation(PdfDictionary dictionary) : base(dictionary)
	{
		_AnnotationType = PdfAnnotationType.Caret;
	}

	internal static PdfCaretAnnotation CreateWithRectangle(PdfRectangle bounds)
	{
		// Starts from an empty dictionary. InitializeAnnotation then writes the type and bounds
		// entries before the caller gets the object.
		var value = new PdfCaretAnnotation(PdfDictionary.Create());
		value.InitializeAnnotation(bounds);
		return value;
	}

	private protected override void InitializeAnnotation(PdfRectangle bounds)
	{
		SetAnnotationType(PdfAnnotationType.Caret);
		SetBounds(bounds);
	}

	/// <inheritdoc/>
	public override PdfAnnotationType AnnotationType => _AnnotationType;

	/// <inheritdoc cref="PdfCaretAppearance"/>
	public PdfCaretAppearance Appearance => _Appearance ??= new(this);

	/// <inheritdoc/>
	[System.Runtime.CompilerServices.SpecialName]
	private protected override PdfAppearance GetAppearance() => Appearance;

	/// <inheritdoc/>
	public string Content { get => GetContents(); set => SetContents(value); }

	/// <inheritdoc/>
	/// <remarks>
	/// The <see cref="Appearance"/> color is re-set to the default intent color.
	/// </remarks>
	public PdfMarkupAnnotationIntent Intent
	{
		get => base.Intent;
		set
		{
			SetIntent(value);
			// This runs after SetIntent, so the color stays unchanged if SetIntent throws. Any
			// color set earlier is overwritten: CaretReplace gets one fixed RGB color and every
			// other intent gets another.
			Appearance.Color = value == PdfMarkupAnnotationIntent.CaretReplace ? PdfColor.FromRgb(0.972549, 0.392151, 0.392151) : PdfColor.FromRgb(0.752945, 0.215683, 0.768631);
		}
	}

	/// <inheritdoc/>
	private protected override bool IsIntentSupported(PdfMarkupAnnotationIntent value) => value is >= PdfMarkupAnnotationIntent.CaretReplace and <= PdfMarkupAnnotationIntent.CaretInsert;

	/// <summary>
	/// Gets or sets the bounding box padding (space between visible content bounds and entire <see cref="PdfAnnotation.Bounds"/>) as defined by the PDF 32000-1:2008 specification.
	/// </summary>
	public PdfPadding BoundsPadding
	{
		get => GetPadding(BoundsPaddingName);
		set => SetPadding(BoundsPaddingName, value, false);
	}

	/// <inheritdoc/>
	internal override PdfAnnotation Create(PdfRectangle bounds) => CreateWithRectangle(bounds);

	/// <inheritdoc/>
	internal override void CopyContent(PdfAnnotation source)
	{
		base.CopyContent(source);
		// The base part is copied first. This cast throws InvalidCastException unless source is
		// also a caret annotation.
		CopyContent((PdfCaretAnnotation)source);
	}

	private void CopyContent(PdfCaretAnnotation source)
	{
		Content = source.Content;
		BoundsPadding = source.BoundsPadding;
	}
}
