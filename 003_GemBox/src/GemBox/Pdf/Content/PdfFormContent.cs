/*
 * Places a form object inside a content stream and offers an editable PdfContent view of the
 * form's content, built lazily on first read of Content. Until that view is edited, format setters
 * only update this element. Once OnContentChanged runs, every setter also forwards its value to
 * the view, and Bounds and FormatTypes are read from the view instead of from the form. The
 * Content getter reloads the view whenever the form's content version or this element's cached
 * format data has moved since the last read. Flatten and WriteFlattenedContent turn the form into
 * a group that is clipped to the form's bounding box and moved by the form matrix.
 */
namespace GemBox.Pdf.Content;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Colors;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Optional;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal sealed class PdfFormContent : PdfVisualContentElement, IPdfContentProvider, IPdfContentResourcesProvider
{
	#region Fields

	/// <summary>
	/// The referenced external object; it need not be a form, and Form returns null when it is not
	/// a PdfForm.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfExternalObject externalObject;

	/// <summary>
	/// Editable view of the form content, null until Content is first read; the code relies on it
	/// being non-null whenever contentIsChanged is true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfContent? content;

	/// <summary>
	/// Set to true only by OnContentChanged and reset to false only by the Form setter; while true,
	/// the view is the source of truth and setters forward to it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool contentIsChanged;

	/// <summary>
	/// Form content version recorded when the view was last created or reloaded; the Content getter
	/// compares against it to detect that the form changed underneath.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int contentLastFormContentBasicVersion;

	/// <summary>
	/// Format data recorded together with the version; the null! placeholder is never compared,
	/// because the Content getter assigns it before its first comparison.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfContentFormatData contentLastCachedFormatData = null!;

	#endregion

	#region Constructors

	/// <summary>
	/// Stores the external object as given; Clone and the Form setter call CloneIfNeeded before
	/// they reach this constructor or field.
	/// </summary>
	internal PdfFormContent(PdfContentElementCollection collection, PdfContentFormatData formatData, PdfExternalObject externalObject) : base(collection, formatData)
	{
		this.externalObject = externalObject;
	}

	#endregion

	#region Properties

	public override PdfContentElementType ElementType => PdfContentElementType.Form;

	public override PdfQuad Bounds
	{
		get
		{
			// Edited content may no longer match the form's bounding box, so the view's own bounds
			// are used.
			if (contentIsChanged)
				return content!.Bounds;

			PdfForm? form = Form;
			// An external object that is not a form yields the default quad.
			if (form == null)
				return default;

			PdfRectangle bbox = form.BoundingBox;

			double left = bbox.Left, bottom = bbox.Bottom;
			double right = bbox.Right, top = bbox.Top;

			// Corners are built counter-clockwise from bottom-left. For example, a bbox of 0,0 to
			// 100,50 with an identity form matrix and an element translation of (10,20) gives
			// (10,20), (110,20), (110,70), (10,70).
			PdfQuad quad = new PdfQuad(new PdfPoint(left, bottom), new PdfPoint(right, bottom), new PdfPoint(right, top), new PdfPoint(left, top));
			PdfMatrix fullTransform = form.Transform;
			// The form matrix and this element's transform are combined before the corners are
			// mapped, so the quad is in the coordinate space of the containing content.
			fullTransform.Append(ref this.transform);
			fullTransform.Transform(ref quad);
			return quad;
		}
	}

	/// <summary>
	/// An unedited form is treated as using every format type, because its content is not inspected
	/// here.
	/// </summary>
	internal override PdfContentFormatTypes FormatTypes => contentIsChanged ? content!.FormatTypes : PdfContentFormatTypes.All;


	/// <summary>
	/// This setter and each override below follow one rule: the value always goes to this element,
	/// and it is copied to the view only after the view was edited. Before that, the Content getter
	/// picks the change up by comparing cached format data and reloading.
	/// </summary>
	internal override PdfContentFormatData ContentFormatData
	{
		set
		{
			base.ContentFormatData = value;
			if (contentIsChanged)
				content!.ContentFormatData = value;
		}
	}

	internal override PdfFillFormatData FillData
	{
		set
		{
			base.FillData = value;
			if (contentIsChanged)
				content!.FillData = value;
		}
	}

