using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

/// <summary>Represents a free text annotation.</summary>
/// <remarks>
/// A free text annotation is a markup annotation that can contain plain text (without markup) or Unicode rich text.
/// It does not represent a comment, but rather a direct text object that is visible on the page.
/// </remarks>
/// <example>
/// <para>Adding a free text annotation to the first page of a PDF file.</para>
/// <code region="PdfAnnotation_Create-FreeText" source="Examples/CSharp/Annotations/CreateAnnotationsExample.cs" />
/// <para>Creating a free text annotation with Unicode rich text as the annotation's content.</para>
/// <code region="PdfFreeTextAnnotation_SetContent" source="Examples/CSharp/Annotations/AnnotationContentExample.cs" />
/// </example>
/// <seealso cref="PdfMarkupAnnotation" />
/// <seealso cref="PdfMarkupAnnotationIntent" />
public sealed class PdfFreeTextAnnotation : PdfMarkupAnnotation
{
	#region Construction

	private static readonly PdfPropertyInfo ContentKey;
	private static readonly PdfPropertyInfo CalloutLineKey;
	private static readonly PdfPropertyInfo IntentNameKey;
	internal static readonly PdfPropertyInfo RectDifferenceKey;

	private PdfFreeTextAppearance? appearance;
	private PdfCollection<PdfPoint>? calloutLine;
	internal PdfFormattedText? formattedContent;

	static PdfFreeTextAnnotation()
	{
		ContentKey = new(PdfResourceStrings.ResolveString(1898168161), PdfObjectType.String, 404, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
		CalloutLineKey = new(PdfResourceStrings.ResolveString(1898168218), PdfObjectType.Array, 404, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);
		IntentNameKey = new(PdfResourceStrings.ResolveString(1898168211), PdfObjectType.Name, 405, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);
		RectDifferenceKey = new(PdfResourceStrings.ResolveString(1898168147), PdfObjectType.Array, 405, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);

		// Registering this factory makes dictionaries of this kind, when read from a file, come
		// back as this type.
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFreeTextAnnotation>(d => new PdfFreeTextAnnotation(d)));
	}

	private PdfFreeTextAnnotation(PdfDictionary value) : base(value)
	{
	}

	internal static PdfFreeTextAnnotation Create(PdfRectangle bounds)
	{
		var annot = new PdfFreeTextAnnotation(PdfDictionary.Create());
		annot.Initialize(bounds);

		return annot;
	}

	private protected override void Initialize(PdfRectangle bounds)
	{
		SetAnnotationType(PdfAnnotationType.FreeText);
		InitializeBounds(bounds);
	}

	#endregion

	/// <summary>Gets or sets the annotation type.</summary>
	/// <value>This property value is <see cref="PdfAnnotationType.FreeText" />.</value>
	public override PdfAnnotationType AnnotationType => PdfAnnotationType.FreeText;

	/// <summary>Gets the appearance of the annotation.</summary>
	/// <value>A <see cref="PdfFreeTextAppearance" /> object that represents the annotation appearance.</value>
	public PdfFreeTextAppearance Appearance => appearance ?? (appearance = new(this));

	/// <summary>
	/// Base-class code reaches the lazily created free-text appearance through this override.
	/// </summary>
	private protected override PdfAppearance GetAppearance() => Appearance;

	/// <summary>Gets or sets the content/text of the annotation.</summary>
	/// <value>A <see cref="String" /> object that represents the annotation content.</value>
	/// <seealso cref="SetContent(PdfFormattedText)" />
	public string? Content
	{
		get => GetContents();
		set
		{
			if (value != Content)
			{
				SetContents(value);
				Appearance.Invalidate();
			}
		}
	}

	/// <summary>Sets the annotation content/text by using the <see cref="PdfFormattedText" /> object.</summary>
	/// <param name="value">The formatted text object.</param>
	/// <seealso cref="Content" />
	/// <seealso cref="PdfFormattedStandardContentFont.DisableLigatures" />
	/// <example>
	/// <para>Creating a free text annotation with Unicode rich text as the annotation's content.</para>
	/// <code region="PdfFreeTextAnnotation_SetContent" source="Examples/CSharp/Annotations/AnnotationContentExample.cs" />
	/// </example>
	public void SetContent(PdfFormattedText? value)
	{
		// UpdateAppearance may overwrite MaxTextWidth on the object it draws, to wrap TextBox and
		// TextCallout text. The caller's value is saved here and restored at the end.
		var maxTextWidth = value?.MaxTextWidth;
		// The formatted text is exposed only while Refresh runs, so UpdateAppearance draws it
		// instead of rebuilding text from Content. Clearing it afterwards makes later redraws use
		// the plain string.
		formattedContent = value;

		// U+2028 line separators become carriage returns, so the plain Content keeps the line
		// breaks.
		Content = formattedContent?.ToString().Replace('\u2028', '\r');
		// Refresh redraws even when Content did not change, because the setter invalidates only on
		// a change.
		Appearance.Refresh();

		formattedContent = null;

		if (maxTextWidth != null)
			value!.MaxTextWidth = maxTextWidth.GetValueOrDefault();
	}

