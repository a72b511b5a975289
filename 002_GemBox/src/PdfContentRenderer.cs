/*
 * Translates drawing commands given in a Y-down drawing space into GemBox PDF content elements
 * added to a content collection. Each shape call first prepares its brush and pen using a bounds
 * provider, which covers opacity flattening, gradient shading and tiling patterns. It then builds
 * PDF subpaths through the nested PathBuilder and emits them via the private DrawPath. Push and
 * Pop nest element groups and carry the current transform in pdfTransform, with a cached product
 * of all enclosing group transforms. A pending softMask element, made while preparing a brush, is
 * consumed by the next emitted path or glyph run, which it is grouped with behind a clip.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;

/// <summary>
/// Represents a drawing context that writes its output into PDF content.
/// </summary>
internal partial class PdfContentRenderer : DrawingContext3 {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected readonly PdfContent pdfContent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly IContentHost host;
	/// <summary>
	/// Document-level cache that every graphics state, shading, pattern and shading-form lookup in
	/// this class goes through.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PatternCache record;
	/// <summary>
	/// One reusable builder: each path is bracketed by BeginPath and EndPath, so two path
	/// constructions must not interleave.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PathBuilder pathBuilder;
	/// <summary>
	/// Maps drawing-space points to PDF page points; mediaBoxTransform below is its inverse, both
	/// built in the constructor.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfMatrix inverseMediaBoxTransform;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfMatrix mediaBoxTransform;
	/// <summary>
	/// Transform set on elements added to the current collection, in PDF space; Push resets it to
	/// identity and Pop restores it from the group.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfMatrix pdfTransform;
	/// <summary>
	/// Lazily computed product of pdfTransform and every enclosing group's TransformMatrix. It is
	/// cleared whenever pdfTransform or the collection changes, except on Push, where the product
	/// stays the same.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	CachedValue<PdfMatrix> pdfTransformCommited;
	/// <summary>
	/// Collection that receives new elements; Push moves it into a new group and Pop moves it back
	/// to the parent collection.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfContentElementCollection elements;
	/// <summary>
	/// Set for renderers of forms and nested content; supplies the conformance flags and receives
	/// hasTransparency on Close.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfContentRenderer parentContext;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfALevel conformanceLevel;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool isPdfA;
	/// <summary>
	/// True when the conformance level requires Unicode text; forwarded to every glyph append.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool requiresUnicode;
	/// <summary>
	/// False for documents below PDF 1.4 or for conformance levels that forbid transparency; in
	/// that case brush opacity is flattened to 1.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool preserveTransparency;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	AlphaState? alphaState;
	/// <summary>
	/// Set once any brush has kept its transparency; HasTransparency exposes it and Close copies it
	/// to the parent.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool hasTransparency;
	/// <summary>
	/// Element waiting to be painted through the next drawn shape or glyph run. It is detached from
	/// elements when created. DrawPath or GroupWithSoftMask then places it after a clip inside a
	/// group and clears this field.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	PdfVisualContentElement softMask;

	public PdfContentRenderer(PdfContentGroup content, PdfContentRenderer parent = null, PdfALevel? variant = null) {
		pdfContent = content.Content;
		host = (IContentHost)pdfContent.Host;
		record = pdfContent.Document.GetPatternCache();
		pathBuilder = new PathBuilder(this);

		PdfMatrix mediaBoxMatrix;
		PdfRect mediaBoxRect;
		// Only page hosts contribute a transform to the media box; other hosts use the default
		// matrix, which ConvertMatrix also uses as identity.
		if (!(host is PdfPage)) {
			mediaBoxMatrix = default;
		} else {
			mediaBoxMatrix = host.Transform;
		}

		mediaBoxRect = (PdfRect)host.GetMediaBox();
		mediaBoxMatrix.TransformRect(ref mediaBoxRect);
		// Flips Y and moves the transformed media box's top-left corner to the origin. Example:
		// with left 0 and top 792, PDF (10, 782) maps to drawing (10, 10), and the inverse maps it
		// back.
		mediaBoxMatrix = new PdfMatrix(1, 0, 0, -1, -mediaBoxRect.Left, mediaBoxRect.Top);
		mediaBoxTransform = mediaBoxMatrix;
		mediaBoxMatrix.Invert();
		inverseMediaBoxTransform = mediaBoxMatrix;

		elements = content.Elements;
		parentContext = parent;

		// Nested renderers reuse the parent's settings, so a whole tree of renderers writes under
		// one conformance level.
		if (parentContext != null) {
			conformanceLevel = parentContext.conformanceLevel;
			isPdfA = parentContext.isPdfA;
			requiresUnicode = parentContext.requiresUnicode;
			preserveTransparency = parentContext.preserveTransparency;
		} else {
			// An explicit variant wins; otherwise the level comes from the document metadata, or
			// None when there is no metadata.
			conformanceLevel = variant.GetValueOrDefault(pdfContent.Document.Metadata?.GetConformanceLevel() ?? PdfALevel.None);
			isPdfA = ConformanceMapper.IsPdfA(conformanceLevel);
			requiresUnicode = ConformanceMapper.RequiresUnicode(conformanceLevel);
			// For this check, a document without a version counts as PDF 1.4.
			preserveTransparency = pdfContent.Document.Version.GetValueOrDefault(PdfVersion.PDF_1_4) >= PdfVersion.PDF_1_4 && !ConformanceMapper.ForbidsTransparency(conformanceLevel);
		}

		alphaState = default;
		GlyphTransform = DefaultRenderContext.Instance;
	}

	protected bool HasTransparency() {
		return hasTransparency;
	}

	private protected virtual PdfPage GetPage() {
		return host as PdfPage;
	}

	/// <summary>
	/// Walks from the current collection up through each owner group and prepends its
	/// TransformMatrix onto pdfTransform. The result maps current content coordinates into the root
	/// content's space and is cached until cleared.
	/// </summary>
	private PdfMatrix GetPdfTransformCommited() {

		if (!pdfTransformCommited.HasValue()) {
			var result = pdfTransform;

			for (var collection = elements; collection != null; collection = collection.Owner.ParentCollection) {
				result.Prepend(in collection.Owner.TransformMatrix);
			}

			pdfTransformCommited = (CachedValue<PdfMatrix>)result;
		}

		return pdfTransformCommited.GetValue();
	}

	/// <summary>
	/// Built on first use and then reused; embedding follows preserveTransparency, and automatic
	/// orientation is turned off.
	/// </summary>
	private ImageLoadOptions GetImageLoadOptions() {

		if (imageLoadOptions == null) {
			var options = new ImageLoadOptions {
				Version = pdfContent.Document.Version
			};

			options.SetEmbeddingEnabled(preserveTransparency);
			options.AutoOrient = false;
			imageLoadOptions = options;
		}

		return imageLoadOptions;
	}

	// Drawing space point to PDF point and vice versa.

	private PdfPoint ConvertPoint(Vector2 point) {
		// Drawing space is Y-down from the media box's top-left corner; the inverse transform
		// yields PDF page coordinates.
		return inverseMediaBoxTransform.Transform(PdfConversionExtensions.ToPdfPoint(point));
	}

	internal Vector2 ToUserPoint(PdfPoint point) {
		return mediaBoxTransform.Transform(point).ToVector2();
	}

	/// <summary>
	/// Re-expresses a drawing-space transform in PDF coordinates by wrapping it between the media
	/// box transform and its inverse. An identity input returns the default matrix without
	/// multiplying.
	/// </summary>
	private PdfMatrix ConvertMatrix(in Matrix3x2 transform) {

		// Optimization.
		if (transform.IsIdentity) {
			return default;
		}

		var result = PdfConversionExtensions.ToPdfMatrix(in transform);
		result.Append(in mediaBoxTransform);
		result.Prepend(in inverseMediaBoxTransform);
		return result;
	}

	/// <summary>
	/// Maps the corners to PDF points in the order bottom-left, bottom-right, top-right, top-left,
	/// then applies the committed transform so nested groups count. A rotating transform yields a
	/// quad that is not axis-aligned.
	/// </summary>
	protected PdfQuad ToQuad(PreciseRect bounds) {

		var result = new PdfQuad(
			ConvertPoint(bounds.GetBottomLeft()),
			ConvertPoint(bounds.GetBottomRight()),
			ConvertPoint(bounds.GetTopRight()),
			ConvertPoint(bounds.GetTopLeft())
		);

		GetPdfTransformCommited().Transform(ref result);
		return result;
	}

	/// <summary>
	/// Virtual hook for derived renderers; here the bitmap goes through BitmapCache with the
	/// default rendering profile.
	/// </summary>
	protected virtual CachedImage DecodeImageData(BitmapImageSource imageSource) {
		return BitmapCache.GetImage(imageSource, null, RenderingProfile.Default);
	}

	/// <summary>
	/// Decodes the cached bytes into a new PdfImage. Any exception during decoding or adjustment
	/// makes it return null, which DrawImage treats as nothing to draw.
	/// </summary>
	protected virtual PdfImage CreateImage(CachedImage imageData) {

		PdfImage pdfImage;

		try {
			pdfImage = PdfImage.CreateEmpty();
			PdfColorSpace colorSpace;
			IccBasedColorSpace icc;

			using (var stream = new MemoryStream(imageData.GetImageData())) {
				ImageEncoder3.Decode(pdfImage, stream, GetImageLoadOptions(), RenderingProfile.Default, null);
			}

			// For PDF/A, an ICC-based color space whose profile is not usable is replaced by its
			// alternate color space, or by the fallback when there is no alternate.
			if (isPdfA) {
				colorSpace = pdfImage.ColorSpace;

				if (colorSpace != null && colorSpace.Family == PdfColorSpaceFamily.ICCBased) {
					icc = colorSpace as IccBasedColorSpace;

					if (icc != null && !icc.IsProfileUsable()) {
						pdfImage.ColorSpace = icc.GetAlternateColorSpace() ?? icc.GetFallbackColorSpace();
					}
				}
			}

			pdfImage.SetMetadataText(imageData.GetFirstLabel(), imageData.GetSecondLabel());

			// Interpolation is requested only outside PDF/A and only for flagged image data.
			if (!isPdfA && imageData.IsFlagged()) {
				pdfImage.SetInterpolate(true);
			}

		} catch {
			pdfImage = null;
		}

		return pdfImage;
	}

	/// <summary>
	/// Page and line numbers are not tracked: both read as 0, and the setter discards the value.
	/// </summary>
	public override int PageNumber => 0;

	public override int LineNumber {
		get => 0;
		set { }
	}

	/// <summary>
	/// Passes transparency one level up; a root learns of transparency anywhere below it as long as
	/// children are closed before their parents.
	/// </summary>
	public override void Close() {
		if (hasTransparency && parentContext != null) {
			parentContext.hasTransparency = true;
		}
	}

	/// <summary>
	/// Paints the whole media box with the brush. RectangleBounds gives the brush that box in
	/// drawing space, so gradients and patterns are laid out over the full page area.
	/// </summary>
	public override void Clear(Brush4 brush) {

		var pdfPageRectangle = host.GetMediaBox();

		if (!brush.IsNone()) {

			var boundsProvider = new RectangleBounds(pdfPageRectangle, in mediaBoxTransform);

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		// The rectangle is built directly in PDF coordinates, bypassing PathBuilder, and is drawn
		// with the default Stroke value as its pen.
		DrawPath(new List<PdfSubpath> { new PdfSubpath(new PdfPoint(pdfPageRectangle.Left, pdfPageRectangle.Bottom), pdfPageRectangle.Width, pdfPageRectangle.Height, false) }, brush, default, PdfFillRule.NonzeroWindingNumber);
	}

	/// <summary>
	/// As in every shape method here, the paint is prepared first, because gradients and patterns
	/// need the shape's bounds. Only then is the geometry built and emitted; a line has no fill.
	/// </summary>
	public override void DrawLine(Stroke pen, Vector2 startPoint, Vector2 endPoint) {

		if (!pen.IsInvisible()) {

			var boundsProvider = new LineFillOperation(startPoint, endPoint, in pen);

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.AddLine(startPoint, endPoint);
		DrawPath(pathBuilder.EndPath(out var fillRule), Brush4.None, pen, fillRule);
	}

	/// <summary>
	/// Fill and stroke use separate bounds providers; the stroke provider also receives the pen
	/// thickness.
	/// </summary>
	public override void DrawRectangle(Brush4 brush, Stroke pen, PreciseRect rect) {

		if (!brush.IsNone()) {

			var boundsProvider = new TransformContext(in rect);

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		if (!pen.IsInvisible()) {

			var boundsProvider = new RectStrokeSpec(in rect, pen.GetThickness());

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.AddRectangle(rect, true, true);
		DrawPath(pathBuilder.EndPath(out var fillRule), brush, pen, fillRule);
	}

	/// <summary>
	/// Same flow as DrawRectangle: the bounds come from the rectangle itself, while the corner
	/// radius only shapes the path.
	/// </summary>
	public override void DrawRoundedRectangle(Brush4 brush, Stroke pen, PreciseRect rect, DoubleSize cornerRadius) {

		if (!brush.IsNone()) {

			var boundsProvider = new TransformContext(in rect);

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		if (!pen.IsInvisible()) {

			var boundsProvider = new RectStrokeSpec(in rect, pen.GetThickness());

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.AddRoundedRectangle(rect, cornerRadius, true, true);
		DrawPath(pathBuilder.EndPath(out var fillRule), brush, pen, fillRule);
	}

	/// <summary>
	/// The fill provider is created outside the brush check because the stroke provider reuses its
	/// fill bounds.
	/// </summary>
	public override void DrawEllipse(Brush4 brush, Stroke pen, Vector2 center, DoubleSize radius) {

		var boundsProvider = new EllipseFillOperation(center, radius);

		if (!brush.IsNone()) {

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		if (!pen.IsInvisible()) {

			var strokeBoundsProvider = new ShapeBounds(center, radius, pen.GetThickness(), boundsProvider.GetFillBounds());

			ApplyPenBrush(ref pen, ref strokeBoundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.AddEllipse(center, radius, true, true);
		DrawPath(pathBuilder.EndPath(out var fillRule), brush, pen, fillRule);
	}

	/// <summary>
	/// The path is left open and only the pen paints it.
	/// </summary>
	public override void DrawPolyline(Stroke pen, Vector2[] points) {

		if (!pen.IsInvisible()) {

			var boundsProvider = new PolylineStrokeBounds(points, in pen);

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.AddPolyline(points, points.Length);
		DrawPath(pathBuilder.EndPath(out var fillRule), Brush4.None, pen, fillRule);
	}

	/// <summary>
	/// The caller's fill rule is set on the builder and comes back from EndPath as the matching PDF
	/// rule.
	/// </summary>
	public override void DrawPolygon(Brush4 brush, Stroke pen, Vector2[] points, FillRule2 fillRule) {

		if (!brush.IsNone()) {

			var boundsProvider = new PolylineShape(points);

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		if (!pen.IsInvisible()) {

			var boundsProvider = new PolylineStrokeBounds(points, in pen);

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.SetFillRule(fillRule);
		pathBuilder.AddPolygon(points, points.Length, true, true);
		DrawPath(pathBuilder.EndPath(out var pdfFillRule), brush, pen, pdfFillRule);
	}

	public override void DrawPath(Brush4 brush, Stroke pen, PathGeometry4 pathGeometry) {

		// The fill bounds of the geometry are computed once and reused when building the stroke
		// bounds.
		var boundsProvider = new PathFillOperation(pathGeometry);

		if (!brush.IsNone()) {

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, true);
		}

		if (!pen.IsInvisible()) {

			var strokeBoundsProvider = new CachedMatrixTransform(pathGeometry, in pen, boundsProvider.GetFillBounds());

			ApplyPenBrush(ref pen, ref strokeBoundsProvider, false);
		}

		pathBuilder.BeginPath();
		pathBuilder.ApplySettings(pathGeometry.GetSettings()).SetFillRule(pathGeometry.GetFillRule()).AddGeometry(pathGeometry);
		DrawPath(pathBuilder.EndPath(out var fillRule), brush, pen, fillRule);
	}

	/// <summary>
	/// Emits the geometry without preparing brush or pen, so no gradient, pattern or opacity
	/// conversion happens here.
	/// </summary>
	private protected override void DrawPathCore(Brush4 brush, Stroke pen, PathGeometry4 pathGeometry) {
		pathBuilder.BeginPath();
		pathBuilder.ApplySettings(pathGeometry.GetSettings()).SetFillRule(pathGeometry.GetFillRule()).AddGeometry(pathGeometry);
		DrawPath(pathBuilder.EndPath(out var fillRule), brush, pen, fillRule);
	}

	public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 baselineStartPoint) {

		// The glyph provider appends the text and moves lastConverted to the newest element. The
		// loops below walk back through Previous until they reach the element that was last before
		// the call, so they touch only the new elements.
		var brush = glyphRun.Context.GetBrush();

		if (!brush.IsNone()) {

			var boundsProvider = new GlyphRunBounds(in glyphRun, baselineStartPoint, GlyphTransform);

			// isOpaque is false for TrueType or OpenType fonts with data; only when it is true can
			// a tile brush be drawn as a separate form through a text clip.
			var isOpaque = !glyphRun.Context.GetFontFace().GetTypeface().GetFont().IsTrueTypeOrOpenTypeWithData();

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, isOpaque);
		}

		var last = elements.Last;
		var lastConverted = last;

		pdfContent.GetGlyphProvider().Append(glyphRun, ConvertPoint(baselineStartPoint).ToVector2(), brush, elements, ref lastConverted, requiresUnicode);

		// The text is already placed at the converted baseline, so only a non-identity
		// pdfTransform has to be set on the new elements.
		if (!pdfTransform.HasIdentityKind()) {

			for (var element = lastConverted; element != last; element = element.Previous) {

				// Apply Transform to all appended elements.
				if (element.IsVisualContent()) {
					((PdfVisualContentElement)element).TransformMatrix = pdfTransform;
				}
			}
		}

		// A soft mask left by brush preparation is painted through the new glyphs; if the
		// collection was empty before, the range starts at its first element.
		if (softMask != null) {
			GroupWithSoftMask(last != null ? last.Next : elements.First, lastConverted);
		}
	}

	public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke pen) {

		var brush = glyphRun.Context.GetBrush();

		var glyphRunRect = PreciseRect.Invalid;

		if (!brush.IsNone()) {

			var boundsProvider = new DeferredGlyphRun(in glyphRun, in transform, GlyphTransform);

			var isOpaque = !glyphRun.Context.GetFontFace().GetTypeface().GetFont().IsTrueTypeOrOpenTypeWithData();

			ApplyBrushOrOpacity(ref brush, ref boundsProvider, false, false, isOpaque);
			glyphRunRect = boundsProvider.GetBaseBounds();
		}

		if (!pen.IsInvisible()) {

			var boundsProvider = new ShadowBrush(in glyphRun, in transform, GlyphTransform, pen.GetThickness(), glyphRunRect);

			ApplyPenBrush(ref pen, ref boundsProvider, false);
		}

		// Get translation.
		var originalTransform = transform;
		// The translation becomes the text origin, and the remaining linear part is prepended to
		// each text element's TextMatrix. Example: a scale-2 matrix with translation (30, 40)
		// places text at ConvertPoint((30, 40)) with the converted scale as its text matrix.
		var translationVector = transform.Translation;
		originalTransform.Translation = default;

		var last = elements.Last;
		var lastConverted = last;

		pdfContent.GetGlyphProvider().Append(glyphRun, ConvertPoint(translationVector).ToVector2(), brush, elements, ref lastConverted, requiresUnicode);

		// isClipSet only means that pdfTransform is not the identity.
		var isClipSet = !pdfTransform.HasIdentityKind();
		var isTransformSet = !originalTransform.IsIdentity;

		if (isClipSet || isTransformSet) {

			var transformMatrix = isTransformSet ? ConvertMatrix(in originalTransform) : default;

			for (var element = lastConverted; element != last; element = element.Previous) {

				if (element.ElementType == PdfContentElementType.Text) {

					var pdfTextContent = (PdfTextContent)element;

					// Apply Transform to all appended elements.
					if (isClipSet) {
						pdfTextContent.TransformMatrix = pdfTransform;
					}

					if (isTransformSet) {
						pdfTextContent.TextMatrix.Prepend(in transformMatrix);
					}
				}
			}
		}

		// The stroke is added in one of four ways: stroke-only rendering when there is no fill;
		// fill-and-stroke on the same elements when the stroke is opaque and shares the fill's
		// soft mask; stroke-only clones after each element otherwise; or, with a pending soft
		// mask, clones added after the masked group.
		if (!pen.IsInvisible()) {
			var p = pdfContent.GetGlyphProvider().Convert(pen, out var strokeMask);

			if (softMask == null) {
				if (brush.IsNone()) {
					for (var element = lastConverted; element != last; element = element.Previous) {
						if (element.IsVisualContent()) {
							var visual = (PdfVisualContentElement)element;
							GraphicsStateExtensions.SetRenderingMode(visual, PaintMode.Stroke, false);
							GraphicsStateExtensions.SetStrokeState(visual, p);
							GraphicsStateExtensions.SetSoftMask(visual, strokeMask, false);
						}
					}
				} else if (p.GetAlpha() == 1 && strokeMask == GetFirstSoftMask(lastConverted, last)) {
					for (var element = lastConverted; element != last; element = element.Previous) {
						if (element.IsVisualContent()) {
							var visual = (PdfVisualContentElement)element;
							GraphicsStateExtensions.SetRenderingMode(visual, PaintMode.FillStroke, false);
							GraphicsStateExtensions.SetStrokeState(visual, p);
						}
					}
				} else {
					for (var element = lastConverted; element != last; element = element.Previous) {
						if (element.IsVisualContent()) {
							// Each clone is inserted right after its source, so walking backward
							// through Previous never revisits a clone.
							var visual = (PdfVisualContentElement)elements.AddClone(element, element.Next);
							GraphicsStateExtensions.SetRenderingMode(visual, PaintMode.Stroke, false);
							GraphicsStateExtensions.SetStrokeState(visual, p);
							GraphicsStateExtensions.SetSoftMask(visual, strokeMask, false);
						}
					}
				}
			} else {
				// The group ends with the soft mask element, so the loop stops before it. The
				// glyphs inside the group were switched to clip mode, and the clones added after
				// it give the visible strokes.
				var range = GroupWithSoftMask(last != null ? last.Next : elements.First, lastConverted);
				var innerLast = range.First;
				lastConverted = range.Last;
				for (; innerLast != lastConverted; innerLast = innerLast.Next) {
					if (innerLast.IsVisualContent()) {
						var copy = (PdfVisualContentElement)elements.AddClone(innerLast, null);
						GraphicsStateExtensions.SetRenderingMode(copy, PaintMode.Stroke, false);
						GraphicsStateExtensions.SetStrokeState(copy, p);
						GraphicsStateExtensions.SetSoftMask(copy, strokeMask, false);
					}
				}
			}
		} else {
			if (softMask != null) {
				GroupWithSoftMask(last != null ? last.Next : elements.First, lastConverted);
			}
		}
	}

	public override void DrawImage(ImageSource3 imageSource, PreciseRect rect) {

		var formImageSource = imageSource as PdfForm;
		CachedImage imageData;
		BitmapImageSource bitmapSource;
		PdfImage pdfImage;
		// Both branches place content by its bottom-left corner converted to PDF. Sources that are
		// neither a PdfForm nor a BitmapImageSource draw nothing.
		var origin = ConvertPoint(rect.GetBottomLeft());

		if (formImageSource == null) {

			bitmapSource = imageSource as BitmapImageSource;

			if (bitmapSource == null) {
				return;
			}

		} else {

			// When the collection already holds elements, the form goes into a new group rather
			// than directly into the collection.
			var rootContent = elements.Count > 0 ? elements.AddGroup(TextAppearance.Default).Elements : elements;
			var formSize = formImageSource.Size;
			var xObject = rootContent.AddForm(formImageSource, TextAppearance.Default);
			// A form is scaled from its own size to the rectangle. Example: a 100x50 form drawn
			// into a 200x50 rectangle gets scale (2, 1).
			xObject.TransformMatrix = new PdfMatrix(rect.GetWidth() / formSize.Width, 0, 0, rect.GetHeight() / formSize.Height, origin.X, origin.Y);
			xObject.TransformMatrix.Prepend(in pdfTransform);
			return;
		}

		imageData = DecodeImageData(bitmapSource);

		if (imageData != null) {

			pdfImage = CreateImage(imageData);

			if (pdfImage != null) {

				var target = (elements.Count > 0 ? elements.AddGroup(TextAppearance.Default).Elements : elements).AddImage(pdfImage, TextAppearance.Default, false, false);
				// Image XObjects occupy the unit square in PDF, so the rectangle's width and
				// height serve directly as scale factors.
				target.TransformMatrix = new PdfMatrix(rect.GetWidth(), 0, 0, rect.GetHeight(), origin.X, origin.Y);
				target.TransformMatrix.Prepend(in pdfTransform);
			}
		}
	}

	private void DrawPath(List<PdfSubpath> pdfSubpaths, Brush4 brush, Stroke pen, PdfFillRule pdfRule) {
		// The cache returns the fill and stroke graphics states plus the paint mode that the brush
		// and pen call for.
		var fill = record.GetGraphicsState(brush, pen, out var stroke, out var paintMode);

		if (paintMode == PathPaintMode.FillStroke) {

			// One combined path cannot serve when the pen is transparent, the two states differ,
			// or a soft mask must be painted through the fill; fill and stroke then become
			// separate elements.
			if (pen.GetPaint().IsTransparent() || stroke != fill || softMask != null) {

				if (softMask == null) {
					elements.AddPath(pdfSubpaths, fill, PathPaintMode.Fill, pdfRule, PdfFillRule.NonzeroWindingNumber).TransformMatrix = pdfTransform;
				} else {
					// The fill shape becomes a clip inside a new group, the pending soft mask is
					// painted through it, and the path's rule goes in the clip-rule slot.
					var content = elements.AddGroup().Elements;
					content.AddPath(pdfSubpaths, fill, PathPaintMode.Clip, PdfFillRule.NonzeroWindingNumber, pdfRule).TransformMatrix = pdfTransform;
					content.AddLast(softMask);
					softMask = null;
				}

				// The subpaths are cloned because the fill element already holds the original
				// list.
				elements.AddPath(pdfSubpaths.ConvertAll(x => x.Clone()), stroke, PathPaintMode.Stroke, pdfRule, PdfFillRule.NonzeroWindingNumber).TransformMatrix = pdfTransform;
				return;
			}
		}

		// Common case: a single element with the requested paint mode.
		if (softMask == null) {
			elements.AddPath(pdfSubpaths, fill, paintMode, pdfRule, PdfFillRule.NonzeroWindingNumber).TransformMatrix = pdfTransform;
			return;
		}

		var group = elements.AddGroup().Elements;
		group.AddPath(pdfSubpaths, fill, PathPaintMode.Clip, PdfFillRule.NonzeroWindingNumber, pdfRule).TransformMatrix = pdfTransform;
		group.AddLast(softMask);
		softMask = null;
	}

	/// <summary>
	/// Moves the elements from first to last into a new group, turns its text into clip-only text
	/// and appends the pending soft mask, so the mask paints only inside the glyph shapes. The
	/// field is then cleared because the mask is consumed.
	/// </summary>
	private PdfContentElementCollection GroupWithSoftMask(PdfContentElement first, PdfContentElement last) {
		var result = this.elements.Group(first, last).Elements;

		foreach (var element in result) {
			if (element.ElementType == PdfContentElementType.Text) {
				GraphicsStateExtensions.SetRenderingMode((PdfTextContent)element, PaintMode.Clip, false);
			}
		}

		result.AddLast(softMask);
		softMask = null;
		return result;
	}

	/// <summary>
	/// Returns whether the brush was replaced, so ApplyPenBrush rebuilds the pen only then. Opacity
	/// is resolved first; a gradient may then collapse into a simpler brush; bounds are applied in
	/// absolute mode; and only a remaining gradient or pattern is converted to PDF paint.
	/// </summary>
	private bool ApplyBrushOrOpacity<TBoundsProvider>(ref Brush4 brush, ref TBoundsProvider boundsProvider, bool isForTextFill, bool isForTextStroke, bool isOpaque) where TBoundsProvider : BoundsProvider {

		var changed = ApplyOpacity(ref brush, out var isTransparent);

		if (brush.GetColorSpace().GetKind() == ColorSpaceKind2.Gradient) {
			var gradient = (LinearGradientBrush)brush.GetColorSpace();
			brush = gradient.Simplify(brush.GetOpacity());

			// Simplify returning a brush with a different color space counts as a change even when
			// opacity was left alone.
			if (brush.GetColorSpace() != gradient) {
				changed = true;
			}
		}

		BoundsExtensions.ApplyBounds(ref brush, ref boundsProvider, CoordinateMode2.Absolute);

		var colorSpace = brush.GetColorSpace();

		switch (colorSpace.GetKind()) {
			case ColorSpaceKind2.Gradient:
				ApplyGradientBrush(ref brush, (LinearGradientBrush)colorSpace, ref boundsProvider, isTransparent, isForTextFill, isForTextStroke);
				changed = true;
				break;

			case ColorSpaceKind2.Pattern:
				ApplyTilingPatternBrush(ref brush, (PatternPaint)colorSpace, ref boundsProvider, isOpaque);
				changed = true;
				break;
		}

		return changed;
	}

	/// <summary>
	/// When transparency is allowed, the brush is kept and hasTransparency is set. Otherwise
	/// opacity is forced to 1 through alphaState, and isTransparent is cleared so that later steps
	/// build no masks.
	/// </summary>
	private bool ApplyOpacity(ref Brush4 brush, out bool isTransparent) {

		if (isTransparent = brush.IsTransparent()) {

			if (preserveTransparency) {
				hasTransparency = true;

			} else {
				brush = brush.WithOpacity(alphaState, 1);
				isTransparent = false;
				return true;

			}
		}

		return false;
	}

	private void ApplyPenBrush<TRenderBoundsProvider>(ref Stroke pen, ref TRenderBoundsProvider boundsProvider, bool isForTextFill) where TRenderBoundsProvider : BoundsProvider {

		// Pens pass isOpaque as false, so a pen's tiling pattern always becomes a pattern color
		// and never a clipped form.
		var brush = pen.GetPaint();

		if (ApplyBrushOrOpacity(ref brush, ref boundsProvider, isForTextFill, false, false)) {
			pen = pen.WithPaint(brush);
		}
	}

	/// <summary>
	/// Turns a gradient into PDF paint: a plain color when solid, a shading pattern for fills, or a
	/// shading element stored as softMask for text stroke. Transparency is split into a
	/// full-opacity color brush and a separate alpha brush, which becomes either a constant opacity
	/// or a shading-form mask.
	/// </summary>
	private void ApplyGradientBrush<TBoundsProvider>(ref Brush4 brush, LinearGradientBrush gradient, ref TBoundsProvider boundsProvider, bool isTransparent, bool isForTextFill, bool isForTextStroke) where TBoundsProvider : BoundsProvider {

		GradientShader shader;
		SoftMask mask;
		double opacity;
		var bounds = PreciseRect.Invalid;

		// Spread methods other than the default need the painted area: the gradient is extended to
		// cover it, and an empty area turns the brush into Brush4.None so nothing is painted.
		if (gradient.GetSpreadMethod() != default) {
			bounds = boundsProvider.GetBounds();

			if (bounds.IsDegenerate()) {
				brush = Brush4.None;
				return;
			}

			gradient = gradient.ExtendForRect(in bounds);
		}

		ColorValue4 color;
		Matrix3x2 matrix;
		bool maskApplied;
		LinearGradientBrush maskGradient;
		PdfMatrix pdfMatrix;
		Brush4 colorBrush, alphaBrush;

		// Only transparent brushes get an alpha brush; otherwise alphaBrush stays default and is
		// read only under isTransparent.
		if (isTransparent) {
			colorBrush = gradient.ToBrush(null, 1);
			alphaBrush = gradient.AdjustBrightness(brush.GetOpacity());
		} else {
			colorBrush = new Brush4(gradient);
			alphaBrush = default;
		}

		shader = (GradientShader)gradient.GetTransform();

		// Shader geometry is converted to PDF space only when some part is a real gradient;
		// gradient kinds other than linear and radial throw NotSupportedException.
		if (!colorBrush.GetColorSpace().IsSolid() || isTransparent && !alphaBrush.GetColorSpace().IsSolid()) {
			switch (shader.GetKind()) {
				case GradientType.LinearVector:
					shader = ConvertLinearGradient((LinearGradientShader)shader);
					break;
				case GradientType.Radial:
					shader = ConvertRadialGradient((RadialGradient)shader);
					break;
				default:
					throw new NotSupportedException();
			}
		}

		mask = null;
		opacity = 1;
		maskApplied = false;

		if (colorBrush.GetColorSpace().IsSolid()) {
			color = PdfConversionExtensions.CreateColorValue(colorBrush);

		} else if (isForTextStroke) {
			// For text stroke, the shading itself becomes the pending softMask. It is positioned
			// by the shader matrix and then pdfTransform, and removed from elements until grouping
			// places it. The stroke color is plain black.
			softMask = elements.AddShading(record.GetShading(new LinearGradientBrush((LinearGradientBrush)colorBrush.GetColorSpace(), shader).NormalizeTransform()), null);
			softMask.TransformMatrix = PdfConversionExtensions.ToPdfMatrix(in shader.Matrix);
			softMask.TransformMatrix.Prepend(in pdfTransform);
			elements.Remove(softMask);
			color = ColorSpaceDefaults.Black;
			colorBrush = default;

		} else {
			maskGradient = null;
			var maskRect = default(PdfRect);

			// Transparent text fill folds the alpha into the shading pattern. A constant alpha
			// becomes opacity; a gradient alpha becomes a mask gradient over maskRect, whose
			// bounds are converted to PDF through the bounds transform and pdfTransform.
			if (isTransparent & isForTextFill) {

				if (alphaBrush.GetColorSpace().IsSolid()) {
					opacity = alphaBrush[0];

				} else {

					// Bounds start as Invalid and are fetched here only when the spread step did
					// not fetch them already.
					if (bounds.IsNegative()) {
						bounds = boundsProvider.GetBounds();

						if (bounds.IsDegenerate()) {
							brush = Brush4.None;
							return;
						}
					}

					var alphaGradient = (LinearGradientBrush)alphaBrush.GetColorSpace();
					matrix = shader.Matrix * pdfTransform.ToNumericsMatrix();
					maskGradient = new LinearGradientBrush(alphaGradient, shader.ApplyTransform(in matrix));
					var origin = ConvertPoint(bounds.GetBottomLeft());
					maskRect = new PdfRect(origin.X, origin.Y, bounds.GetWidth(), bounds.GetHeight());
					matrix = boundsProvider.GetTransform();
					var boundsMatrix = ConvertMatrix(in matrix);
					boundsMatrix.Prepend(in pdfTransform);
					boundsMatrix.TransformRect(ref maskRect);
				}

				maskApplied = true;
			}

			// The shading pattern uses the full committed transform, because PDF places patterns
			// in the page's default space rather than in the current one.
			matrix = shader.Matrix * GetPdfTransformCommited().ToNumericsMatrix();
			color = new PdfPatternPaint(record.GetShadingPattern(new LinearGradientBrush((LinearGradientBrush)colorBrush.GetColorSpace(), shader.ApplyTransform(in matrix)), maskGradient, maskRect, opacity));
		}

		// For the remaining transparency, a solid alpha gives a constant opacity and a gradient
		// alpha gives a shading-form mask over the painted bounds.
		if (isTransparent && !maskApplied) {

			if (alphaBrush.GetColorSpace().IsSolid()) {
				opacity = alphaBrush[0];

			} else if (isForTextStroke && softMask != null) {

				if (bounds.IsNegative()) {
					bounds = boundsProvider.GetBounds();

					if (bounds.IsDegenerate()) {
						brush = Brush4.None;
						return;
					}
				}

				var origin = ConvertPoint(bounds.GetBottomLeft());
				var maskRect = new PdfRect(origin.X, origin.Y, bounds.GetWidth(), bounds.GetHeight());
				var shaderMatrix = PdfConversionExtensions.ToPdfMatrix(in shader.Matrix);

				// For the text-stroke mask, the rectangle is taken into the shader's own space
				// through its inverse, and the mask shading uses an identity shader transform. A
				// matrix that cannot be inverted leaves no mask.
				if (shaderMatrix.Invert()) {
					matrix = boundsProvider.GetTransform();
					pdfMatrix = ConvertMatrix(in matrix);
					shaderMatrix.Append(in pdfMatrix);
					shaderMatrix.TransformRect(ref maskRect);
					mask = record.GetShadingForm(maskRect, new LinearGradientBrush((LinearGradientBrush)alphaBrush.GetColorSpace(), shader.WithIdentityTransform()));
				}

			} else {

				if (bounds.IsNegative()) {
					bounds = boundsProvider.GetBounds();

					if (bounds.IsDegenerate()) {
						brush = Brush4.None;
						return;
					}
				}

				var origin = ConvertPoint(bounds.GetBottomLeft());
				var maskRect = new PdfRect(origin.X, origin.Y, bounds.GetWidth(), bounds.GetHeight());
				matrix = boundsProvider.GetTransform();
				pdfMatrix = ConvertMatrix(in matrix);
				pdfMatrix.TransformRect(ref maskRect);
				mask = record.GetShadingForm(maskRect, new LinearGradientBrush((LinearGradientBrush)alphaBrush.GetColorSpace(), shader));
			}

			// With a pending softMask, the alpha goes onto that element's graphics state instead,
			// using SoftMask.None when no mask was built. Opacity and mask are then reset so the
			// brush stays plain.
			if (isForTextStroke && softMask != null) {
				var element = softMask;
				PdfBasicObject maskObject;

				if (mask == null) {
					maskObject = null;
				} else {
					maskObject = mask.GetDictionary();
				}

				if (maskObject == null) {
					maskObject = SoftMask.None;
				}

				element.GraphicsState = record.GetGraphicsState(opacity, maskObject);
				opacity = 1;
				mask = null;
			}
		}

		// A mask is carried by wrapping the color together with it; otherwise the color values
		// themselves are the paint.
		brush = new Brush4(colorBrush.GetColorSpace(), opacity, mask != null ? new WrappedPaint(color, mask) : (IList<double>)color);
	}

	/// <summary>
	/// Converts the endpoints and matrix to PDF space. When the matrix decomposes into one scale
	/// and an offset, these are also applied to the endpoints, and the full matrix is still kept on
	/// the shader.
	/// </summary>
	private LinearGradientShader ConvertLinearGradient(LinearGradientShader shader) {

		var start = ConvertPoint(shader.GetStartPoint());
		var end = ConvertPoint(shader.GetEndPoint());
		var matrix = ConvertMatrix(in shader.Matrix);

		if (matrix.TryDecomposeAt(out var scale, out var offset)) {
			start = new PdfPoint(start.X * scale + offset.X, start.Y * scale + offset.Y);
			end = new PdfPoint(end.X * scale + offset.X, end.Y * scale + offset.Y);
		}

		var transform = matrix.ToNumericsMatrix();
		return new LinearGradientShader(start.ToVector2(), end.ToVector2(), CoordinateMode2.Absolute, in transform);
	}

	/// <summary>
	/// Same as the linear case, with the radius scaled too. Example: scale 2 and offset (5, 0) turn
	/// center (10, 20) and radius 3 into (25, 40) and 6.
	/// </summary>
	private RadialGradient ConvertRadialGradient(RadialGradient shader) {

		var center = ConvertPoint(shader.GetCenter());
		var origin = ConvertPoint(shader.GetOrigin());
		var radius = shader.GetRadius();
		var matrix = ConvertMatrix(in shader.Matrix);

		if (matrix.TryDecomposeAt(out var scale, out var offset)) {
			center = new PdfPoint(center.X * scale + offset.X, center.Y * scale + offset.Y);
			origin = new PdfPoint(origin.X * scale + offset.X, origin.Y * scale + offset.Y);
			radius *= scale;
		}

		var transform = matrix.ToNumericsMatrix();
		return new RadialGradient(center.ToVector2(), origin.ToVector2(), radius, shader.IsExtended(), CoordinateMode2.Absolute, in transform);
	}

	private void ApplyTilingPatternBrush<TBoundsProvider>(ref Brush4 brush, PatternPaint pattern, ref TBoundsProvider boundsProvider, bool isOpaque) where TBoundsProvider : BoundsProvider {

		var tileBrush = (TransformedBrush)pattern.GetMask();
		PdfFormContent form;
		double opacity;
		PdfTilingPattern tilingPattern;
		PdfMatrix matrix;
		var viewport = tileBrush.GetViewport();
		var viewbox = tileBrush.GetViewbox();
		// The tile's viewbox is moved to PDF coordinates by its bottom-left corner, and its
		// transform is converted as well.
		var origin = ConvertPoint(viewbox.GetBottomLeft());
		viewbox = new PreciseRect(origin.X, origin.Y, viewbox.GetWidth(), viewbox.GetHeight());
		matrix = ConvertMatrix(in tileBrush.Transform2);
		var transform = matrix.ToNumericsMatrix();

		// For opaque fills with no viewport mode, the pattern is drawn once as a form that becomes
		// the pending softMask, placed by the pattern transform and pdfTransform and detached from
		// elements. The brush becomes solid black gray so the shape works as the clip.
		if (isOpaque) {

			if (!tileBrush.GetViewportMode().HasValue) {
				tilingPattern = record.GetTilingPattern(pattern.WithMask(new TransformedBrush(tileBrush.GetViewportMode(), in viewport, in viewbox, tileBrush.GetStretchMode(), in transform)), this);
				form = elements.AddForm(tilingPattern.ToForm(pdfContent.Document, false), null);
				opacity = brush.GetOpacity();

				// An opacity other than 1 is written into the form's state.
				if (opacity != 1) {
					form.SetStrokeOpacity(opacity);
					form.SetMiterLimit(opacity);
				}

				softMask = form;
				softMask.TransformMatrix = tilingPattern.Transform;
				softMask.TransformMatrix.Prepend(in pdfTransform);
				elements.Remove(softMask);
				brush = new Brush4(ColorSpace2.DeviceGray, 1, ColorSpaceDefaults.Black);
				return;
			}
		}

		// Otherwise the tile transform is combined with the committed transform, because PDF
		// places tiling patterns in the page's default space. The brush keeps its opacity and gets
		// a pattern color.
		matrix = GetPdfTransformCommited();
		var commitedTransform = matrix.ToNumericsMatrix();
		MatrixExtensions.MultiplyBy(ref transform, in commitedTransform);
		tilingPattern = record.GetTilingPattern(pattern.WithMask(new TransformedBrush(tileBrush.GetViewportMode(), in viewport, in viewbox, tileBrush.GetStretchMode(), in transform)), this);
		brush = new Brush4(pattern, brush.GetOpacity(), new PdfPatternPaint(tilingPattern));
	}

	/// <summary>
	/// Walks backward from first until last and returns the soft mask of the first visual element
	/// it meets, or SoftMask.None if there is none.
	/// </summary>
	private static PdfBasicObject GetFirstSoftMask(PdfContentElement first, PdfContentElement last) {
		for (var element = first; element != last; element = element.Previous) {
			if (element.IsVisualContent()) {
				return ((PdfVisualContentElement)element).GraphicsState.GetLine().GetSoftMask();
			}
		}

		return SoftMask.None;
	}

	/// <summary>
	/// The child renderer inherits its conformance settings from this one.
	/// </summary>
	public virtual DrawingContext3 CreateContentContext(PdfContent content) {
		return new PdfContentRenderer(content, this, null);
	}

	/// <summary>
	/// Layers and blend modes are not written; both layer calls do nothing.
	/// </summary>
	public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint mask = null) {
	}

	public override void PopLayer() {
	}

	/// <summary>
	/// Wraps the following content in a group that takes over the current transform; the committed
	/// product is unchanged, so its cache stays valid.
	/// </summary>
	public override void Push() {
		var group = elements.AddGroup(TextAppearance.Default);
		group.TransformMatrix = pdfTransform;
		elements = group.Elements;
		pdfTransform = PdfMatrix.Identity;
	}

	/// <summary>
	/// A trailing group with an identity transform is merged into the popped group. Then the parent
	/// collection and its transform are restored and the cache is cleared. Each Pop undoes one
	/// Push.
	/// </summary>
	public override void Pop() {
		var group = elements.Owner;
		var lastGroup = group.Elements.Last as PdfContentGroup;

		if (lastGroup != null && lastGroup.TransformMatrix.HasIdentityKind()) {
			lastGroup.UnwrapIntoParent();
		}

		elements = group.ParentCollection;
		pdfTransform = group.TransformMatrix;
		pdfTransformCommited = default;
	}

	/// <summary>
	/// The converted matrix is appended to pdfTransform, so later elements get the combined
	/// transform; the cached product is cleared.
	/// </summary>
	public override void PrependTransform(Matrix3x2 transform) {
		var matrix = ConvertMatrix(in transform);
		pdfTransform.Append(in matrix);
		pdfTransformCommited = default;
	}

	/// <summary>
	/// Adds a clip-only path to the current collection, with the rule in the clip slot and no fill
	/// painted.
	/// </summary>
	public override void IntersectClip(PreciseRect rect) {
		pathBuilder.BeginPath();
		pathBuilder.AddRectangle(rect, true, true);
		elements.AddPath(pathBuilder.EndPath(out var fillRule), TextAppearance.Default, PathPaintMode.Clip, PdfFillRule.NonzeroWindingNumber, fillRule).TransformMatrix = pdfTransform;
	}

	public override void IntersectClip(PathGeometry4 pathGeometry) {
		pathBuilder.BeginPath();
		pathBuilder.ApplySettings(pathGeometry.GetSettings()).SetFillRule(pathGeometry.GetFillRule()).AddGeometry(pathGeometry);
		elements.AddPath(pathBuilder.EndPath(out var fillRule), TextAppearance.Default, PathPaintMode.Clip, PdfFillRule.NonzeroWindingNumber, fillRule).TransformMatrix = pdfTransform;
	}

	/// <summary>
	/// Each run is appended with no brush, positioned and transformed as in DrawGlyphRun, and
	/// switched to clip rendering so the glyph outlines form the clip.
	/// </summary>
	public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> glyphRuns) {

		var isClipSet = !pdfTransform.HasIdentityKind();

		foreach (var (glyphRun, glyphTransform) in glyphRuns) {

			var last = elements.Last;
			var lastConverted = last;

			var transform = glyphTransform;
			var translation = glyphTransform.Translation;
			transform.Translation = default;

			pdfContent.GetGlyphProvider().Append(glyphRun, ConvertPoint(translation).ToVector2(), Brush4.None, elements, ref lastConverted, requiresUnicode);

			var isTransformSet = !transform.IsIdentity;
			var transformMatrix = isTransformSet ? ConvertMatrix(in transform) : default;

			for (var element = lastConverted; element != last; element = element.Previous) {

				if (element.ElementType == PdfContentElementType.Text) {

					var textContent = (PdfTextContent)element;

					if (isClipSet) {
						textContent.TransformMatrix = pdfTransform;
					}

					if (isTransformSet) {
						textContent.TextMatrix.Prepend(in transformMatrix);
					}

					GraphicsStateExtensions.SetRenderingMode(textContent, PaintMode.Clip, false);
				}
			}
		}
	}

	/// <summary>
	/// Starts a zero-sized link annotation that EndHyperlink later sizes. It returns without a link
	/// when the host has no annotations or when pageIndex is past the last page.
	/// </summary>
	public override void BeginHyperlink(string uri, bool isUri, int pageIndex, string tooltip) {

		var annotations = host.Annotations;

		if (annotations == null) {
			return;
		}

		// A negative pageIndex means there is no page target; any other index must name an
		// existing page.
		if (pageIndex >= 0 && pageIndex >= pdfContent.Document.Pages.Count) {
			return;
		}

		hyperlink = annotations.AddLink(0, 0, 0, 0);

		if (pageIndex >= 0) {
			// Null left and top with zoom 0 keep the viewer's current position and magnification.
			hyperlink.SetDestination(pdfContent.Document.Pages[pageIndex], PdfDestinationViewType.LeftTopZoom, new double?[] { null, null, 0 });
		} else if (isUri) {

			// A URI is normalized through System.Uri when it parses; otherwise the raw string is
			// used, as it is for links that are not URIs.
			if (Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var parsedUri)) {
				uri = parsedUri.ToString();
			}

			hyperlink.Actions.AddOpenWebLink(uri);
		} else {
			hyperlink.Actions.AddOpenWebLink(uri);
		}

		if (!string.IsNullOrEmpty(tooltip)) {
			// The tooltip is stored as a PDF string in the link's dictionary under a key taken
			// from the resources.
			PdfObjectExtensions.GetDictionary(hyperlink)[PdfName.Create(ResourceStrings.ResolveString(1898153578))] = PdfString.Create(tooltip);
		}

		// PDF/A requires annotations to be printable.
		if (isPdfA) {
			hyperlink.AddFlags(AnnotationFlags.Print);
		}
	}

	/// <summary>
	/// Sizes the open link from drawing-space bounds: the quad's extents become its rectangle, and
	/// a rotated quad is also added to Quads. Without an open link nothing happens.
	/// </summary>
	public override void EndHyperlink(PreciseRect bounds) {

		if (hyperlink != null) {
			var quad = ToQuad(bounds);
			hyperlink.SetBounds(quad.Left, quad.Bottom, quad.Right, quad.Top);

			if (!quad.IsAxisAligned()) {
				hyperlink.Quads.Add(quad);
			}

			hyperlink = null;
		}
	}

	/// <summary>
	/// Signatures are not supported; the signature members report none.
	/// </summary>
	public override bool IsSignatureAnnotation(object value) {
		return false;
	}

	public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect bounds) {
		return null;
	}

	public override object SignatureDetached => null;

	/// <summary>
	/// Both automatic bookmark sources report false.
	/// </summary>
	public override bool CreateBookmarksUsingHeadings => false;

	public override bool CreateBookmarksUsingBookmarks => false;

	/// <summary>
	/// Adds the title at the given depth under the last outline of each higher level, creating
	/// expanded placeholder entries for this page where a level is empty. Example: level 3 with no
	/// outlines creates two placeholders and puts the title under the second. Levels below 1 and
	/// hosts that are not pages are ignored.
	/// </summary>
	public override void AddBookmark(int level, string title) {

		var page = GetPage();

		if (level < 1 || page == null) {
			return;
		}

		PdfOutline outline;
		var outlines = pdfContent.Document.Outlines;

		// Descends level - 1 times before adding the title.
		while ((level = level - 1) > 0) {

			if (outlines.Count == 0) {
				outline = outlines.AddLast(ResourceStrings.ResolveString(1898437289));
				outline.SetDestination(page, PdfDestinationViewType.LeftTopZoom, new double?[] { null, null, 0 });
				outline.Closed = false;
				outlines = outline.Outlines;
			} else {
				outlines = outlines.Last.Outlines;
			}
		}

		outline = outlines.AddLast(title);
		outline.SetDestination(page, PdfDestinationViewType.LeftTopZoom, new double?[] { null, null, 0 });
		outline.Closed = false;
	}

	/// <summary>
	/// No image source is looked up by key here.
	/// </summary>
	public override ImageSource3 GetImageSource(object key) {
		return null;
	}

	/// <summary>
	/// Creates a form of the requested size plus a child renderer that draws into it; the form can
	/// later be placed with DrawImage.
	/// </summary>
	protected override DrawingContext3 CreateImageSourceCore(object key, DoubleSize size, out ImageSource3 imageSource) {
		var form = new PdfForm(pdfContent.Document, new PdfSize(size.GetWidth(), size.GetHeight()));
		imageSource = form;
		return new PdfContentRenderer(form.Content, this, null);
	}

	/// <summary>
	/// Comments are not written to the output.
	/// </summary>
	public override void WriteComment(string comment) {
	}

	/// <summary>
	/// Collects PDF subpaths from drawing-space path calls, converting each point through the
	/// owner's ConvertPoint. BeginPath must come first and MoveTo must come before any segment,
	/// because both work on fields that start as null.
	/// </summary>
	private sealed class PathBuilder : PathGeometry4.PathSink {

		private readonly PdfContentRenderer owner;
		private FillRule2 fillRule;
		private PdfSubpath current;
		private List<PdfSubpath> subpaths;

		public PathBuilder(PdfContentRenderer owner) {
			this.owner = owner;
		}

		public override PathGeometry4.PathBuilder2 SetFillRule(FillRule2 fillRule) {
			this.fillRule = fillRule;
			return this;
		}

		public override PathGeometry4.PathBuilder2 MoveTo(Vector2 point, bool isStroked = true, bool isClosed = false) {
			// Each MoveTo starts a new subpath that later segments extend; the drawing-space point
			// is kept as CurrentPoint.
			subpaths.Add(current = new PdfSubpath(owner.ConvertPoint(point), isClosed));
			CurrentPoint = point;
			return this;
		}

		public override PathGeometry4.PathBuilder2 ClosePath() {
			current.IsClosed = true;
			return this;
		}

		public override PathGeometry4.PathBuilder2 LineTo(Vector2 point, bool isStroked = true, bool isSmoothJoin = false) {
			current.Segments.Add(new PdfLineSegment(owner.ConvertPoint(point)));
			CurrentPoint = point;
			return this;
		}

		public override PathGeometry4.PathBuilder2 CurveTo(Vector2 control1, Vector2 control2, Vector2 end, bool isStroked = true, bool isSmoothJoin = false) {
			// The three points make one cubic Bezier segment.
			current.Segments.Add(new PdfLineSegment(owner.ConvertPoint(control1), owner.ConvertPoint(control2), owner.ConvertPoint(end)));
			CurrentPoint = end;
			return this;
		}

		/// <summary>
		/// Traces bottom-left, bottom-right, top-right, top-left; closing relies on the isClosed
		/// flag passed to MoveTo rather than a segment back to the start.
		/// </summary>
		public override PathGeometry4.PathBuilder2 AddRectangle(PreciseRect rect, bool isStroked = true, bool isClosed = true) {
			double left = rect.GetLeft();
			double top = rect.GetTop();
			double right = rect.GetRight();
			double bottom = rect.GetBottom();
			return MoveTo(GeometryHelpers.CreateVector(left, bottom), true, isClosed).LineTo(GeometryHelpers.CreateVector(right, bottom), true, false).LineTo(GeometryHelpers.CreateVector(right, top), true, false).LineTo(GeometryHelpers.CreateVector(left, top), true, false);
		}

		public void BeginPath() {
			subpaths = new List<PdfSubpath>();
		}

		/// <summary>
		/// Maps the fill rule and resets the builder; the rule falls back to EvenOdd, so the next
		/// path gets even-odd unless SetFillRule is called.
		/// </summary>
		public List<PdfSubpath> EndPath(out PdfFillRule pdfFillRule) {
			pdfFillRule = fillRule == FillRule2.Nonzero ? PdfFillRule.NonzeroWindingNumber : PdfFillRule.EvenOdd;
			var result = subpaths;
			fillRule = FillRule2.EvenOdd;
			CurrentPoint = default;
			current = null;
			subpaths = null;
			return result;
		}
	}

	/// <summary>
	/// Bounds provider for a rectangle given in PDF space: the top-left corner is mapped through
	/// the transform once, width and height are kept, and the result is cached.
	/// </summary>
	private struct RectangleBounds : BoundsProvider {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfRectangle rectangle;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfMatrix transform;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PreciseRect bounds;

		public RectangleBounds(PdfRectangle rectangle, in PdfMatrix transform) {
			bounds = PreciseRect.Invalid;
			this.rectangle = rectangle;
			this.transform = transform;
		}

		/// <summary>
		/// Fill state does not affect these bounds.
		/// </summary>
		public void SetIsFilled(bool isFilled) {
		}

		public PreciseRect GetBounds() {
			if (bounds.IsNegative()) {
				var topLeft = transform.Transform(new PdfPoint(rectangle.Left, rectangle.Top));
				bounds = new PreciseRect(topLeft.X, topLeft.Y, rectangle.Width, rectangle.Height);
			}

			return bounds;
		}

		/// <summary>
		/// The bounds are already in drawing space, so no further transform applies.
		/// </summary>
		public Matrix3x2 GetTransform() {
			return Matrix3x2.Identity;
		}
	}
}