	internal override bool FillIsApplied
	{
		get => base.FillIsApplied;
		set
		{
			base.FillIsApplied = value;
			if (contentIsChanged)
				content!.FillIsApplied = value;
		}
	}

	internal override PdfColor FillColor
	{
		get => base.FillColor;
		set
		{
			base.FillColor = value;
			if (contentIsChanged)
				content!.FillColor = value;
		}
	}

	internal override double FillOpacity
	{
		get => base.FillOpacity;
		set
		{
			base.FillOpacity = value;
			if (contentIsChanged)
				content!.FillOpacity = value;
		}
	}

	internal override PdfFillRule FillRule
	{
		get => base.FillRule;
		set
		{
			base.FillRule = value;
			if (contentIsChanged)
				content!.FillRule = value;
		}
	}

	internal override PdfStrokeFormatData StrokeData
	{
		set
		{
			base.StrokeData = value;
			if (contentIsChanged)
				content!.StrokeData = value;
		}
	}

	internal override bool StrokeIsApplied
	{
		get => base.StrokeIsApplied;
		set
		{
			base.StrokeIsApplied = value;
			if (contentIsChanged)
				content!.StrokeIsApplied = value;
		}
	}

	internal override PdfColor StrokeColor
	{
		get => base.StrokeColor;
		set
		{
			base.StrokeColor = value;
			if (contentIsChanged)
				content!.StrokeColor = value;
		}
	}

	internal override double StrokeOpacity
	{
		get => base.StrokeOpacity;
		set
		{
			base.StrokeOpacity = value;
			if (contentIsChanged)
				content!.StrokeOpacity = value;
		}
	}

	internal override double StrokeWidth
	{
		get => base.StrokeWidth;
		set
		{
			base.StrokeWidth = value;
			if (contentIsChanged)
				content!.StrokeWidth = value;
		}
	}

	internal override PdfLineCap StrokeLineCap
	{
		get => base.StrokeLineCap;
		set
		{
			base.StrokeLineCap = value;
			if (contentIsChanged)
				content!.StrokeLineCap = value;
		}
	}

	internal override PdfLineJoin StrokeLineJoin
	{
		get => base.StrokeLineJoin;
		set
		{
			base.StrokeLineJoin = value;
			if (contentIsChanged)
				content!.StrokeLineJoin = value;
		}
	}

	internal override double StrokeMiterLimit
	{
		get => base.StrokeMiterLimit;
		set
		{
			base.StrokeMiterLimit = value;
			if (contentIsChanged)
				content!.StrokeMiterLimit = value;
		}
	}

	internal override PdfLineDashPattern StrokeDashPattern
	{
		get => base.StrokeDashPattern;
		set
		{
			base.StrokeDashPattern = value;
			if (contentIsChanged)
				content!.StrokeDashPattern = value;
		}
	}

	internal override bool StrokeIsAdjusted
	{
		get => base.StrokeIsAdjusted;
		set
		{
			base.StrokeIsAdjusted = value;
			if (contentIsChanged)
				content!.StrokeIsAdjusted = value;
		}
	}

	internal override PdfTextFormatData TextData
	{
		set
		{
			base.TextData = value;
			if (contentIsChanged)
				content!.TextData = value;
		}
	}

	internal override bool TextIsStroked
	{
		get => base.TextIsStroked;
		set
		{
			base.TextIsStroked = value;
			if (contentIsChanged)
				content!.TextIsStroked = value;
		}
	}

	internal override bool TextIsClipped
	{
		get => base.TextIsClipped;
		set
		{
			base.TextIsClipped = value;
			if (contentIsChanged)
				content!.TextIsClipped = value;
		}
	}

	/// <summary>
	/// Follows the same forwarding rule as the property setters, sending the font and size to the
	/// edited view as well.
	/// </summary>
	internal override void TextSetFont(PdfBasicFont font, double size)
	{
		base.TextSetFont(font, size);
		if (contentIsChanged)
			content!.TextSetFont(font, size);
	}

	internal override double TextCharacterSpacing
	{
		get => base.TextCharacterSpacing;
		set
		{
			base.TextCharacterSpacing = value;
			if (contentIsChanged)
				content!.TextCharacterSpacing = value;
		}
	}

	internal override double TextWordSpacing
	{
		get => base.TextWordSpacing;
		set
		{
			base.TextWordSpacing = value;
			if (contentIsChanged)
				content!.TextWordSpacing = value;
		}
	}

