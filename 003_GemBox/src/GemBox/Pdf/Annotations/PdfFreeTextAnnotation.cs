/*
 * Models a free-text annotation whose text lives in the Contents entry. It also carries optional
 * callout line points (CL), a line ending name (LE) and bounds padding (RD). Changes to the text,
 * callout points or line ending mark the lazily created appearance as changed so that it is
 * redrawn. SetContent instead hands a formatted text object to the appearance through the
 * formattedText field for one immediate refresh. Instances come from Create or from the factory
 * registered in the static constructor, and cloning copies content, callout points, padding and
 * line ending after the base members.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GemBox.Drawing;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

using Array = System.Array;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using DebuggerDisplayAttribute = System.Diagnostics.DebuggerDisplayAttribute;
using Math = System.Math;
using StringSplitOptions = System.StringSplitOptions;

[DebuggerDisplay("{" + nameof(Contents) + "}")]
internal sealed class PdfFreeTextAnnotation : PdfMarkupAnnotation
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo CLEntryInfo = new PdfDictionaryEntryInfo(
		"CL", PdfValueTypes.Array, 404, PdfVersion.PDF_1_6, PdfValueOptions.Optional
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo LEEntryInfo = new PdfDictionaryEntryInfo(
		"LE", PdfValueTypes.Name, 405, PdfVersion.PDF_1_6, PdfValueOptions.Optional
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfDictionaryEntryInfo RDEntryInfo = new PdfDictionaryEntryInfo(
		"RD", PdfValueTypes.Array, 405, PdfVersion.PDF_1_6, PdfValueOptions.Optional
	);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFreeTextAppearance? appearance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfPointCollection? calloutLine;

	/// <summary>
	/// Non-null only during SetContent's refresh; while it is set, PdfFreeTextAppearance.UpdateCore
	/// draws this object instead of building text from Content.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfFormattedText? formattedText;

	internal static PdfFreeTextAnnotation Create(PdfRectangle bounds)
	{
		var annotation = new PdfFreeTextAnnotation(PdfDictionary.Create());
		annotation.Initialize(bounds);
		return annotation;
	}

	static PdfFreeTextAnnotation()
	{
		PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfFreeTextAnnotation(dictionary)));
	}

	private PdfFreeTextAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	private protected override void Initialize(PdfRectangle bounds)
	{
		this.SetAnnotationType(PdfAnnotationType.FreeText);

		this.InitializeBounds(bounds);
	}

	public override PdfAnnotationType AnnotationType => PdfAnnotationType.FreeText;

	public PdfFreeTextAppearance Appearance => this.appearance ??= new PdfFreeTextAppearance(this);

	private protected override PdfAppearance AppearanceCore => this.Appearance;

	public string? Content
	{
		get => this.Contents;
		set
		{
			var content = this.Content;
			// Only an actual change of the text marks the appearance for update.
			if (value != content)
			{
				this.Contents = value;

				this.Appearance.OnChanged();
			}
		}
	}

	public void SetContent(PdfFormattedText? value)
	{
		// MaxTextWidth is captured first because UpdateCore overwrites it for the TextBox and
		// TextCallout intents; restoring it afterwards leaves the caller's object with its own
		// wrap width.
		var maxTextWidth = value?.MaxTextWidth;

		// Make PdfFreeTextAppearance.UpdateCore use value as text.
		this.formattedText = value;
		this.Content = this.formattedText?.ToString();

		// The refresh has to run while formattedText is still set; clearing the field first would
		// make the appearance rebuild plain text from Content.
		this.Appearance.Refresh();

		// Reset to default.
		this.formattedText = null;

		// ReSharper disable once PossibleInvalidOperationException
		if (maxTextWidth.HasValue)
			value!.MaxTextWidth = maxTextWidth.Value;
	}

	internal PdfCollection<PdfPoint> CalloutLine
		=> this.calloutLine ??= new PdfPointCollection(PdfArrayProvider.Create(this, CLEntryInfo), this.OnCalloutLineChanged);

	private void OnCalloutLineChanged() => this.Appearance.OnChanged();

	public PdfPadding BoundsPadding
	{
		get => PdfPadding.FromArray(this.dictionary.GetValue<PdfArray>(RDEntryInfo));
		set => this.SetBoundsPadding(RDEntryInfo, value, false);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfName? LEEntry
	{
		get => (PdfName?) this.dictionary[LEEntryInfo];
		set => this.dictionary[LEEntryInfo] = value;
	}

	internal override PdfAnnotation CreateClone(PdfRectangle bounds)
	{
		return Create(bounds);
	}

	internal override void CloneMembers(PdfAnnotation source)
	{
		base.CloneMembers(source);

		this.CloneMembers((PdfFreeTextAnnotation) source);
	}

	private void CloneMembers(PdfFreeTextAnnotation source)
	{
		this.Content = source.Content;

		// Clone CL entry.
		var sourceCalloutLine = (PdfArray?) source.dictionary[CLEntryInfo];
		var document = this.Document;
		// Within the same document the source CL array is passed through AsSettable(true); across
		// documents it is fetched or cloned into the target document.
		if (document == source.Document)
			this.dictionary[CLEntryInfo] = sourceCalloutLine?.AsSettable(true);
		else
			this.dictionary[CLEntryInfo] = sourceCalloutLine?.GetOrClone(document);

		this.BoundsPadding = source.BoundsPadding;
		this.LEEntry = source.LEEntry;
	}
}
