/*
 * Renders PDF page content, annotations, forms, patterns, shadings and images into a
 * DrawingContext3, and mirrors every transform, clip and push/pop in a GraphicsStateStack so
 * device-space matrices and clip bounds can be queried. RenderPage builds a renderer for one page.
 * RenderContent sets up clipping, the background layer and scaling, then RenderElements dispatches
 * each element by type. Forms, annotation appearances, soft-mask groups and tiling tiles are
 * recorded once through GetOrRecord by nested renderers and replayed or drawn as cached bitmaps.
 * Element transforms are applied lazily: currentMatrix holds the matrix already in effect, and
 * SyncTransform applies only the difference. The flags field gathers BrushBounds bits that travel
 * with each recording and decide how it may be cached.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

sealed class ContentRenderer
{
	/// <summary>
	/// Shared comparer for every box Contains/Equals test in RenderContent.
	/// </summary>
	static readonly RoundedDoubleComparer comparer = new(4);
	/// <summary>
	/// PDF point that maps to the drawing origin; passed to every ToDrawing and ToNumericsMatrix
	/// conversion made by this renderer.
	/// </summary>
	private readonly PdfPoint origin;
	/// <summary>
	/// Not readonly because BeginMark replaces it with a NullGraphicsRenderer wrapper and EndMark
	/// puts the inner context back.
	/// </summary>
	private DrawingContext3 context;
	private readonly IRenderContext renderContext;
	private readonly DrawingSurfaceBase surface;
	private readonly PageRenderKey renderKey;
	private readonly Matrix3x2 deviceTransform;
	/// <summary>
	/// Pushed, popped, transformed and clipped in step with the context by SaveState, RestoreState,
	/// ApplyTransform and the ClipTo methods; its aejp() matrix and aejo() rect feed scale and area
	/// calculations.
	/// </summary>
	private readonly GraphicsStateStack stateStack = new();
	private TextRenderer? textRenderer;
	/// <summary>
	/// PDF matrix already applied to the context for the current element; SyncTransform compares
	/// against it to apply only a delta.
	/// </summary>
	private PdfMatrix currentMatrix = PdfMatrix.Identity;
	private PdfVisualContentElement? currentElement; // Set while a text or path element is rendered.
	private bool transformPending; // Whether the transform of the current element still has to be applied.
	/// <summary>
	/// Accumulated BrushBounds bits; nested renderers store theirs into a recording through
	/// SetPage, and GetOrRecord merges them back into the outer renderer.
	/// </summary>
	private BrushBounds flags;
	/// <summary>
	/// Reused buffer for glyph clips; it is cleared right after each DrawWithPatternClip call.
	/// </summary>
	private List<(GlyphRun4 glyphRun, Matrix3x2 transform)>? glyphClips;
	/// <summary>
	/// End mark of the optional-content section being suppressed, or null when nothing is hidden.
	/// </summary>
	private PdfContentMark? hiddenMark;

	internal ContentRenderer(PdfPoint origin, DrawingContext3 context, IRenderContext renderContext, DrawingSurfaceBase surface, PageRenderKey renderKey, Matrix3x2 deviceTransform)
	{
		this.origin = origin;
		this.context = context;
		this.renderContext = renderContext;
		this.surface = surface;
		this.renderKey = renderKey;
		this.deviceTransform = deviceTransform;
	}

	/// <summary>
	/// While recording, draw calls are stored unchanged and pattern, blend and stroke-width
	/// preparation waits until replay.
	/// </summary>
	private bool IsRecording() => this.context.axnu() is RecordedDrawing.RecordingContext;

	/// <summary>
	/// Created on first use and kept, so it can hold pending paths and clips across text groups
	/// until they are flushed.
	/// </summary>
	private TextRenderer GetTextRenderer() => this.textRenderer ??= new(this.origin, this, this.context, this.renderContext.biut());

	/// <summary>
	/// Returns false only when the surface is a BrushFactory2 whose aqdy() is true; otherwise
	/// RenderImage may draw pattern-colored image masks through a soft-mask form.
	/// </summary>
	private bool CanUseFormForPatternMask()
	{
		BrushFactory2? factory;

		if ((factory = this.surface as BrushFactory2) is not null && factory.aqdy())
			return false;

		return true;
	}

	/// <summary>
	/// The origin is the screen box's top-left. The device scale comes from the surface's minimum
	/// width, then its maximum width, then 1. The background is AllInk only on opaque surfaces.
	/// </summary>
	public static void RenderPage(PdfPage page, DrawingContext3 context, IRenderContext renderContext, DrawingSurfaceBase surface)
	{
		var origin = page.GetScreenBox().GetTopLeft();
		var scale = surface.GetMinimumWidth() ?? surface.GetMaximumWidth() ?? 1d;
		new ContentRenderer(origin, context, renderContext, surface, null, Matrix3x2.CreateScale((float)scale)).
			RenderContent(page.GetTransformMatrix(), page.Content, page.Annotations, (PdfRect)page.GetScreenBox(), (PdfRect)page.GetPrintBox(renderContext.biun()), 1, page.Rotate, surface.IsOpaque() ? PresetColors.AllInk : Brush4.jei);
	}

	/// <summary>
	/// For a non-identity page matrix, the media box is transformed and a translation moves the
	/// transformed box's left-top back onto the media box's left-top. For example, a rotation that
	/// moves the box to negative X is shifted back into place. This is applied without saving
	/// state, so it stays in effect for the whole page.
	/// </summary>
	private void RenderContent(PdfMatrix matrix, PdfContent content, PdfAnnotationCollection? annotations, PdfRect mediaBox, PdfRect cropBox, double scale, int rotation, Brush4 background)
	{
		if (!matrix.IsIdentity)
		{
			var bounds = mediaBox;
			matrix.TransformRect(ref bounds);
			var leftTop = bounds.LeftTop;
			var translation = PdfMatrix.CreateTranslation(mediaBox.Left - leftTop.X, mediaBox.Top - leftTop.Y);
			matrix.Append(translation);
			this.ApplyTransform(matrix, leftTop, false);
		}

		this.RenderContent(content, annotations, mediaBox, cropBox, scale, rotation, background);
	}

	internal void RenderContent(PdfContent content, PdfAnnotationCollection? annotations, PdfRect mediaBox, PdfRect cropBox, double scale, int rotation, Brush4 background)
	{
		// Scaling is applied only when scale differs from 1; the same matrix also maps the
		// detected clip rectangle.
		var scaled = scale != 1;
		var scaleMatrix = scaled ? PdfMatrix.CreateScale(scale, scale, 0, 0) : PdfMatrix.Identity;

		var firstPath = content.Elements.First as PdfPathContent;
		var isRectangle = false;
		PdfRect clipRect;

		// Detects content whose first element is a clipping path made of a single closed subpath
		// for which bmhx reports a non-negative width and height. The clip tests below use this
		// rectangle to skip media and crop clips that would add nothing.
		if (firstPath is not null && firstPath.GetTextFlagEnabled() && !firstPath.__n87c97dccf6eea23bbbe71807() && firstPath.Subpaths.Count == 1 &&
		    firstPath.Subpaths[0] is { IsClosed: true } subpath && subpath.Segments.bmhx(subpath.StartPoint, out var width, out var height) &&
		    width >= 0 && height >= 0)
		{
			isRectangle = true;
			clipRect = new(subpath.StartPoint, new PdfSize(width, height));

			if (scaled)
				scaleMatrix.TransformRect(ref clipRect);
		}
		else
		{
			clipRect = default;
		}

		var hasAnnotations = annotations is { Count: > 0 };
		var mediaRect = mediaBox.ToDrawing(this.origin);
		// The media box is clipped when annotations exist, when no leading clip rectangle was
		// found, or when that rectangle strictly contains the media box. A rectangle inside the
		// media box already limits drawing by itself.
		var clipMedia = hasAnnotations || !isRectangle || (clipRect.Contains(mediaBox, comparer) && !mediaBox.Equals(clipRect, comparer));

		if (clipMedia)
			this.ClipToRect(mediaRect);

		var hasBackground = !background.jep();

		// The background is painted first and a layer is pushed over it, so content blends against
		// it; the layer is popped after annotations.
		if (hasBackground)
		{
			this.context.DrawRectangle(background, default, mediaRect);
			this.context.PushLayer(BlendMode.Normal, null);
		}

		// With a leading rectangle, the crop box is clipped only if the rectangle strictly
		// contains it. Otherwise it is clipped when the media box was not clipped, or when the
		// crop box lies strictly inside the media box.
		var clipCrop = isRectangle ? (clipRect.Contains(cropBox, comparer) && !cropBox.Equals(clipRect, comparer)) : (!clipMedia || mediaBox.Contains(cropBox, comparer) && !cropBox.Contains(mediaBox, comparer));
		// State is saved only when annotations follow, so the crop clip, the scaling and element
		// transforms do not leak onto annotation drawing.
		var saveState = hasAnnotations ? clipCrop || scaled || content.blsb(static e => e.GetTextFlagEnabled() || !e.TransformMatrix.HasIdentityKind()) : false;

		if (saveState)
			this.SaveState();

		if (clipCrop)
		{
			var cropRect = cropBox.ToDrawing(this.origin);
			this.ClipToRect(cropRect);
		}

		if (scaled)
		{
			var transform = scaleMatrix.ToNumericsMatrix(this.origin);
			this.ApplyTransform(transform);
		}

		this.RenderElements(content.Elements);

		if (saveState)
			this.RestoreState();

		// Annotations are drawn after RestoreState, outside the crop clip and content scaling but
		// still inside the media clip and background layer.
		if (hasAnnotations)
			this.RenderAnnotations(annotations!, rotation);

		if (hasBackground)
			this.context.PopLayer();
	}

	/// <summary>
	/// Each annotation for which bkjc succeeds and whose flag does not resolve true is drawn as a
	/// form. The normalized page rotation is applied around the box's top-left when bkjc asks for
	/// rotation.
	/// </summary>
	private void RenderAnnotations(PdfAnnotationCollection annotations, int rotation)
	{
		foreach (var annotation in annotations)
		{
			if (!annotation.bkjc(this.renderContext.biun(), null, out var rotate, out var form, out var box, out var appearanceBox))
				continue;

			var flagged = annotation.bqzj;
			if (flagged is not null && this.renderContext.bqyu?.ResolveFlag(flagged) is true)
				continue;

			// The appearance box is relative to the transformation matrix.
			var matrix = PdfMatrix.Identity;

			if (rotate && (rotation = PdfMatrix.NormalizeAngle(rotation)) != 0)
				matrix.Rotate(rotation, box.Left, box.Top);

			// Fields drawn with the Normal appearance type use an inverse page-rotation matrix
			// built from their orientation; everything else uses the appearance form's own
			// Transform.
			var formMatrix = this.renderContext.biun() != PdfAppearanceType.Normal || annotation is not PdfField field ? form.Transform : PdfMatrix.CreateInverseRotatedPage(field.Appearance.Orientation, box);

			var appearanceMatrix = PdfAppearance.bkon(box, appearanceBox, formMatrix);
			matrix.Append(appearanceMatrix);
			matrix.Append(formMatrix);

			var hasBlendMode = annotation.Appearance.bkll(out var blendMode);

			// A non-default appearance blend mode gets its own layer and marks flags so recordings
			// containing it are not bitmap-cached.
			if (hasBlendMode)
			{
				this.context.PushLayer((BlendMode)blendMode, null);
				this.flags |= BrushBounds.HasNonDefaultBlendMode;
			}

			this.DrawForm(matrix, new(form, TextAppearance.Default, annotations.bkjp, null, null, 0, 1d));

			if (hasBlendMode)
				this.context.PopLayer();
		}
	}

	/// <summary>
	/// A cached recording is looked up by key. On a miss, biuw opens a recording context, and a
	/// nested renderer anchored at the key's media box draws the content without a background; its
	/// flags are stored with the recording. Only the bits allowed by mask are merged into this
	/// renderer's flags.
	/// </summary>
	private RecordedDrawing GetOrRecord(PageRenderKey key, BrushBounds mask)
	{
		var recorded = this.renderContext.biuv(key);

		if (recorded is null)
		{
			using (var recording = this.renderContext.biuw(key, out recorded))
			{
				recording.bqvy = this.context.bqvy;

				var mediaBox = key.GetMediaBox();
				var renderer = new ContentRenderer(mediaBox.GetTopLeft(), recording, this.renderContext, this.surface, key, default);

				if (key.GetContent() is { } content)
					renderer.RenderContent(content, key.Annotations, (PdfRect)mediaBox, (PdfRect)key.GetBox(this.renderContext.biun()), key.GetScale(), key.GetRotation(), Brush4.jei);

				recorded.SetPage(renderer.flags);
			}
		}

		this.flags |= recorded.GetPage() & mask;
		return recorded;
	}

	/// <summary>
	/// Empty form bounds draw nothing. The transform is applied with saveState true, so the
	/// returned flag tells whether a RestoreState is owed. Recording contexts store the recording
	/// itself, while live contexts go through DrawCachedImage.
	/// </summary>
	private void DrawForm(in PdfMatrix matrix, PageRenderKey key)
	{
		var bounds = (PdfRect)key.GetMediaBox();

		if (bounds.IsEmpty)
			return;

		var recorded = this.GetOrRecord(key, BrushBounds.All);

		var restore = this.ApplyTransform(matrix, this.origin, true);

		var rect = bounds.ToDrawing(this.origin);

		if (this.IsRecording())
			this.context.DrawImage(recorded, rect);
		else
			this.DrawCachedImage(recorded, rect);

		if (restore)
			this.RestoreState();
	}

	/// <summary>
	/// Opacity at or below zero gives a transparent paint, and no soft mask gives a plain opacity
	/// paint. A mask group with an empty bounding box has nothing to render. A luminosity mask then
	/// becomes the backdrop color passed through the transfer function, and an alpha mask just the
	/// opacity.
	/// </summary>
	private MaskedPaint CreateSoftMaskPaint(double opacity, SoftMask? softMask, PdfVisualContentElement element)
	{
		if (opacity <= 0)
			return MaskedPaint.Transparent;

		if (softMask is null)
			return MaskedPaint.FromOpacity(opacity);

		var isLuminosity = softMask.IsLuminosity();

		var group = softMask.abeq();
		var bounds = (PdfRect)group.BoundingBox;

		if (bounds.IsEmpty)
		{
			if (isLuminosity)
			{
				const bool luminosity = true;
				var backdrop = softMask.GetBackdropColor();
				var function = this.renderContext.biux(softMask.Function?.GetOrCreateCompiled());

				return new(luminosity, backdrop.blla(opacity, null, default), function).Flatten();
			}

			return MaskedPaint.FromOpacity(opacity);
		}

		var key = new PageRenderKey(group, null, null, null, null, 0, 1d);
		// HasNonDefaultBlendMode is masked out, so blend modes inside the mask group do not mark
		// the element that uses it.
		var recorded = this.GetOrRecord(key, ~BrushBounds.HasNonDefaultBlendMode);
		var image = new MatrixTransformedImage(softMask, key, recorded, this.renderContext, this.surface, default);

		// The mask image is placed by the group Transform, with the graphics state's abxl matrix
		// and the element's transform prepended.
		var matrix = group.Transform;
		matrix.Prepend(element.GraphicsState.GetLine().abxl);
		matrix.Prepend(element.TransformMatrix);

		var brush = new TransformedBrush(null, in PreciseRect.Unit, bounds.ToDrawing(this.origin), CoordinateMode2.Absolute, matrix.ToNumericsMatrix(this.origin));
		var paint = new PatternPaint(image, brush);

		// Only luminosity masks carry a backdrop color into the paint.
		ColorValue4? backdropColor = isLuminosity ? softMask.GetBackdropColor().blle() : null;

		return new MaskedPaint(isLuminosity, Brush4.jfg(paint, backdropColor, opacity), this.renderContext.biux(softMask.Function?.GetOrCreateCompiled()));
	}

	/// <summary>
	/// Pushes a blend layer when GetBlendInfo reports one is needed. Returns true so the caller
	/// pops it after drawing the element.
	/// </summary>
	internal bool TryApplyBlendMode(PdfVisualContentElement element)
	{
		if (element.GetBlendInfo(out var blendMode, out var softMask, out var opacity, out var nonDefaultBlendMode, out _, out _))
		{
			if (nonDefaultBlendMode)
				this.flags |= BrushBounds.HasNonDefaultBlendMode;

			this.PushBlendLayer((BlendMode)blendMode, this.CreateSoftMaskPaint(opacity, softMask, element));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each element's blend layer, if any, is popped right after that element, so layers never span
	/// elements.
	/// </summary>
	private void RenderElements(PdfContentElementCollection elements)
	{
		foreach (var element in elements.blpe())
		{
			var pushed = element.adjt(out var visual) && this.TryApplyBlendMode(visual);

			switch (element.adjq())
			{
			case PdfContentElementType.Text:
				this.RenderTextGroup(element);
				break;
			case PdfContentElementType.Path:
				this.RenderPath(element);
				break;
			case PdfContentElementType.Image:
				this.RenderImage((PdfImageContent)element.adjr(), false, null);
				break;
			case PdfContentElementType.Form:
				this.RenderForm((PdfFormContent)element.adjr());
				break;
			case PdfContentElementType.Shading:
				this.DrawShading((PdfShadingContent)element.adjr(), true, false, true);
				break;
			case PdfContentElementType.Group:
				this.RenderGroup((PdfContentGroup)element.adjr());
				break;
			case PdfContentElementType.Mark:
				this.HandleMark((PdfContentMark)element.adjr());
				break;
			}

			if (pushed)
				this.context.PopLayer();
		}
	}

	/// <summary>
	/// The group transform is synced once, and transformPending is cleared so text inside the group
	/// does not resync. At the end it is set again for the next element.
	/// </summary>
	private void RenderTextGroup(ContentElement group)
	{
		this.SyncTransform(ref group.adjs().TransformMatrix);
		this.transformPending = false;

		using (var enumerator = group.adjv())
		{
			while (enumerator.MoveNext())
			{
				var element = enumerator.Current;

				switch (element.ElementType)
				{
				case PdfContentElementType.Text:
				{
					var text = (PdfTextContent)element;
					this.currentElement = text;

					var font = text.GetBasicFont(out _);

					// Pending text paths are flushed before a Type 3 glyph is drawn so earlier
					// text keeps its paint order.
					if (font is FontObject type3Font)
					{
						this.textRenderer?.FlushPaths();
						this.RenderType3Text(text, type3Font);
					}
					else
					{
						var paint = this.GetPaints(text, out var fill, out var stroke, out var hasFill, out var hasStroke);
						bool clip;

						// The single | makes sure clip is always assigned, even when paint is
						// true.
						if (paint | (clip = text.GetTextFlagEnabled()))
							this.GetTextRenderer().ShowText(text, font, fill, stroke, hasFill, hasStroke, paint, clip);
					}
				}
					break;
				case PdfContentElementType.Mark:
					this.HandleMark((PdfContentMark)element);
					break;
				}
			}
		}

		// A clip built from the group's text is recorded in stateStack, so later area calculations
		// see it.
		if (this.textRenderer is not null && this.textRenderer.FlushClip(out var clipRect))
			this.stateStack.aejn(in clipRect);

		this.transformPending = true;
	}

	/// <summary>
	/// Draws Type 3 text glyph by glyph as forms. The glyph matrix is [fontSize*horizontalScaling 0
	/// 0 fontSize 0 rise] followed by the font matrix, and the text matrix advances after every
	/// code. None and Clip rendering modes draw nothing here.
	/// </summary>
	private void RenderType3Text(PdfTextContent text, FontObject font)
	{
		var textState = text.GraphicsState.GetGlyphs();
		var renderingMode = textState.GetRenderingMode();

		if (renderingMode is PaintMode.None or PaintMode.Clip)
			return;

		var encoding = font.bqqj;
		var glyphProcedures = font.irs();
		var widths = font.adwe();

		var fontSize = textState.GetFontSize();
		var characterSpacing = textState.GetCharacterSpacing();
		var wordSpacing = textState.GetWordSpacing();
		var horizontalScaling = textState.GetHorizontalScaling();

		var fontMatrix = font.iro();
		var textMatrix = text.TextMatrix;

		var glyphMatrix = new PdfMatrix(fontSize * horizontalScaling, 0, 0, fontSize, 0, textState.GetRise());
		glyphMatrix.Append(fontMatrix);

		var appearance = GraphicsStateExtensions.ResolveStateRef(text, ref text.GraphicsState);
		TextAppearance? uncoloredAppearance = null;

		var opacityPaint = MaskedPaint.FromOpacity(text.GetStrokeOpacity());
		// A layer is pushed only when FromOpacity returns a paint.
		var pushed = opacityPaint is not null;

		if (pushed)
			this.context.PushLayer(BlendMode.Normal, opacityPaint);

		var glyphs = text.EncodedText.GetGlyphEnumerator(font.GetFontKind());

		while (glyphs.MoveNext())
		{
			// Pending offsets are in thousandths of text space; an offset of 100 at font size 10
			// and scaling 1 moves the text matrix left by 1.
			if (glyphs.GetPendingOffset() != 0)
				textMatrix.TranslateX(-glyphs.GetPendingOffset() * 0.001 * fontSize * horizontalScaling);

			// Only the first byte of each glyph is used, both for the encoding name lookup and for
			// the width.
			var code = glyphs.Current[0];
			var name = encoding[code];

			if (name is not null && glyphProcedures.TryGetAnnotation(name, out var glyph))
			{
				var glyphAppearance = appearance;

				// For a glyph whose rectangle is not empty, the appearance is replaced by a copy
				// with stroke and fill both set to one color. The copy is built once per text
				// element and reused.
				if (!glyph.IsRectangleEmpty())
				{
					if (uncoloredAppearance is null)
					{
						var copy = text.blmy.bloi(text.EncodedContent, glyphAppearance, true);
						PdfColor color;
						copy.SetStrokeColor(color = appearance.GetPosition().nrp());
						copy.SetFillColor(color);
						uncoloredAppearance = GraphicsStateExtensions.ResolveStateRef(copy, ref copy.GraphicsState);
					}

					glyphAppearance = uncoloredAppearance;
				}

				// Save/restore around each glyph keeps a glyph's form transform from affecting the
				// next glyph.
				this.SaveState();

				var matrix = glyphMatrix;
				matrix.Prepend(textMatrix);
				this.DrawForm(matrix, new(glyph, glyphAppearance, text.blmx.bllp, null, null, 0, 1d));

				this.RestoreState();
			}

			// The advance is the width transformed by the font matrix minus the transformed
			// origin. With a 0.001 font matrix, width 500, size 12, no spacing and scaling 1, the
			// advance is 0.5*12 = 6. Code 32 also adds word spacing.
			var advance = fontMatrix.Transform(new PdfPoint(widths[code], 0)).X;
			var start = fontMatrix.Transform(default(PdfPoint)).X;

			textMatrix.TranslateX(((advance - start) * fontSize + characterSpacing + (code == 32 ? wordSpacing : 0)) * horizontalScaling);
		}

		if (pushed)
			this.context.PopLayer();
	}

	/// <summary>
	/// While recording, the glyph run is stored unchanged. Otherwise a pattern fill that needs
	/// blend handling is drawn by clipping to the glyphs and rendering the pattern inside the clip.
	/// The glyphs are then drawn again with the Brush4.jei fill to apply the stroke.
	/// </summary>
	internal void DrawGlyphs(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke stroke)
	{
		var fill = glyphRun.Context.lyp();

		if (this.IsRecording())
		{
			this.context.DrawGlyphRun(glyphRun, transform, stroke);
			return;
		}

		if (this.TryPreparePattern(ref fill, out var fillHasBlendMode))
			glyphRun = glyphRun.Reshape(fill);

		this.PrepareStroke(ref stroke, out var strokeHasBlendMode);

		if (fillHasBlendMode && strokeHasBlendMode)
		{
			(this.glyphClips ??= new()).Add((glyphRun, transform));
			// The static lambda reads the glyphs from renderer.glyphClips, so nothing is captured
			// per call.
			this.DrawWithPatternClip<object?>(fill, static (renderer, _) => renderer.ClipToGlyphs(renderer.glyphClips!, renderer.context.bqvy), null);
			this.glyphClips.Clear();

			this.context.DrawGlyphRun(glyphRun.Reshape(Brush4.jei), transform, stroke);
		}
		else if (fillHasBlendMode)
		{
			(this.glyphClips ??= new()).Add((glyphRun, transform));
			this.DrawWithPatternClip<object?>(fill, static (renderer, _) => renderer.ClipToGlyphs(renderer.glyphClips!, renderer.context.bqvy), null);
			this.glyphClips.Clear();

			if (!stroke.IsInvisible())
				this.context.DrawGlyphRun(glyphRun.Reshape(Brush4.jei), transform, stroke);
		}
		else if (strokeHasBlendMode)
			this.context.DrawGlyphRun(glyphRun, transform, stroke);
		else
			this.context.DrawGlyphRun(glyphRun, transform, stroke);
	}

	/// <summary>
	/// A path with no subpaths returns before touching currentElement. The element's transform is
	/// synced only when painting or clipping is needed.
	/// </summary>
	private void RenderPath(ContentElement element)
	{
		var subpaths = element.adju();

		using (var enumerator = subpaths.GetEnumerator())
		{
			if (!enumerator.MoveNext())
				return;

			var path = (PdfPathContent)element.adjo();
			this.currentElement = path;
			this.transformPending = true;

			var clip = path.GetTextFlagEnabled();
			bool paint;

			// GetPaints may resolve pattern colors through CreatePatternBrush, which syncs the
			// transform and clears transformPending. The check below therefore syncs only if that
			// has not happened.
			if ((paint = this.GetPaints(path, out var fill, out var stroke, out var hasFill, out _)) | clip)
			{
				if (this.transformPending)
				{
					this.SyncTransform(ref this.currentElement.TransformMatrix);
					this.transformPending = false;
				}

				// The path's own fill rule is used when it is filled or not a clip; the text fill
				// rule is used for a clip-only path.
				var builder = new PathGeometry4()
					.afsg()
					.__n43fbeb0b864d6b42c410ccdc(PdfConversionExtensions.ToNativeFillRule(hasFill || !clip ? path.GetFillRule() : path.GetTextFillRule()));

				do
					enumerator.Current.AppendTo(builder, this.origin, true, true);
				while (enumerator.MoveNext());

				var geometry = builder.__nf28eb370c7df9fabe4d34c9d();

				if (paint)
					this.DrawPath(fill, stroke, geometry);

				if (clip)
				{
					// A path that is both filled and clipped was built with the fill rule, so the
					// geometry is converted to the clip rule when the two differ.
					if (hasFill)
					{
						var fillRule = PdfConversionExtensions.ToNativeFillRule(path.GetTextFillRule());

						if (fillRule != geometry.afrz())
							geometry = geometry.afsv(fillRule);
					}

					// When biuo() is true and the geometry is a plain rectangle, the cheaper
					// rectangle clip is used.
					if (this.renderContext.biuo() && geometry.afsq(out var rect))
						this.ClipToRect(rect);
					else
						this.ClipToPath(geometry);
				}
			}

			// Cleared so later pattern requests do not use this path's transform.
			this.currentElement = null;
			this.transformPending = true;
		}
	}

	/// <summary>
	/// Mirrors DrawGlyphs for paths. A pattern fill with blend bits is rendered through a clip to
	/// the geometry, followed by a stroke-only draw with the Brush4.jei fill.
	/// </summary>
	internal void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 geometry)
	{
		if (this.IsRecording())
		{
			this.context.DrawPath(fill, stroke, geometry);
			return;
		}

		this.TryPreparePattern(ref fill, out var fillHasBlendMode);
		this.PrepareStroke(ref stroke, out var strokeHasBlendMode);

		if (fillHasBlendMode && strokeHasBlendMode)
		{
			this.DrawWithPatternClip<PathGeometry4>(fill, static (renderer, path) => renderer.ClipToPath(path), geometry);
			this.context.DrawPath(Brush4.jei, stroke, geometry);
		}
		else if (fillHasBlendMode)
		{
			this.DrawWithPatternClip<PathGeometry4>(fill, static (renderer, path) => renderer.ClipToPath(path), geometry);

			if (!stroke.IsInvisible())
				this.context.DrawPath(Brush4.jei, stroke, geometry);
		}
		else if (strokeHasBlendMode)
			this.context.DrawPath(fill, stroke, geometry);
		else
			this.context.DrawPath(fill, stroke, geometry);
	}

	/// <summary>
	/// Saves state, clips with the callback, applies the pattern mask's Transform2 and renders the
	/// pattern drawable into the viewbox with the current stateStack aejo() rect. The generic
	/// parameter lets callers pass their clip data to a static lambda.
	/// </summary>
	private void DrawWithPatternClip<TClipParams>(Brush4 brush, Action<ContentRenderer, TClipParams> clip, TClipParams clipParams)
	{
		this.SaveState();

		clip(this, clipParams);

		var pattern = (PatternPaint)brush.jeq();

		var transformed = (TransformedBrush)pattern.GetMask();
		this.ApplyTransform(in transformed.Transform2);

		var drawable = (TransformedDrawable)pattern.GetSource();

		drawable.Render(this, this.context, transformed.GetViewbox(), this.stateStack.aejo(), transformed.GetViewportMode());
		this.RestoreState();
	}

	/// <summary>
	/// Only pattern paints are touched. When the pattern drawable's bits include any blend bits,
	/// its transform is rewritten to Transform2 × stateStack aejp() × deviceTransform and true is
	/// returned. hasBlendMode separately reports a non-default blend mode.
	/// </summary>
	private bool TryPreparePattern(ref Brush4 brush, out bool hasBlendMode)
	{
		var paint = brush.jeq();

		if (paint.GetKind() == ColorSpaceKind2.Pattern)
		{
			var pattern = (PatternPaint)paint;
			var drawable = (TransformedDrawable)pattern.GetSource();
			var bounds = drawable.CreateNode();
			hasBlendMode = BlendFlagExtensions.HasNonDefaultBlendMode(bounds);

			if (BlendFlagExtensions.HasBlendModeBits(bounds))
			{
				brush = brush.jfa(pattern.WithSource(drawable.WithTransform(((TransformedBrush)pattern.GetMask()).Transform2 * this.stateStack.aejp() * this.deviceTransform)));
				return true;
			}

			return false;
		}

		hasBlendMode = false;
		return false;
	}

	private void PrepareStroke(ref Stroke stroke, out bool hasBlendMode)
	{
		// A thickness of exactly double.Epsilon is the marker GetMinimumLineWidth returns while
		// recording; at draw time it becomes the real minimum width.
		if (stroke.GetThickness() == double.Epsilon)
			stroke = stroke.WithThickness(this.GetMinimumLineWidth());

		var paint = stroke.GetPaint();

		if (this.TryPreparePattern(ref paint, out hasBlendMode))
			stroke = stroke.WithPaint(paint);
	}

	/// <summary>
	/// Recordings without a non-default blend mode can go through an image cache. Without blend
	/// bits, the recording alone is the cache key. With them, the key adds the maximum scale
	/// rounded to 3 places, so scales 1.0001 and 1.0004 share an entry.
	/// </summary>
	internal void DrawCachedImage(RecordedDrawing recorded, PreciseRect rect)
	{
		if (!BlendFlagExtensions.HasNonDefaultBlendMode(recorded.GetPage()))
		{
			object cacheKey;
			Matrix3x2 transform;

			if (!BlendFlagExtensions.HasBlendModeBits(recorded.GetPage()))
			{
				cacheKey = recorded;
				transform = default;
			}
			else
			{
				transform = this.stateStack.aejp() * this.deviceTransform;
				var scale = Math.Round(GeometryHelpers.GetMaxScale(transform), 3);
				cacheKey = ValueTuple.Create<object, double>(recorded, scale);
			}

			var image = this.context.GetImageSource(cacheKey);

			if (image is null)
			{
				// If axns produces no image context, the recording is replayed through a
				// RecordingDrawingContext over this context instead. In that case the clip and
				// translation are applied here, and nothing is drawn afterwards.
				using (var imageContext = this.context.axns(cacheKey, rect.GetSize(), out image) ?? new RecordingDrawingContext(this.context))
				{
					var renderer = new ContentRenderer(recorded.GetDocument().GetMediaBox().GetTopLeft(), imageContext, this.renderContext, this.surface, recorded.GetDocument(), transform);

					if (image is null)
					{
						renderer.SaveState();
						imageContext.IntersectClip(rect);

						if (rect.GetX() != 0 || rect.GetY() != 0)
							renderer.ApplyTransform(GeometryHelpers.CreateTranslation(rect.GetX(), rect.GetY()));
					}

					recorded.Replay(renderer, imageContext);

					if (image is null)
						renderer.RestoreState();
				}
			}

			if (image is not null)
				this.context.DrawImage(image, rect);
		}
		else
		{
			// A non-default blend mode must blend with what is already drawn, so the recording is
			// replayed directly into this context, clipped to the rect and offset to its position.
			this.SaveState();
			this.ClipToRect(rect);

			if (rect.GetX() != 0 || rect.GetY() != 0)
				this.ApplyTransform(GeometryHelpers.CreateTranslation(rect.GetX(), rect.GetY()));

			recorded.Replay(this, this.context);

			this.RestoreState();
		}
	}

	/// <summary>
	/// Returns the rendered image so RasterizeShading can cache it; returns null when the image is
	/// hidden, drawn as a pattern mask, or fails to render.
	/// </summary>
	private PdfImageContent.RenderedImageData? RenderImage(PdfImageContent image, bool uncached, PreciseRect? rect)
	{
		var flagged = image.Image.Schema;

		if (flagged is not null && this.renderContext.bqyu?.ResolveFlag(flagged) is true)
			return null;

		// An image mask painted with a pattern color becomes a 1×1 form used as a soft mask on a
		// unit rectangle. The rectangle carries the image's graphics state and transform and is
		// rendered as a group.
		if (image.Image.ImageMask && image.GraphicsState.GetPosition().nrp().Space.Family == PdfColorSpaceFamily.Pattern && this.CanUseFormForPatternMask())
		{
			var size = new PdfSize(1, 1);
			var form = new PdfForm(image.blmx.bllq, size);
			form.SetGroup(new ColorOptions());

			var formContent = form.Content;

			formContent.BeginEdit();
			formContent.Elements.AddImage(image.Image, null);
			formContent.EndEdit(false, false);

			var group = image.blmy.bloq();
			var path = group.Elements.AddPath(null).AddRectangle(default, size);

			path.SetVisible(true);
			path.GraphicsState = GraphicsStateExtensions.ResolveStateRef(image, ref image.GraphicsState);
			path.TransformMatrix = image.TransformMatrix;
			path.SetPatternObject(new SoftMask(form, false).GetDictionary());

			this.RenderGroup(group);
			return null;
		}

		// Uncached requests and inline images skip the bqyv cache.
		var rendered = image.RenderCached(this.surface.ChildNodes, uncached || image.IsInline ? null : this.renderContext.bqyv, this.renderContext.bium());

		if (rendered is null)
			return null;

		PreciseRect drawRect;

		if (!rect.HasValue)
		{
			// When the matrix yields bounds directly, the transform is reset to identity and the
			// image is drawn into those bounds. Otherwise the full matrix is applied and the unit
			// square is used.
			if (image.TransformMatrix.TryGetBounds(out var bounds))
			{
				var identity = PdfMatrix.Identity;
				this.SyncTransform(ref identity);
			}
			else
			{
				this.SyncTransform(ref image.TransformMatrix);
				bounds = PdfRect.Unit;
			}

			drawRect = bounds.ToDrawing(this.origin);
		}
		else
		{
			drawRect = rect.GetValueOrDefault();
		}

		this.context.DrawImage(rendered, drawRect);
		return rendered;
	}

	/// <summary>
	/// Null forms, empty bounding boxes and forms whose flag resolves true draw nothing.
	/// </summary>
	private void RenderForm(PdfFormContent formContent)
	{
		var form = formContent.Form;

		if (form is null)
			return;

		if (form.BoundingBox.IsEmpty())
			return;

		if (form.Schema is { } flagged && this.renderContext.bqyu?.ResolveFlag(flagged) is true)
			return;

		this.SyncTransform(ref formContent.TransformMatrix);

		// A form whose PieceInfo resolves to a page draws that page at the form's bounding box.
		// Any exception there falls back to drawing the form itself.
		if (form.PieceInfo is { } reference && reference.TryGetPage(this.renderContext.bqyx, out var page, out _))
		{
			try
			{
				var pageMatrix = form.Transform;
				this.DrawForm(pageMatrix, new(page, formContent.BuildResources(form.HasTransparencyGroup()), formContent, form.BoundingBox, form.BoundingBox, page.Rotate, page.UserUnit));
				return;
			}
			catch
			{
			}
		}

		var matrix = form.Transform;
		this.DrawForm(matrix, new(form, formContent.BuildResources(form.HasTransparencyGroup()), formContent, null, null, 0, 1d));
	}

	/// <summary>
	/// The area starts from the stateStack aejo() rect and is narrowed by the shading's bounding
	/// box. A negative area, or one infinite in width or height, counts as empty, so nothing is
	/// rasterized.
	/// </summary>
	private bool IsShadingAreaEmpty(PdfShading shading, PdfPoint origin, out PreciseRect area)
	{
		area = this.stateStack.aejo();

		if (shading.BoundingBox is { } bounds)
			area.IntersectWith(((PdfRect)bounds).ToDrawing(origin));

		if (area.IsNegative())
			return true;

		if (double.IsPositiveInfinity(area.GetWidth()) || double.IsPositiveInfinity(area.GetHeight()))
			return true;

		return false;
	}

	internal void DrawShading(PdfShadingContent shadingContent, bool fill, bool asPattern, bool applyTransform)
	{
		if (applyTransform)
			this.SyncTransform(ref shadingContent.TransformMatrix);

		var shading = shadingContent.bmlo;

		if (this.IsShadingAreaEmpty(shadingContent.bmlo, this.origin, out var area))
			return;

		// Exceptions while building a gradient are swallowed, and drawing falls through to the
		// raster path.
		try
		{
			if (fill)
			{
				if (this.TryCreateGradient(shading, asPattern, shadingContent.GraphicsState.GetPosition().nrn(), Matrix3x2.Identity, out var gradient))
				{
					this.context.DrawRectangle(new Brush4(gradient), default, area);
					return;
				}
			}
		}
		catch
		{
			// Inner exceptions must not cause indeterminate rendering state.
		}

		// While recording, the shading is stored for later rasterization and flagged, because the
		// final resolution is unknown.
		if (this.context.axnu() is RecordedDrawing.RecordingContext recording)
		{
			this.flags |= BrushBounds.HasRasterizedShading;
			recording.RecordShading(shadingContent, this.origin, asPattern);
			return;
		}

		this.RasterizeShading(shadingContent, area, this.origin, asPattern, true);
	}

	internal void DrawShadingAt(PdfShadingContent shadingContent, PdfPoint origin, bool asPattern)
	{
		if (this.IsShadingAreaEmpty(shadingContent.bmlo, origin, out var area))
			return;

		this.RasterizeShading(shadingContent, area, origin, asPattern, false);
	}

	/// <summary>
	/// Rasterizes a shading at device resolution, capping the longer side at 2048 pixels. For
	/// example, bounds of 4096×1000 at scale 1 drop to scale 0.5, giving a 2048×500 image.
	/// </summary>
	private void RasterizeShading(PdfShadingContent shadingContent, PreciseRect area, PdfPoint origin, bool asPattern, bool applyTransform)
	{
		var bounds = PdfConversionExtensions.ToPdfRectAt(area, origin);
		var scale = GeometryHelpers.GetMaxScale(this.stateStack.aejp() * this.deviceTransform);

		const double maximumSize = 2048;
		var size = Math.Max(bounds.Width, bounds.Height);

		if (scale * size > maximumSize)
			scale = maximumSize / size;

		var width = (int)Math.Ceiling(scale * bounds.Width);
		var height = (int)Math.Ceiling(scale * bounds.Height);

		var key = (shadingContent.bmlo, bounds, asPattern, width, height);

		// A cached null means an earlier attempt produced nothing, so nothing is drawn.
		if (this.renderContext.bqyw.TryGetValue(key, out var cached))
		{
			if (cached is null)
				return;

			this.context.DrawImage(cached, area);

			this.flags |= BrushBounds.HasRasterizedShading;
			return;
		}

		// The pixel buffer comes from the shared pool and is always returned in finally.
		var pool = ArrayPool<byte>.Shared;

		byte[]? buffer = null;

		try
		{
			var image = shadingContent.bmlo.bliv(bounds, asPattern, width, height, out _, out buffer, 8, false, true, null, null, pool, true);

			if (image is not null)
			{
				var imageContent = shadingContent.blmy.blol(image, GraphicsStateExtensions.ResolveStateRef(shadingContent, ref shadingContent.GraphicsState), false, true);
				// The image matrix maps the unit square onto the shading bounds; the element
				// transform is prepended only when applyTransform is set.
				imageContent.TransformMatrix = new(bounds.width, 0, 0, bounds.height, bounds.left, bounds.bottom);

				if (applyTransform)
					imageContent.TransformMatrix.Prepend(shadingContent.TransformMatrix);

				var rendered = this.RenderImage(imageContent, true, area);
				// The result is cached even when null, so a failed rasterization is not retried.
				this.renderContext.bqyw.Add(key, rendered);

				if (rendered is not null)
					this.flags |= BrushBounds.HasRasterizedShading;
			}
		}
		finally
		{
			if (buffer is not null)
				pool.Return(buffer);
		}
	}

	/// <summary>
	/// currentMatrix is reset to identity while children render, so their matrices apply on top of
	/// the group matrix. After RestoreState it is set to the group matrix, matching the context
	/// again.
	/// </summary>
	private void RenderGroup(PdfContentGroup group)
	{
		this.SyncTransform(ref group.TransformMatrix);
		this.SaveState();

		this.currentMatrix = PdfMatrix.Identity;
		this.RenderElements(group.Elements);
		this.currentMatrix = group.TransformMatrix;

		this.RestoreState();
	}

	private void HandleMark(PdfContentMark mark)
	{
		switch (mark.MarkType)
		{
		case PdfContentMarkType.Start:
			this.BeginMark(mark);
			break;
		case PdfContentMarkType.End:
			this.EndMark(mark);
			break;
		}
	}

	/// <summary>
	/// Only one hidden section is tracked; marks starting inside it are ignored. An OC mark whose
	/// flag resolves true swaps in a NullGraphicsRenderer until its own end mark.
	/// </summary>
	private void BeginMark(PdfContentMark mark)
	{
		if (this.hiddenMark is not null)
			return;

		if (mark.Tag.Role == PdfContentMarkTagRole.OC)
		{
			if (mark.Properties.bkxh() is { } flagged && this.renderContext.bqyu?.ResolveFlag(flagged) is true)
			{
				this.hiddenMark = mark.GetEndMark();

				// Do not draw content without necessity.
				this.context = new NullGraphicsRenderer(this.context);
			}
		}
	}

	private void EndMark(PdfContentMark mark)
	{
		// Matched by reference, so only the exact end mark of the hidden section restores the
		// context.
		if (ReferenceEquals(this.hiddenMark, mark))
		{
			this.context = ((NullGraphicsRenderer)this.context).inner;
			this.hiddenMark = null;
		}
	}

	/// <summary>
	/// On live contexts, a pattern brush inside the mask paint is moved to device space before the
	/// layer is pushed.
	/// </summary>
	internal void PushBlendLayer(BlendMode blendMode, MaskedPaint paint)
	{
		if (paint is not null && !this.IsRecording())
		{
			var brush = paint.GetPaint();

			if (this.TryPreparePattern(ref brush, out _))
				paint = new(paint.GetLuminosityMask(), brush, paint.GetAlphaMask());
		}

		this.context.PushLayer(blendMode, paint);
	}

	/// <summary>
	/// Context and stateStack are always pushed and popped together; every SaveState needs a
	/// matching RestoreState.
	/// </summary>
	internal void SaveState()
	{
		this.context.Push();
		this.stateStack.aejk();
	}

	internal void RestoreState()
	{
		this.context.Pop();
		this.stateStack.aejl();
	}

	internal void ApplyTransform(in Matrix3x2 transform)
	{
		this.context.PrependTransform(transform);
		this.stateStack.aejm(in transform);
	}

	/// <summary>
	/// An identity matrix changes nothing and returns false. Otherwise the result equals saveState,
	/// telling the caller whether a RestoreState is owed.
	/// </summary>
	private bool ApplyTransform(in PdfMatrix matrix, PdfPoint origin, bool saveState)
	{
		if (!matrix.IsIdentity)
		{
			if (saveState)
				this.SaveState();

			this.ApplyTransform(matrix.ToNumericsMatrix(origin));
			return saveState;
		}

		return false;
	}

	/// <summary>
	/// Applies inverse(current) followed by the target, so the context moves from the old element
	/// matrix to the new one. For example, going from scale 2 to scale 6 applies scale 3.
	/// </summary>
	private void SyncTransform(ref PdfMatrix matrix)
	{
		if (!this.currentMatrix.IsApproximatelyEqual(ref matrix))
		{
			if (this.currentMatrix.Invert())
			{
				this.currentMatrix.Append(matrix);
				this.ApplyTransform(this.currentMatrix.ToNumericsMatrix(this.origin));
			}

			this.currentMatrix = matrix;
		}
	}

	internal void ClipToRect(in PreciseRect rect)
	{
		this.context.IntersectClip(rect);
		this.stateStack.aejn(in rect);
	}

	internal void ClipToPath(PathGeometry4 geometry)
	{
		this.context.IntersectClip(geometry);
		this.stateStack.aejn(geometry);
	}

	internal void ClipToGlyphs(IEnumerable<(GlyphRun4, Matrix3x2)> glyphRuns, ITextMeasurer measurer)
	{
		this.context.IntersectClip(glyphRuns);
		this.stateStack.aejn(TextRenderer.ComputeClip(glyphRuns, measurer));
	}

	/// <summary>
	/// Sets HasZeroStrokeWidth. While recording it returns the double.Epsilon marker; otherwise it
	/// returns the width of one device pixel, for example 0.25 at scale 4, or 1 when the scale is
	/// zero.
	/// </summary>
	internal double GetMinimumLineWidth()
	{
		this.flags |= BrushBounds.HasZeroStrokeWidth;
		if (this.IsRecording())
			return double.Epsilon;

		var scale = GeometryHelpers.GetMaxScale(this.stateStack.aejp() * this.deviceTransform);
		return scale > 0 ? 1 / scale : 1d;
	}

	private bool GetPaints(PdfVisualContentElement element, out Brush4 fill, out Stroke stroke, out bool hasFill, out bool hasStroke)
	{
		var scope = element.GetClipContext();
		// The single | evaluates both GetFill and GetStroke, so every out value is assigned.
		return (hasFill = this.GetFill(scope, element, out fill)) | (hasStroke = this.GetStroke(scope, element, out stroke));
	}

	private bool GetFill(ApplyScope scope, ContentStream element, out Brush4 fill)
	{
		if (GraphicsStateExtensions.HasFlag(scope, ApplyScope.Fill))
		{
			fill = GraphicsStateExtensions.ResolveFillState(element).nri(this);
			return !fill.jep();
		}

		fill = default;
		return false;
	}

	private bool GetStroke(ApplyScope scope, ContentStream element, out Stroke stroke)
	{
		if (GraphicsStateExtensions.HasFlag(scope, ApplyScope.Stroke))
		{
			stroke = GraphicsStateExtensions.ResolveStrokeState(element).azgf(this);
			return !stroke.IsInvisible();
		}

		stroke = default;
		return false;
	}

	/// <summary>
	/// Any pending element transform is synced first, because the pattern matrix is combined with
	/// the inverse of the current stateStack matrix. This keeps the pattern in its own space
	/// whatever the element's transform. Pattern types other than tiling and shading return null.
	/// </summary>
	internal ColorSpace2? CreatePatternBrush(PdfPattern pattern, PdfColor? color, double lineWidth)
	{
		if (this.transformPending)
		{
			this.SyncTransform(ref this.currentElement!.TransformMatrix);
			this.transformPending = false;
		}

		var patternMatrix = pattern.Transform;

		var transform = patternMatrix.ToNumericsMatrix(this.origin);
		if (Matrix3x2.Invert(this.stateStack.aejp(), out var inverse))
			transform *= inverse;

		TransformedDrawable drawable;
		FontStyle4? style;
		PreciseRect viewbox;

		switch (pattern)
		{
		case PdfTilingPattern tiling:
		{
			// Element bounds are computed only when blkp() asks for them. Uncolored tiles get
			// FontStyle4.None as the brush style.
			var bounds = tiling.blkp() ? this.ComputePatternBounds(this.currentElement!.GetTransformedBounds(), lineWidth, transform, out _) : default;
			var tile = tiling.blkr(color, bounds, out var uncolored);
			var options = this.renderKey is null ? TextAppearance.Default : this.renderKey.GetOptions();

			var key = new PageRenderKey(tile, options, null, null, null, 0, 1d);
			var recorded = this.GetOrRecord(key, BrushBounds.All);

			drawable = new TilingPatternBrush(tiling, color, key, recorded, this.renderContext, this.surface, default);
			style = uncolored ? FontStyle4.None : null;

			viewbox = ((PdfRect)tile.BoundingBox).ToDrawing(this.origin);
			break;
		}
		case PdfShadingPattern shadingPattern:
		{
			// A shading pattern that fits a native gradient is returned directly; otherwise it is
			// rasterized over the element bounds, widened by the line width.
			if (this.TryCreateGradient(shadingPattern, transform, out var gradient))
				return gradient;

			var bounds = this.ComputePatternBounds(this.currentElement!.GetTransformedBounds(), lineWidth, transform, out viewbox);
			var shadingContent = this.currentElement.blmy.blon(shadingPattern.Shading, this.renderKey is null ? TextAppearance.Default : this.renderKey.GetOptions(), true);
			var resource = shadingPattern.bljb();

			if (resource is not null)
			{
				GraphicsStateExtensions.ApplyHandlers(shadingContent, resource);
				GraphicsStateExtensions.ResolveStateRef(shadingContent, ref shadingContent.GraphicsState);
			}

			shadingContent.blmy = this.currentElement.blmy;
			drawable = new hiq(shadingContent, bounds, this.renderContext, this.surface);
			this.flags |= drawable.CreateNode();
			style = null;
			break;
		}
		default:
			return null;
		}

		var brush = new TransformedBrush(style, in PreciseRect.Unit, in viewbox, CoordinateMode2.Absolute, in transform);
		return new PatternPaint(drawable, brush);
	}

	/// <summary>
	/// Widens bounds by half the line width (1 on each side for width 2). The clip and transform
	/// are pushed on stateStack alone, not the context, to read the resulting rect, then popped.
	/// </summary>
	private PdfRect ComputePatternBounds(PdfRect bounds, double lineWidth, Matrix3x2 transform, out PreciseRect deviceBounds)
	{
		if (lineWidth != 0)
			bounds.Inflate(lineWidth / 2);

		this.stateStack.aejk();
		this.stateStack.aejn(bounds.ToDrawing(this.origin));
		this.stateStack.aejm(transform);
		deviceBounds = this.stateStack.aejo();
		this.stateStack.aejl();

		return PdfConversionExtensions.ToPdfRectAt(deviceBounds, this.origin);
	}

	/// <summary>
	/// A pattern whose resource has a non-null seh() gets no gradient. Opacity comes from the
	/// resource's FillAlpha, else 1.
	/// </summary>
	private bool TryCreateGradient(PdfShadingPattern pattern, in Matrix3x2 transform, [NotNullWhen(true)] out LinearGradientBrush? gradient)
	{
		double opacity;

		if (pattern.bljb() is { } resource)
		{
			if (resource.seh() is not null)
			{
				gradient = null;
				return false;
			}

			opacity = resource.FillAlpha() ?? 1d;
		}
		else
		{
			opacity = 1d;
		}

		return this.TryCreateGradient(pattern.Shading, true, opacity, in transform, out gradient);
	}

	/// <summary>
	/// Only DeviceGray and DeviceRGB axial and radial shadings become native gradients. Axial
	/// shadings need both ends extended.
	/// </summary>
	private bool TryCreateGradient(PdfShading shading, bool asPattern, double opacity, in Matrix3x2 transform, [NotNullWhen(true)] out LinearGradientBrush? gradient)
	{
		PdfColorSpace colorSpace;
		GradientStopData[]? stops = null;

		switch (shading.ShadingType)
		{
		case PdfShadingType.Axial:
			colorSpace = shading.ColorSpace;

			if (colorSpace.Family is PdfColorSpaceFamily.DeviceGray or PdfColorSpaceFamily.DeviceRGB)
			{
				// The shading background and the painting of a shading as a pattern are unrelated.
				if (asPattern && shading.Background is not null)
					break;

				var axial = (PdfAxialShading)shading;

				if (axial.ExtendStartPoint && axial.ExtendEndPoint && TryGetGradientStops(axial.Domain, axial.Function, colorSpace, opacity, out stops))
				{
					gradient = new(stops, new LinearGradientShader(axial.StartPoint.ToOffsetVector2(this.origin), axial.EndPoint.ToOffsetVector2(this.origin), CoordinateMode2.Absolute, in transform), ddr.Pad, true);
					return true;
				}
			}

			break;
		case PdfShadingType.Radial:
			colorSpace = shading.ColorSpace;

			if (colorSpace.Family is PdfColorSpaceFamily.DeviceGray or PdfColorSpaceFamily.DeviceRGB)
			{
				var radial = (PdfRadialShading)shading;

				// A pattern radial shading with end radius 0, both circles extended and a
				// Background equal to the first stop becomes a reversed radial gradient running
				// from the end center to the start center.
				if (radial.ExtendStartCircle && radial.ExtendEndCircle && radial.EndRadius == 0d && TryGetGradientStops(radial.Domain, radial.Function, colorSpace, opacity, out stops) &&
				    asPattern && radial.Background is { } background && background.blla(opacity, null, default) == stops[0].lsn())
				{
					gradient = new LinearGradientBrush(stops, new RadialGradient(radial.EndCenter.ToOffsetVector2(this.origin), radial.StartCenter.ToOffsetVector2(this.origin), radial.StartRadius, false, CoordinateMode2.Absolute, in transform), ddr.Pad, true).Reverse();
					return true;
				}

				// A radial shading starting at radius 0 with both circles extended maps directly
				// to a radial gradient.
				if (radial.ExtendStartCircle && radial.ExtendEndCircle && radial.StartRadius == 0d)
				{
					// The shading background and the painting of a shading as a pattern are unrelated.
					if (asPattern && shading.Background is not null)
						break;

					if (TryGetGradientStops(radial.Domain, radial.Function, colorSpace, opacity, out stops))
					{
						gradient = new(stops, new RadialGradient(radial.StartCenter.ToOffsetVector2(this.origin), radial.EndCenter.ToOffsetVector2(this.origin), radial.EndRadius, false, CoordinateMode2.Absolute, in transform), ddr.Pad, true);
						return true;
					}
				}
			}

			break;
		}

		gradient = null;
		return false;
	}

	/// <summary>
	/// Stops are built only when the sampled colors start and end exactly at the domain bounds.
	/// Each stop color includes the given opacity.
	/// </summary>
	private static bool TryGetGradientStops(PdfNumberRange domain, IList<PdfFunction> functions, PdfColorSpace colorSpace, double opacity, [NotNullWhen(true)] out GradientStopData[]? stops)
	{
		var colors = new List<PdfShadingColor>();

		if (PdfShading.blit(functions, colorSpace, colors))
		{
			if (domain.First == colors[0].Offset)
			{
				if (domain.Last == colors[colors.Count - 1].Offset)
				{
					stops = new GradientStopData[colors.Count];

					for (var i = 0; i < stops.Length; i++)
					{
						var color = colors[i];
						stops[i] = new(color.Color.blla(opacity, null, default), color.Offset);
					}

					return true;
				}
			}
		}

		stops = null;
		return false;
	}
}