	internal override double TextHorizontalScaling
	{
		get => base.TextHorizontalScaling;
		set
		{
			base.TextHorizontalScaling = value;
			if (contentIsChanged)
				content!.TextHorizontalScaling = value;
		}
	}

	internal override double TextLeading
	{
		get => base.TextLeading;
		set
		{
			base.TextLeading = value;
			if (contentIsChanged)
				content!.TextLeading = value;
		}
	}

	internal override double TextRise
	{
		get => base.TextRise;
		set
		{
			base.TextRise = value;
			if (contentIsChanged)
				content!.TextRise = value;
		}
	}

	internal override bool TextKnockout
	{
		get => base.TextKnockout;
		set
		{
			base.TextKnockout = value;
			if (contentIsChanged)
				content!.TextKnockout = value;
		}
	}

	internal override bool ClipIsApplied
	{
		get => base.ClipIsApplied;
		set
		{
			base.ClipIsApplied = value;
			if (contentIsChanged)
				content!.ClipIsApplied = value;
		}
	}

	internal override PdfFillRule ClipRule
	{
		get => base.ClipRule;
		set
		{
			base.ClipRule = value;
			if (contentIsChanged)
				content!.ClipRule = value;
		}
	}

	internal override PdfDeviceIndependentFormatData DeviceIndependentData
	{
		set
		{
			base.DeviceIndependentData = value;
			if (contentIsChanged)
				content!.DeviceIndependentData = value;
		}
	}

	internal override PdfColorRenderingIntent DeviceIndependentRenderingIntent
	{
		get => base.DeviceIndependentRenderingIntent;
		set
		{
			base.DeviceIndependentRenderingIntent = value;
			if (contentIsChanged)
				content!.DeviceIndependentRenderingIntent = value;
		}
	}

	internal override PdfBasicObject DeviceIndependentBlendMode
	{
		get => base.DeviceIndependentBlendMode;
		set
		{
			base.DeviceIndependentBlendMode = value;
			if (contentIsChanged)
				content!.DeviceIndependentBlendMode = value;
		}
	}

	internal override PdfBasicObject DeviceIndependentSoftMask
	{
		get => base.DeviceIndependentSoftMask;
		set
		{
			base.DeviceIndependentSoftMask = value;
			if (contentIsChanged)
				content!.DeviceIndependentSoftMask = value;
		}
	}

	internal override bool DeviceIndependentAlphaSource
	{
		get => base.DeviceIndependentAlphaSource;
		set
		{
			base.DeviceIndependentAlphaSource = value;
			if (contentIsChanged)
				content!.DeviceIndependentAlphaSource = value;
		}
	}

	internal override PdfName? DeviceIndependentBlackPointCompensation
	{
		get => base.DeviceIndependentBlackPointCompensation;
		set
		{
			base.DeviceIndependentBlackPointCompensation = value;
			if (contentIsChanged)
				content!.DeviceIndependentBlackPointCompensation = value;
		}
	}

	internal override PdfDeviceDependentFormatData DeviceDependentData
	{
		set
		{
			base.DeviceDependentData = value;
			if (contentIsChanged)
				content!.DeviceDependentData = value;
		}
	}

	internal override bool DeviceDependentOverprintFill
	{
		get => base.DeviceDependentOverprintFill;
		set
		{
			base.DeviceDependentOverprintFill = value;
			if (contentIsChanged)
				content!.DeviceDependentOverprintFill = value;
		}
	}

	internal override bool DeviceDependentOverprintStroke
	{
		get => base.DeviceDependentOverprintStroke;
		set
		{
			base.DeviceDependentOverprintStroke = value;
			if (contentIsChanged)
				content!.DeviceDependentOverprintStroke = value;
		}
	}

	internal override int DeviceDependentOverprintMode
	{
		get => base.DeviceDependentOverprintMode;
		set
		{
			base.DeviceDependentOverprintMode = value;
			if (contentIsChanged)
				content!.DeviceDependentOverprintMode = value;
		}
	}

	internal override PdfBasicObject DeviceDependentBlackGeneration
	{
		get => base.DeviceDependentBlackGeneration;
		set
		{
			base.DeviceDependentBlackGeneration = value;
			if (contentIsChanged)
				content!.DeviceDependentBlackGeneration = value;
		}
	}