	/// <summary>
	/// Returns null when the entry is absent.
	/// </summary>
	private PdfBasicObject? DefaultAppearGet()
	{
		return PdfObjectExtensions3.GetDictionaryEntry(encoded, ContentKey);
	}

	private void DefaultAppearSet(PdfBasicObject? value)
	{
		encoded.SetEntry(ContentKey, value);
	}

	internal string? GetContentText()
	{
		return DefaultAppearGet()?.ToString();
	}

	internal void SetContentText(string? value)
	{
		DefaultAppearSet(PdfString.Create(value));
	}

	internal PdfCollection<PdfPoint> GetPoints()
	{
		// The collection is created once. Any edit to the callout points invalidates the
		// appearance so the line is redrawn.
		return calloutLine ?? (calloutLine = new PointCollection(ObjectBackedArrayProperty.Create(this, CalloutLineKey), OnCalloutLineChanged));
	}

	private void OnCalloutLineChanged()
	{
		Appearance.Invalidate();
	}

	/// <summary>
	/// The setter is hidden. The intent changes only through SetIntentInternal, and only the three
	/// intents listed below are accepted.
	/// </summary>
	public new PdfMarkupAnnotationIntent Intent
	{
		get => base.Intent;
	}

	internal void SetIntentInternal(PdfMarkupAnnotationIntent value)
	{
		SetIntent(value);
	}

	private protected override bool IsIntentSupported(PdfMarkupAnnotationIntent value) => value is PdfMarkupAnnotationIntent.TextBox or PdfMarkupAnnotationIntent.TextCallout or PdfMarkupAnnotationIntent.TextComment;

	/// <summary>Sets the padding between the annotation bounds and the area in which its appearance is drawn.</summary>
	/// <value>A <see cref="PdfPadding" /> object that indicates the padding.</value>
	public PdfPadding BoundsPadding { set => SetPadding(RectDifferenceKey, value, false); }

	internal PdfName? GetIntentName()
	{
		return (PdfName?)encoded.GetEntry(IntentNameKey);
	}

	internal void SetIntentName(PdfName? value)
	{
		encoded.SetEntry(IntentNameKey, value);
	}

	internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds) => Create(bounds);

	internal override void CopyAnnotation(PdfAnnotation otherAnnot)
	{
		base.CopyAnnotation(otherAnnot);

		CopyAnnotation((PdfFreeTextAnnotation)otherAnnot);
	}

	private void CopyAnnotation(PdfFreeTextAnnotation otherAnnot)
	{
		// Content is copied through its setter, which invalidates the appearance. The raw entry is
		// then copied as it stands.
		this.Content = otherAnnot.Content;
		DefaultAppearSet(otherAnnot.DefaultAppearGet());

		var calloutLine = (PdfArray?)otherAnnot.encoded.GetEntry(CalloutLineKey);
		var document = Document;
		// Within one document the array is deep-cloned. Across documents its objects are resolved
		// into the target document instead.
		if (document == otherAnnot.Document)
			encoded.SetEntry(CalloutLineKey, calloutLine?.Clone(true));
		else
			encoded.SetEntry(CalloutLineKey, calloutLine != null ? PdfObjectExtensions.ResolveCollection(calloutLine, document) : null);
		
		// Negative padding from the source is clamped to zero on each side.
		this.BoundsPadding = new(Math.Max(otherAnnot.BoundsPadding.Left, 0), Math.Max(otherAnnot.BoundsPadding.Bottom, 0),
			Math.Max(otherAnnot.BoundsPadding.Right, 0), Math.Max(otherAnnot.BoundsPadding.Top, 0));

		this.SetIntentName(otherAnnot.GetIntentName());
	}
}
