/*
 * Defines a redaction annotation backed by a PDF dictionary, with typed getters and setters for a
 * fixed set of keys that the static constructor declares. The static constructor also registers a
 * converter so dictionaries can become this type. RefreshAndDetach uses the annotation's widget
 * bounds, or one entry built from its rectangle, and passes them through text, graphics,
 * image-mask and form redaction in turn. It then draws the annotation's content stream into the
 * page content and removes the annotation and its popup. CopyFrom copies the keyed entries,
 * cloning them within one document or importing them across documents.
 */
using System;
using System.Collections.Generic;

internal sealed partial class PdfWidgetAnnotation : FormFieldBase
{
	private static readonly VersionedName ValuesKey;
	private static readonly VersionedName ContentStreamKey;
	private static readonly VersionedName TextKey;
	private static readonly VersionedName FlagKey;
	private static readonly VersionedName OptionsKey;
	private static readonly VersionedName RectKey;
	private static readonly VersionedName AppearanceKey;

	private RedactionAppearance appearance;
	private WidgetBoundsCollection widgets;

	/// <summary>
	/// Each key carries its object type, a number, the lowest PDF version and an optional flag; the
	/// string names come from StringTable.
	/// </summary>
	static PdfWidgetAnnotation()
	{
		ValuesKey = new VersionedName(StringTable.GetString(-1060955162), PdfObjectType.Array, 421,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		ContentStreamKey = new VersionedName(StringTable.GetString(-1060954833), PdfObjectType.Stream, 421,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		TextKey = new VersionedName(StringTable.GetString(-1060954848), PdfObjectType.String, 421,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		FlagKey = new VersionedName(StringTable.GetString(-1060954830), PdfObjectType.Boolean, 421,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		OptionsKey = new VersionedName(StringTable.GetString(-1060961660), PdfObjectType.Array, 0,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		RectKey = new VersionedName(StringTable.GetString(-1060954873), PdfObjectType.Array, 0,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		AppearanceKey = new VersionedName(StringTable.GetString(-1060954855), PdfObjectType.Array, 0,
			PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

		// Registers a factory so the object layer can build this class from a dictionary, through
		// the private constructor.
		ObjectSource.AddConversion(PdfObjectFactory.ForDictionary<PdfWidgetAnnotation>(
			new Func<PdfDictionary, PdfWidgetAnnotation>(WidgetFactory.Instance2.CreateWidget)));
	}

	private PdfWidgetAnnotation(PdfDictionary dictionary) : base(dictionary)
	{
	}

	/// <summary>
	/// A new annotation starts from an empty dictionary and gets the Redact flag and the given
	/// rectangle.
	/// </summary>
	internal static PdfWidgetAnnotation Create(BoundingBox3 rect)
	{
		var annotation = new PdfWidgetAnnotation(PdfDictionary.Empty());
		annotation.InitializeFrom(rect);
		return annotation;
	}

	private protected override void InitializeFrom(BoundingBox3 rect)
	{
		SetAnnotationFlags(AnnotationFlags.Redact);
		SetRect(rect);
	}

	public override AnnotationFlags GetRedactionMode()
	{
		return AnnotationFlags.Redact;
	}

	public RedactionAppearance GetAppearance()
	{
		// Appearance and widget collections are created on first use and cached in their fields.
		return appearance ?? (appearance = new RedactionAppearance(this));
	}

	private protected override ShapeElementBase GetAppearanceCore()
	{
		return GetAppearance();
	}

	public EnumerableView<Bounds4> GetWidgets()
	{
		// The widget bounds are stored in the array under ValuesKey, through a binding to this
		// annotation.
		return widgets ?? (widgets = new WidgetBoundsCollection(CollectionBinding.Create(this, ValuesKey), this));
	}

	internal BoundsRect GetDefaultState()
	{
		return widgets.GetBounds();
	}

	internal Bounds4 CreateAppearanceEntry(bool keepBounds)
	{
		BoundsRect bounds;
		return CreateAppearanceEntry(keepBounds, GetAppearance().GetInteriorColor().HasValue, out bounds);
	}

	/// <summary>
	/// Unless keepBounds is set, the rectangle is inflated by a negative amount: -1.5 when an
	/// interior color is set, -0.75 otherwise.
	/// </summary>
	internal Bounds4 CreateAppearanceEntry(bool keepBounds, bool hasInteriorColor, out BoundsRect bounds)
	{
		bounds = (BoundsRect)GetRect();
		if (!keepBounds)
		{
			bounds.Inflate(-(hasInteriorColor ? 1.5 : 0.75));
		}
		return new Bounds4(bounds);
	}

	internal void SetContentStream(FormField value)
	{
		// Stores a reference to the form's native dictionary, or null to clear the entry.
		Dictionary.SetValue(ContentStreamKey, value != null ? value.GetNativeDictionary().ToReference() : null);
	}

	internal void SetTextValue(PdfString value)
	{
		Dictionary.SetValue(TextKey, value);
	}

	internal void SetFlags(BooleanValue value)
	{
		Dictionary.SetValue(FlagKey, value);
	}

	internal PdfArray GetAppearanceArray()
	{
		return (PdfArray)Dictionary.GetValue(AppearanceKey);
	}

	internal void SetAppearanceArray(PdfArray value)
	{
		Dictionary.SetValue(AppearanceKey, value);
	}

	internal PdfArray GetOptionsArray()
	{
		return (PdfArray)Dictionary.GetValue(OptionsKey);
	}

	internal void SetOptionsArray(PdfArray value)
	{
		Dictionary.SetValue(OptionsKey, value);
	}

	internal PdfArray GetRectArray()
	{
		return (PdfArray)Dictionary.GetValue(RectKey);
	}

	internal void SetRectArray(PdfArray value)
	{
		Dictionary.SetValue(RectKey, value);
	}

	public void RefreshAndDetach()
	{
		ImageContext context = Context;
		IList<Bounds4> boundsList;

		EnumerableView<Bounds4> existingWidgets = GetWidgets();
		IList<Bounds4> tmp;

		// With no widget bounds, the whole rectangle, shrunk as in CreateAppearanceEntry, becomes
		// the single area to redact.
		if (existingWidgets.Count <= 0)
		{
			tmp = new Bounds4[] { CreateAppearanceEntry(false) };
			boundsList = tmp;
		}
		else
		{
			tmp = existingWidgets;
			boundsList = tmp;
		}

		// The four redactors run in this order on the same context and bounds list.
		TextContentRedactor.Apply(context, boundsList);
		GraphicsContentRedactor.Apply(context, boundsList);
		ImageMaskWriter.ApplyMasks(context, boundsList);
		FormContentRedactor.Apply(context, boundsList);

		// After redaction, the overlay is drawn into the page's content group.
		ApplyBoundingBox(context.GetContentGroup());

		AnnotationCollection3 annotations = context.GetAnnotations();
		PdfAnnotation popup = GetPopup();

		// The popup is unlinked before it is removed; then the annotation removes itself.
		if (popup != null)
		{
			SetPopup(null);
			annotations.Remove(popup);
		}
		annotations.Remove(this);
	}

	internal void ApplyBoundingBox(ElementGroup group)
	{
		// The appearance is refreshed first; with no content stream nothing is drawn.
		GetAppearance().Update(false);

		FormField contentStream = GetContentStream();
		if (contentStream == null)
		{
			return;
		}

		BoundingBox3 rect = GetRect();
		// The form is added to the top group, shifted to the rectangle's X and Y.
		group.Children().GetTopGroup().Children().AddForm(contentStream, ColorSpace3.Default).Transform =
			AffineTransform2.CreateTranslation(rect.GetX(), rect.GetY());
	}

	internal override PdfAnnotation CreateInstance(BoundingBox3 rect)
	{
		return Create(rect);
	}

	internal override void CopyFrom(PdfAnnotation source)
	{
		base.CopyFrom(source);
		CopyFrom((PdfWidgetAnnotation)source);
	}

	private void CopyFrom(PdfWidgetAnnotation source)
	{
		PdfArray values = (PdfArray)source.Dictionary.GetValue(ValuesKey);
		PdfArray options = source.GetOptionsArray();
		PdfArray rects = source.GetRectArray();
		PdfArray appearances = source.GetAppearanceArray();
		PdfDocument document = Document;

		// In the same document the arrays are cloned with true and the content stream is shared.
		// Across documents each array is first imported through the document's importer, then
		// cloned with false.
		if (ReferenceEquals(document, source.Document))
		{
			if (values != null)
			{
				Dictionary.SetValue(ValuesKey, values.Clone(true));
			}
			SetContentStream(source.GetContentStream());
			if (options != null)
			{
				SetOptionsArray((PdfArray)options.Clone(true));
			}
			if (rects != null)
			{
				SetRectArray((PdfArray)rects.Clone(true));
			}
			if (appearances != null)
			{
				SetAppearanceArray((PdfArray)appearances.Clone(true));
			}
		}
		else
		{
			AttachMode importer = document.Importer;
			if (values != null)
			{
				Dictionary.SetValue(ValuesKey, importer.Import(values).Clone(false));
			}
			// The content stream is resolved into the target document; if the source has none, it
			// is set to null.
			SetContentStream((FormField)source.GetContentStream()?.ResolveChild(document));
			if (options != null)
			{
				SetOptionsArray((PdfArray)importer.Import(options).Clone(false));
			}
			if (rects != null)
			{
				SetRectArray((PdfArray)importer.Import(rects).Clone(false));
			}
			if (appearances != null)
			{
				SetAppearanceArray((PdfArray)importer.Import(appearances).Clone(false));
			}
		}

		// Text and flag entries are copied as values in both cases, with no clone or import.
		Dictionary.SetValue(TextKey, source.Dictionary.GetValue(TextKey));
		Dictionary.SetValue(FlagKey, source.Dictionary.GetValue(FlagKey));
	}

	[Serializable]
	private sealed class WidgetFactory
	{
		internal static readonly WidgetFactory Instance2 = new WidgetFactory();

		internal PdfWidgetAnnotation CreateWidget(PdfDictionary dictionary)
		{
			return new PdfWidgetAnnotation(dictionary);
		}
	}
}
