/*
 * Wraps a PDF link-annotation dictionary and exposes its destination, action, highlight mode,
 * border and quad points through cached helper objects and the inherited property store. The
 * destination and action entries are kept exclusive: the property and dictionary-holder setters
 * that store one remove the other. The static constructor registers a factory, so existing
 * dictionaries can be wrapped as this type as well as created through Create. CopyFrom copies the
 * highlight mode, then the quad points (cloned when the documents differ), then the hyperlink
 * data.
 */
using System;

internal sealed partial class LinkAnnotation : Annotation, IDictionaryHolder, ILinkHolder {
	/// <summary>
	/// Builds the descriptors for the action, destination, highlight and quad-point entries, then
	/// registers a factory that wraps an existing dictionary in this class.
	/// </summary>
	static LinkAnnotation() {
		ActionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222029), PdfObjectType2.Dictionary, 402, PdfVersion.PDF_1_1, PdfRequirement.Optional, default(PdfRequirement?));
		DestinationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697550), PdfObjectType2.Name | PdfObjectType2.String | PdfObjectType2.Array, 403, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		HighlightKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865224191), PdfObjectType2.Name, 403, PdfVersion.PDF_1_2, PdfRequirement.Optional, default(PdfRequirement?));
		QuadPointsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697561), PdfObjectType2.Array, 403, PdfVersion.PDF_1_6, PdfRequirement.Optional, default(PdfRequirement?));
		DataSource2.Register(TypeFactory.For<LinkAnnotation>(dictionary => new LinkAnnotation(dictionary)));
	}
	private LinkAnnotation(PdfDictionary dictionary) : base(dictionary) {
	}
	/// <summary>
	/// The constructor is private, so new annotations come only from here or from the registered
	/// factory; Initialize marks the dictionary as a link and stores the rectangle.
	/// </summary>
	internal static LinkAnnotation Create(BoundingBox2 rectangle) {
		LinkAnnotation annotation = new LinkAnnotation(PdfDictionary.Create());
		annotation.Initialize(rectangle);
		return annotation;
	}
	private protected override void Initialize(BoundingBox2 rectangle) {
		SetKind(AnnotationFlagKind.Link);
		SetRectangle(rectangle);
	}
	public override AnnotationFlagKind GetKind() {
		return AnnotationFlagKind.Link;
	}
	/// <summary>
	/// The wrapper is created on the first call and cached in the action field, so later calls
	/// return the same instance.
	/// </summary>
	public FormatSettings GetAction() {
		return action ?? (action = new FormatSettings(this));
	}
	private protected override AnnotationBase2 GetActionCore() {
		return GetAction();
	}
	/// <summary>
	/// A name or string entry is resolved through Document as a named destination, and an array is
	/// read as an explicit destination; any other stored type yields null.
	/// </summary>
	public Destination Destination {
		get {
			Operand value = PropertyStore.GetInheritableValue(DestinationKey);
			if (value == null) {
				return null;
			}
			switch (value.GetObjectType()) {
			case PdfObjectType.Name:
			case PdfObjectType.String:
				return Destination.FromOperand(value, Document);
			case PdfObjectType.Array:
				return Destination.FromArray((PdfArray)value);
			}
			return null;
		}
		// A non-null value stores the adopted target and removes the action entry; null removes
		// only the destination and leaves any action in place.
		set {
			if (value != null) {
				PropertyStore.SetInheritableValue(DestinationKey, value.Target.Adopt(true));
				PropertyStore.SetInheritableValue(ActionKey, null);
				return;
			}
			PropertyStore.SetInheritableValue(DestinationKey, null);
		}
	}
	/// <summary>
	/// Reads the destination entry as text: a name through ToString, a string decoded with the
	/// default encoding; arrays and other types give null.
	/// </summary>
	public string UriText {
		get {
			Operand value = PropertyStore.GetInheritableValue(DestinationKey);
			if (value != null) {
				switch (value.GetObjectType()) {
				case PdfObjectType.Name:
					return value.ToString();
				case PdfObjectType.String:
					return ((ByteSequence)value).ToEncodedString(ByteReaderFactory.GetDefaultEncoding());
				}
			}
			return null;
		}
		set {
			if (value != null) {
				// Stored as a literal string under the destination key, using the same default
				// encoding the getter decodes with, and the action entry is cleared.
				PropertyStore.SetInheritableValue(DestinationKey, ByteSequence.ParseWithEncoding(value, ByteReaderFactory.GetDefaultEncoding(), StringEncodingKind.Literal));
				PropertyStore.SetInheritableValue(ActionKey, null);
				return;
			}
			PropertyStore.SetInheritableValue(DestinationKey, null);
		}
	}
	/// <summary>
	/// Assigning through the Destination property means any action entry is removed as well.
	/// </summary>
	public Destination SetDestination(PdfPage page, Zoom zoom, double?[] parameters) {
		Destination destination = Destination.Create();
		destination.Page = page;
		destination.SetZoom(zoom, parameters);
		Destination = destination;
		return destination;
	}
	public BorderBuilder GetBorder() {
		return border ?? (border = new BorderBuilder(this));
	}
	/// <summary>
	/// Invert removes the entry, Toggle is written as Push, and every other mode is written as its
	/// own name, so GetHighlightMode cannot read back Toggle.
	/// </summary>
	public void SetHighlightMode(HighlightMode mode) {
		PropertyStore.SetInheritableValue(HighlightKey, mode != HighlightMode.Invert ? EnumConverter.ToName(mode != HighlightMode.Toggle ? mode : HighlightMode.Push) : null);
	}
	public EntryCollectionBase<Quad> GetAppearance() {
		return quadPoints ?? (quadPoints = new BezierPointList(Resolver.GetArray((CidSystemInfoBase)this, QuadPointsKey), this));
	}
	/// <summary>
	/// Reads the cached list directly, so GetAppearance must have run first or the field is null.
	/// </summary>
	internal DoubleRect GetAppearanceData() {
		return quadPoints.GetBounds();
	}
	internal override Annotation CreateFrom(BoundingBox2 rectangle) {
		return Create(rectangle);
	}
	/// <summary>
	/// The cast throws InvalidCastException when the source is not a LinkAnnotation.
	/// </summary>
	internal override void CopyFrom(Annotation source) {
		base.CopyFrom(source);
		CopyFrom((LinkAnnotation)source);
	}
	private void CopyFrom(LinkAnnotation source) {
		SetHighlightMode(source.GetHighlightMode());
		PdfDocument2 document = Document;
		// Null options mean both annotations belong to the same document, so the source array can
		// be reused instead of cloned.
		CloneOptions2 options = ReferenceEquals(document, source.Document) ? null : document.CloneOptions;
		PdfArray quads = (PdfArray)source.PropertyStore.GetInheritableValue(QuadPointsKey);
		if (quads != null) {
			PropertyStore.SetInheritableValue(QuadPointsKey, options == null ? quads.Adopt(true) : options.Clone((DataSource2)quads).Adopt(false));
		}
		// Hyperlink data is copied last, after the highlight mode and quad points.
		HyperlinkExtensions.CopyHyperlinks(this, source, options, true);
	}
	PdfDictionary IDictionaryHolder.GetDictionary() {
		return (PdfDictionary)PropertyStore.GetInheritableValue(ActionKey);
	}
	/// <summary>
	/// A non-null dictionary replaces the action and removes the destination; null only removes the
	/// action.
	/// </summary>
	void IDictionaryHolder.SetDictionary(PdfDictionary dictionary) {
		PropertyStore.SetInheritableValue(ActionKey, dictionary?.Adopt(false));
		if (dictionary != null) {
			PropertyStore.SetInheritableValue(DestinationKey, null);
		}
	}
	Operand ILinkHolder.GetDestinationValue() {
		return PropertyStore.GetInheritableValue(DestinationKey);
	}
	/// <summary>
	/// Unlike the property setters, these raw accessors change one entry without clearing the
	/// other.
	/// </summary>
	void ILinkHolder.SetDestinationValue(Operand value) {
		PropertyStore.SetInheritableValue(DestinationKey, value);
	}
	Operand ILinkHolder.GetActionValue() {
		return PropertyStore.GetInheritableValue(ActionKey);
	}
	void ILinkHolder.SetActionValue(Operand value) {
		PropertyStore.SetInheritableValue(ActionKey, value);
	}
}