	internal override PdfBasicObject DeviceDependentUndercolorRemoval
	{
		get => base.DeviceDependentUndercolorRemoval;
		set
		{
			base.DeviceDependentUndercolorRemoval = value;
			if (contentIsChanged)
				content!.DeviceDependentUndercolorRemoval = value;
		}
	}

	internal override PdfBasicObject DeviceDependentTransfer
	{
		get => base.DeviceDependentTransfer;
		set
		{
			base.DeviceDependentTransfer = value;
			if (contentIsChanged)
				content!.DeviceDependentTransfer = value;
		}
	}

	internal override PdfBasicObject DeviceDependentHalftone
	{
		get => base.DeviceDependentHalftone;
		set
		{
			base.DeviceDependentHalftone = value;
			if (contentIsChanged)
				content!.DeviceDependentHalftone = value;
		}
	}

	internal override PdfPoint? DeviceDependentHalftoneOrigin
	{
		get => base.DeviceDependentHalftoneOrigin;
		set
		{
			base.DeviceDependentHalftoneOrigin = value;
			if (contentIsChanged)
				content!.DeviceDependentHalftoneOrigin = value;
		}
	}

	internal override double DeviceDependentFlatness
	{
		get => base.DeviceDependentFlatness;
		set
		{
			base.DeviceDependentFlatness = value;
			if (contentIsChanged)
				content!.DeviceDependentFlatness = value;
		}
	}

	internal override double DeviceDependentSmoothness
	{
		get => base.DeviceDependentSmoothness;
		set
		{
			base.DeviceDependentSmoothness = value;
			if (contentIsChanged)
				content!.DeviceDependentSmoothness = value;
		}
	}

	public PdfForm? Form
	{
		get => externalObject as PdfForm;
		[param: DisallowNull]
		set
		{
			// Assigning the same form still runs when the view was edited, which discards the
			// edits. A null value throws only once this check passes.
			if (externalObject != value || contentIsChanged)
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));
				// The form is cloned into this element's document when it belongs to another one.
				externalObject = value.CloneIfNeeded(base.content.document);

				// A view that already exists is re-baselined on the new form and reloaded, so
				// later reads of Content do not see stale edits.
				if (content != null)
				{
					contentIsChanged = false;
					contentLastFormContentBasicVersion = Form?.ContentBasicVersion ?? 0;
					contentLastCachedFormatData = PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);
					content.RejectChanges(true);
				}

				OnChanged();
			}
		}
	}

	public PdfContent Content
	{
		get
		{
			if (contentIsChanged)
				return content!;

			// A missing form counts as version 0.
			int basicVersion = Form?.ContentBasicVersion ?? 0;
			PdfContentFormatData contentFormatData = PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);

			// First access creates the view and records the version and format data it was built
			// from.
			if (content == null)
			{
				contentLastFormContentBasicVersion = basicVersion;
				contentLastCachedFormatData = contentFormatData;

				content = new PdfContent(this, contentFormatData);
			}
			else if (contentLastFormContentBasicVersion != basicVersion || contentLastCachedFormatData != contentFormatData)
			{
				// Example: the view was built at form version 3 and the form is edited to version
				// 4, so the view is reloaded from the form. A change in this element's cached
				// format data triggers the same reload.
				contentLastFormContentBasicVersion = basicVersion;
				contentLastCachedFormatData = contentFormatData;

				content.RejectChanges(true);
			}

			return content;
		}
		internal set
		{
			// Reading Content first guarantees that the view exists before the content! access
			// below.
			PdfContentElementCollection elements = this.Content.Elements;

			if (value != null)
			{
				// Pending font face changes on the source are accepted before its elements are
				// copied.
				value.AcceptFontFaceChanges();
				elements.Clear();

				PdfDocument documentDestination = content!.document;
				PdfDocument documentSource = value.document;

				// A clone context is needed only for a cross-document copy; within one document,
				// elements are cloned without one.
				PdfCloneContext? cloneContext = documentDestination != documentSource ? documentDestination.BeginClone(documentSource) : null;

				foreach (PdfContentElement sourceElement in value.Elements)
					elements.AddNewClone(sourceElement, cloneContext);
			}
			else
			{
				elements.Clear();
			}
		}
	}

	#endregion

	#region Methods

	public PdfContentGroup Flatten(bool recursive = false)
	{
		// Flattening replaces this element inside its parent collection, so it must already be
		// contained in one.
		if (collection == null)
			throw new InvalidOperationException(Messages.ElementIsNotContained(nameof(PdfFormContent), nameof(PdfContentElementCollection)));

		PdfContent content = this.Content;
		content.AcceptFontFaceChanges();
		PdfContentElementCollection contentChildren = content.Elements;

		// All elements of the view are wrapped in a single group, which is then detached from the
		// view so it can take this element's place.
		PdfContentGroup group = contentChildren.Group(contentChildren.First, contentChildren.Last);
		contentChildren.Remove(group);
		// The group inherits this element's format and transform, so its children render as they
		// did inside the form.
		group.formatData = PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);
		group.transform = transform;

		PdfForm? form = this.Form;
		Flatten(group, form);

		collection.Replace(this, group);

		if (recursive)
			Flatten(group);

		return group;
	}

	private static void Flatten(PdfContentGroup group)
	{
		// A form child is replaced by its flattened group, and element is set to that group so the
		// loop continues with the group's Next sibling.
		for (PdfContentElement? element = group.Elements.First; element != null; element = element.Next)
		{
			switch (element.ElementType)
			{
				case PdfContentElementType.Form:
					element = ((PdfFormContent)element).Flatten(true);
					break;
				case PdfContentElementType.Group:
					Flatten((PdfContentGroup)element);
					break;
			}
		}
	}

	private static void Flatten(PdfContentGroup group, PdfForm? form)
	{
		List<PdfMatrix>? previousTransforms = null;
		// Convenience overload that does not record the transforms it overwrites.
		Flatten(group, form, preservePreviousTransforms: false, ref previousTransforms);
	}

	private static void Flatten(PdfContentGroup group, PdfForm? form, bool preservePreviousTransforms, ref List<PdfMatrix>? previousTransforms)
	{
		if (form != null)
		{
			PdfRectangle bbox = form.BoundingBox;

			// A rectangle path equal to the form's bounding box is inserted before the first
			// element and used as a clip. The clip path then counts among the elements whose
			// transforms are adjusted below.
			PdfPathContent clipPath = group.Elements.AddPath(group.Elements.First).AddRectangle(bbox.Left, bbox.Bottom, bbox.Width, bbox.Height);
			clipPath.formatData = PdfFormatHelper.GetCachedFormatData(group, ref group.formatData);
			clipPath.ClipIsApplied = true;

			PdfMatrix transform = form.Transform;
			// An identity matrix needs no adjustment, so previousTransforms stays null in that
			// case and also when there is no form.
			if (!transform.IsIdentity)
			{
				if (preservePreviousTransforms)
				{
					// One entry is recorded per element, in element order, so
					// WriteFlattenedContent can restore each entry by position.
					previousTransforms = new List<PdfMatrix>(group.Elements.Count);
					foreach (PdfContentElement element in group.Elements)
					{
						if (element.IsVisual)
						{
							PdfVisualContentElement visualElement = (PdfVisualContentElement)element;

							previousTransforms.Add(visualElement.transform);

							visualElement.transform.Append(ref transform);
						}
						else if (preservePreviousTransforms)
						{
							// Non-visual elements get a placeholder so that positions stay aligned
							// with the element order.
							previousTransforms.Add(default);
						}
					}
				}
				else
				{
					foreach (PdfContentElement element in group.Elements)
					{
						if (element.IsVisual)
							((PdfVisualContentElement)element).transform.Append(ref transform);
					}
				}
			}
		}
	}

	internal void OnContentChanged()
	{
		// Called when the view is edited; from then on, setters forward to the view and Bounds and
		// FormatTypes read from it.
		this.contentIsChanged = true;

		OnChanged();
	}

	private protected override PdfContentElement CloneCore(PdfContentElementCollection? collection, PdfCloneContext? context)
	{
		return Clone(collection, context);
	}

	internal PdfVisualContentElement Clone(PdfContentElementCollection? collection, PdfCloneContext? context)
	{
		// Edited content no longer matches the form, so the copy is a flattened group instead of a
		// form reference.
		if (contentIsChanged)
		{
			content!.AcceptFontFaceChanges();

			PdfContentFormatData formatData = content.formatData;
			PdfMatrix transform = content.transform;

			// This element's format and transform are given to the view for the clone only and
			// restored afterwards.
			content.formatData = PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);
			content.transform = this.transform;

			PdfContentGroup flattened = content.Clone(collection, context);

			PdfForm? form = this.Form;

			Flatten(flattened, form);

			content.formatData = formatData;
			content.transform = transform;

			return flattened;
		}

		// Unedited forms are copied as a new form element that keeps the external object, or a
		// clone of it when copying into another document. CloneMembers copies the remaining state.
		PdfFormContent clone = new PdfFormContent(collection!, PdfContentFormatData.Initial, context != null ? externalObject.CloneIfNeeded(context.DestinationDocument) : externalObject);
		clone.CloneMembers(this, context);
		return clone;
	}

	/// <summary>
	/// Reports whether the view was edited and, if so, whether it still holds any elements; an
	/// unedited form reports false for both.
	/// </summary>
	internal bool IsContentChanged(out bool isContentNotEmpty)
	{
		if (contentIsChanged)
		{
			isContentNotEmpty = content!.Elements.Count > 0;
			return true;
		}

		isContentNotEmpty = false;
		return false;
	}

	internal void WriteFlattenedContent<TContext>(Action<PdfContentGroup, TContext> writeAction, TContext context)
	{
		// Requires an edited view, because content is dereferenced without a check. Changes are
		// accepted before the view is changed temporarily for writing.
		content!.AcceptChanges(false);
		content.BeforeFormContentWrite();

		// Flatten current content.
		PdfContentFormatData formatData = content.formatData;
		PdfMatrix transform = content.transform;
		content.formatData = PdfFormatHelper.GetCachedFormatData(this, ref this.formatData);
		content.transform = this.transform;
		List<PdfMatrix>? previousTransforms = null;
		using (content.Elements.ResetVersionAfter())
		{
			// Flattening happens in place on the view itself, and the overwritten transforms are
			// recorded for the restore step.
			Flatten(content, Form, preservePreviousTransforms: true, ref previousTransforms);
		}

		// Write contents.
		content.collection = collection;
		writeAction.Invoke(content, context);
		content.collection = null;

		// Restore previous transform.
		if (previousTransforms != null)
		{
			// i advances for every element, visual or not, matching the one-entry-per-element list
			// built by Flatten.
			int i = 0;
			foreach (PdfContentElement element in content.Elements)
			{
				if (element.IsVisual)
					((PdfVisualContentElement)element).transform = previousTransforms[i];
				i++;
			}
		}

		// Reset flatten clip.
		using (content.Elements.ResetVersionAfter())
		{
			// Removes the first element, which is where Flatten inserted the bounding box clip
			// path.
			content.Elements.RemoveFirst();
		}

		// Restore format and transform.
		content.formatData = formatData;
		content.transform = transform;

		// Runs after the format data and transform have been restored, closing the write that
		// BeforeFormContentWrite opened.
		content.AfterFormContentWrite();
	}

	#endregion

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfContentResources IPdfContentResourcesProvider.Resources => Form?.Resources ?? base.content.Resources;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfBasicContainer IPdfContentProvider.Contents
	{
		// The form's content stream is the stream that owns its dictionary; assigning a new stream
		// is not supported.
		get => Form?.dictionary.ParentStream!;
		set => throw new NotSupportedException();
	}

	/// <summary>
	/// This member and the ones below that throw are not supported for a form element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IPdfContentProvider.IsSelfContained => throw new NotSupportedException();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IPdfContentProvider.CanBreak => throw new NotSupportedException();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool IPdfContentProvider.HasInheritedResources => throw new NotSupportedException();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfDocument IPdfContentProvider.Document => base.content.document;

	/// <summary>
	/// Form content is always edited implicitly through this element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfContentEditMode IPdfContentProvider.EditMode => PdfContentEditMode.Implicit;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfPage? IPdfContentProvider.AsPage => null;

	/// <summary>
	/// Lets callers that receive the provider reach this element directly; AsPage is null because a
	/// form is never a page.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfFormContent IPdfContentProvider.AsFormContent => this;

	void IPdfContentProvider.SetResources(PdfContentResources value) => throw new NotSupportedException();
}
