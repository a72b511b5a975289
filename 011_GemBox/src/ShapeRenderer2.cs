/*
 * Turns fills, outlines, gradients, masks and images into PDF drawing resources, and builds each
 * one at most once per distinct key. Every public getter follows the same pattern. It wraps its
 * inputs in a private key struct whose equality defines what counts as the same request, looks
 * that key up in its own dictionary, and builds and stores a result only on a miss. Paint and
 * opacity results come from one shared ResourceHolder3 whose state is set and then read back as a
 * style. Gradients feed the effect and pattern builders, and shader functions are built
 * recursively from gradient stops through the same cache.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;

#nullable enable

internal sealed class ShapeRenderer2
{
	/// <summary>
	/// Owner passed to every surface, pattern field and effect node created here.
	/// </summary>
	private readonly PdfDocument document;

	/// <summary>
	/// One graphics-state holder shared by ResolvePaint and ApplyOpacity; values are set on it and
	/// then read back through GetStyleOrDefault.
	/// </summary>
	private readonly ResourceHolder3 resources;

	/// <summary>
	/// Each cache below lives as long as this renderer and is only ever added to, so a key seen
	/// twice yields the very same result object.
	/// </summary>
	private readonly Dictionary<PaintKey, PaintResult> paintCache = new Dictionary<PaintKey, PaintResult>();

	private readonly Dictionary<EffectKey, EffectNode> effectCache = new Dictionary<EffectKey, EffectNode>();

	private readonly Dictionary<ImageKey, ImageSurface> imageCache = new Dictionary<ImageKey, ImageSurface>();

	private readonly Dictionary<PatternKey, SoftMask> patternCache = new Dictionary<PatternKey, SoftMask>();

	private readonly Dictionary<GradientBrush, PdfAnnotation> gradientCache = new Dictionary<GradientBrush, PdfAnnotation>();

	private readonly Dictionary<ShaderKey, Colorant> shaderCache = new Dictionary<ShaderKey, Colorant>();

	public ShapeRenderer2(PdfDocument document)
	{
		this.document = document;
		resources = new ResourceHolder3(document, null);
	}

	/// <summary>
	/// On a miss, fill and stroke settings are written into the shared state and read back as
	/// paint. If the stroke carries its own soft mask that could not share the fill's, that mask is
	/// applied next and a second read becomes fallbackPaint; otherwise fallbackPaint equals paint.
	/// Hits return the stored triple without touching the state.
	/// </summary>
	public ColorSpace3 ResolvePaint(BackgroundType fill, Bounds outline, out ColorSpace3 fallbackPaint, out FillRule2 mode)
	{
		PaintKey key = new PaintKey(fill, outline);
		if (!paintCache.TryGetValue(key, out var result))
		{
			key.ApplyPaintAndStroke(resources, out mode, out var strokeMask);
			ColorSpace3 paint = resources.GetStyleOrDefault();
			if (strokeMask != null)
			{
				// Applied after paint was read, so paint keeps the fill mask while fallbackPaint
				// carries the stroke's mask.
				GraphicsStateExtensions.SetSoftMask(resources, strokeMask, true);
				fallbackPaint = resources.GetStyleOrDefault();
			}
			else
			{
				fallbackPaint = paint;
			}
			paintCache.Add(key, result = new PaintResult(paint, fallbackPaint, mode));
		}
		else
		{
			fallbackPaint = result.fallbackPaint;
			mode = result.mode;
		}
		return result.paint;
	}

	/// <summary>
	/// Not cached: each call sets fill alpha and soft mask on the shared state and returns the
	/// resulting style.
	/// </summary>
	public ColorSpace3 ApplyOpacity(double opacity, PdfValue? softMask)
	{
		GraphicsStateExtensions.SetFillAlpha(resources, opacity, true);
		GraphicsStateExtensions.SetSoftMask(resources, softMask, true);
		return resources.GetStyleOrDefault();
	}

	public EffectNode GetEffectLayer(GradientBrush brush, GradientBrush? mask, BoundsRect? maskBounds, double opacity)
	{
		EffectKey key = new EffectKey(brush, mask, maskBounds, opacity);
		if (!effectCache.TryGetValue(key, out var value))
		{
			effectCache.Add(key, value = key.CreateEffect(this));
		}
		return value;
	}

	/// <summary>
	/// The surface is stored in the cache before its content is drawn, and the child render target
	/// made from it is disposed once drawing ends. Later calls return the finished surface without
	/// redrawing, so context matters only on the first call for an image.
	/// </summary>
	public ImageSurface RenderImage(ImageKey image, PageContext context)
	{
		if (!imageCache.TryGetValue(image, out var surface))
		{
			imageCache.Add(image, surface = CreateImageSurface(document, image, out var imageSize, out var crop, out var mirror, out var surfaceSize));
			using RenderTarget target = context.CreateChildContext(surface.bqth());
			DrawImageContent(target, image.acqu(), imageSize, in crop, mirror, surfaceSize);
		}
		return surface;
	}

	/// <summary>
	/// Reads crop, mirror and viewport from the image settings, then sizes the surface and sets its
	/// matrix. The crop from bekt() is rescaled: its first and third parts by imageSize.arej(), its
	/// second and fourth by arel(). For example, parts (0.1, 0, 0.5, 1) on a 400 by 200 image
	/// become (40, 0, 200, 200).
	/// </summary>
	private static ImageSurface CreateImageSurface(PdfDocument document, ImageKey image, out PageSize imageSize, out Bounds3 crop, out AxisDirection? mirror, out PageSize surfaceSize)
	{
		gbt settings = (gbt)image.acqv();
		imageSize = image.acqu().Size;
		crop = settings.bekt();
		crop = new Bounds3(crop.cako() * imageSize.arej(), crop.cakq() * imageSize.arel(), crop.caks() * imageSize.arej(), crop.caku() * imageSize.arel());
		mirror = settings.bekr();
		Bounds3 viewport = settings.bekv();
		// Each mirrored axis doubles the surface along that axis so a reflected tile fits beside
		// the original. With crop caks() 200 and caku() 100, Horizontal gives 400 by 100 and Both
		// gives 400 by 200.
		switch (mirror)
		{
		case AxisDirection.Horizontal:
			surfaceSize = new PageSize(crop.caks() + crop.caks(), crop.caku());
			break;
		case AxisDirection.Vertical:
			surfaceSize = new PageSize(crop.caks(), crop.caku() + crop.caku());
			// Vertical and Both also set the viewport through cakr() to cakq() minus caku() before
			// the matrix is built from it.
			viewport.cakr(viewport.cakq() - viewport.caku());
			break;
		case AxisDirection.Both:
			surfaceSize = new PageSize(crop.caks() + crop.caks(), crop.caku() + crop.caku());
			viewport.cakr(viewport.cakq() - viewport.caku());
			break;
		default:
			surfaceSize = new PageSize(crop.caks(), crop.caku());
			break;
		}
		double maxWidth;
		double maxHeight;
		// Mirrored surfaces are limited to their own size; all others get 65535 in both
		// directions.
		if (mirror.HasValue)
		{
			maxWidth = surfaceSize.arej();
			maxHeight = surfaceSize.arel();
		}
		else
		{
			maxWidth = 65535.0;
			maxHeight = 65535.0;
		}
		// Scales by viewport extent over crop extent and offsets by viewport cako() and cakq().
		// For example, viewport caks() 300 over crop caks() 150 gives a factor of 2. The settings
		// matrix bekq is then combined in by bvjg.
		Matrix3x2 matrix = Matrix3x2Factory.avni(viewport.caks() / crop.caks(), 0.0, 0.0, viewport.caku() / crop.caku(), viewport.cako(), viewport.cakq());
		MatrixHelper.bvjg(ref matrix, in settings.bekq);
		ImageSurface surface = new ImageSurface(document, isStatic: true, 1, BoundingBox3.Create(0.0, 0.0, surfaceSize.arej(), surfaceSize.arel()), maxWidth, maxHeight);
		surface.bwfc(TypeConversionExtensions.ToMatrix(in matrix));
		return surface;
	}

	/// <summary>
	/// Drawable sources are rendered once per DataKey into a child target from anpt and found
	/// through GetImageSource on later calls. Any other source is cast to EncodedImageSource, which
	/// throws InvalidCastException if it is some other type.
	/// </summary>
	private static IContentBox GetImageSource(RenderTarget target, DrawableSource source, PageSize imageSize)
	{
		IContentBox content;
		if (source.IsDrawable)
		{
			object dataKey = source.DataKey;
			content = target.GetImageSource(dataKey);
			if (content == null)
			{
				using (RenderTarget childTarget = target.anpt(dataKey, imageSize, out content))
				{
					source.Draw(childTarget);
				}
			}
		}
		else
		{
			content = (EncodedImageSource)source;
		}
		return content;
	}

	/// <summary>
	/// Unmirrored drawable sources are drawn straight onto the target, shifted by the negated crop
	/// origin when that origin isn't zero. Everything else goes through an IContentBox and is drawn
	/// as tiles.
	/// </summary>
	private static void DrawImageContent(RenderTarget target, DrawableSource source, PageSize imageSize, in Bounds3 crop, AxisDirection? mirror, PageSize surfaceSize)
	{
		bool notMirrored = mirror.GetValueOrDefault(AxisDirection.None) == AxisDirection.None;
		if (notMirrored && source.IsDrawable)
		{
			if (crop.cako() != 0.0 || crop.cakq() != 0.0)
			{
				target.Push();
				target.PrependTransform(Matrix3x2Factory.avni(1.0, 0.0, 0.0, 1.0, 0.0 - crop.cako(), 0.0 - crop.cakq()));
				source.Draw(target);
				target.Pop();
			}
			else
			{
				source.Draw(target);
			}
			return;
		}
		// Clipping is used only for mirrored images, and only when one of the four crop checks
		// against zero and the image size holds; otherwise tiles draw unclipped.
		bool clip = !notMirrored && (crop.calc() > 0.0 || crop.cald() > 0.0 || crop.cale() < imageSize.arej() || crop.calf() < imageSize.arel());
		IContentBox content = GetImageSource(target, source, imageSize);
		// The untransformed tile comes first. Mirrored tiles follow: one for Horizontal or
		// Vertical, three for Both. Each has its first or fourth factor negated and is offset by
		// the matching surface extent.
		DrawImageTile(target, content, imageSize, in crop, null, clip);
		switch (mirror)
		{
		case AxisDirection.Horizontal:
			DrawImageTile(target, content, imageSize, in crop, Matrix3x2Factory.avni(-1.0, 0.0, 0.0, 1.0, surfaceSize.arej(), 0.0), clip);
			break;
		case AxisDirection.Vertical:
			DrawImageTile(target, content, imageSize, in crop, Matrix3x2Factory.avni(1.0, 0.0, 0.0, -1.0, 0.0, surfaceSize.arel()), clip);
			break;
		case AxisDirection.Both:
			DrawImageTile(target, content, imageSize, in crop, Matrix3x2Factory.avni(-1.0, 0.0, 0.0, 1.0, surfaceSize.arej(), 0.0), clip);
			DrawImageTile(target, content, imageSize, in crop, Matrix3x2Factory.avni(1.0, 0.0, 0.0, -1.0, 0.0, surfaceSize.arel()), clip);
			DrawImageTile(target, content, imageSize, in crop, Matrix3x2Factory.avni(-1.0, 0.0, 0.0, -1.0, surfaceSize.arej(), surfaceSize.arel()), clip);
			break;
		}
	}

	/// <summary>
	/// Push and Pop wrap the tile only when a transform or clip must be undone afterwards. The
	/// image rectangle starts at the negated cako() and cakq() with the full image size, and the
	/// clip is 0, 0, caks(), caku().
	/// </summary>
	private static void DrawImageTile(RenderTarget target, IContentBox content, PageSize imageSize, in Bounds3 crop, Matrix3x2? transform, bool clip)
	{
		if (transform.HasValue || clip)
		{
			target.Push();
			if (transform.HasValue)
			{
				target.PrependTransform(transform.Value);
			}
			if (clip)
			{
				target.IntersectClip(new Bounds3(0.0, 0.0, crop.caks(), crop.caku()));
			}
			target.DrawImage(content, new Bounds3(0.0 - crop.cako(), 0.0 - crop.cakq(), imageSize.arej(), imageSize.arel()));
			target.Pop();
		}
		else
		{
			target.DrawImage(content, new Bounds3(0.0 - crop.cako(), 0.0 - crop.cakq(), imageSize.arej(), imageSize.arel()));
		}
	}

	/// <summary>
	/// Cached by bounds and brush; building a pattern on a miss calls GetGradient, which may fill
	/// the gradient and shader caches too.
	/// </summary>
	public SoftMask GetPattern(BoundsRect bounds, GradientBrush brush)
	{
		PatternKey key = new PatternKey(bounds, brush);
		if (!patternCache.TryGetValue(key, out var value))
		{
			patternCache.Add(key, value = key.BuildPatternLayer(this));
		}
		return value;
	}

	public PdfAnnotation GetGradient(GradientBrush brush)
	{
		// The key is taken before the radial branch may replace brush with its reversed copy, so
		// the entry is stored under the brush the caller passed.
		GradientBrush key = brush;
		if (!gradientCache.TryGetValue(key, out var value))
		{
			// colorModel picks the RGB or gray color space and the component count each shader
			// function produces.
			ColorModel colorModel = brush.GetCommonKind();
			switch (brush.GetTransform().__n90f360ed6696bbcb17b6e7d3())
			{
			case GradientKind2.LinearVector:
			{
				LinearGradientSource linear = (LinearGradientSource)brush.GetTransform();
				AxialShading axial = new AxialShading(TypeConversionExtensions.ToPoint(linear.bmbq()), TypeConversionExtensions.ToPoint(linear.bmbr()), colorModel == ColorModel.Rgb ? ColorSpace.CreateRgb() : ColorSpace.CreateGray());
				// Extend values come from the first and last stop's artn(). The function is keyed
				// with stopIndex -1, which stands for the whole stop list.
				axial.SetExtendMode(new BlendMode3(brush[0].artn(), brush[brush.StopCount() - 1].artn()));
				axial.SetFunctions(new Colorant[] { GetShader(new ShaderKey(colorModel, -1, brush)) });
				axial.SetExtendStart(true);
				axial.SetExtendEnd(true);
				value = axial;
				break;
			}
			case GradientKind2.Radial:
			{
				RadialGradientSource radial = (RadialGradientSource)brush.GetTransform();
				Vector2 startCenter;
				double startRadius;
				Vector2 endCenter;
				double endRadius;
				ColorSpecification2? decode;
				// When acth() holds, the brush is reversed and the circles are swapped. The start
				// circle uses actf() and actg(), the end circle uses acte() with radius 0, and a
				// decode array comes from the reversed brush's first stop. Otherwise the start is
				// acte() with radius 0 and the end is actf() with radius actg(), with no decode.
				if (radial.acth())
				{
					brush = brush.Reversed();
					startCenter = radial.actf();
					startRadius = radial.actg();
					endCenter = radial.acte();
					endRadius = 0.0;
					decode = TypeConversionExtensions.ToColorSpecificationWithIntent(brush[0].artm(), out _);
				}
				else
				{
					startCenter = radial.acte();
					startRadius = 0.0;
					endCenter = radial.actf();
					endRadius = radial.actg();
					decode = null;
				}
				RadialShading shading = new RadialShading(TypeConversionExtensions.ToPoint(startCenter), startRadius, TypeConversionExtensions.ToPoint(endCenter), endRadius, colorModel == ColorModel.Rgb ? ColorSpace.CreateRgb() : ColorSpace.CreateGray());
				shading.SetBlendMode(new BlendMode3(brush[0].artn(), brush[brush.StopCount() - 1].artn()));
				shading.SetFunctions(new Colorant[] { GetShader(new ShaderKey(colorModel, -1, brush)) });
				shading.SetExtendStart(true);
				shading.SetExtendEnd(true);
				shading.SetDecodeArray(decode);
				value = shading;
				break;
			}
			}
			gradientCache.Add(key, value);
		}
		return value;
	}

	/// <summary>
	/// Nested calls from ShaderKey.CreateShader store segment shaders here before the outer
	/// stitched shader itself is stored.
	/// </summary>
	private Colorant GetShader(ShaderKey key)
	{
		if (!shaderCache.TryGetValue(key, out var value))
		{
			shaderCache.Add(key, value = key.CreateShader(this));
		}
		return value;
	}

	private readonly struct PaintKey : IEquatable<PaintKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly BackgroundType fill;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Bounds outline;

		internal PaintKey(BackgroundType fill, Bounds outline)
		{
			this.fill = fill;
			this.outline = outline;
		}

		/// <summary>
		/// mode collects a Fill and a Stroke flag for whichever parts are present. When zlc() or
		/// aegr() is true, that fill or stroke is skipped entirely, so mode stays None when both
		/// are.
		/// </summary>
		internal void ApplyPaintAndStroke(ColorRange state, out FillRule2 mode, out PdfValue? strokeMask)
		{
			mode = FillRule2.None;
			strokeMask = null;
			PdfValue? fillMask = null;
			if (!fill.zlc())
			{
				mode |= FillRule2.Fill;
				GraphicsStateExtensions.SetFillPaint(state, TypeConversionExtensions.ToColorSpecificationWithIntent(fill, out fillMask), true);
				GraphicsStateExtensions.SetFillAlpha(state, fill.zle(), true);
				GraphicsStateExtensions.SetSoftMask(state, fillMask, true);
			}
			if (!outline.aegr())
			{
				mode |= FillRule2.Stroke;
				BackgroundType strokeFill = outline.aegp();
				GraphicsStateExtensions.SetStrokePaint(state, TypeConversionExtensions.ToColorSpecificationWithIntent(strokeFill, out strokeMask), true);
				GraphicsStateExtensions.SetStrokeAlpha(state, strokeFill.zle(), true);
				// The state holds one soft mask. With no fill mask, the stroke mask is applied
				// here and cleared; when both are the same object, it is already applied. A
				// different stroke mask is returned so ResolvePaint can apply it for
				// fallbackPaint.
				if (fillMask == null)
				{
					GraphicsStateExtensions.SetSoftMask(state, strokeMask, true);
					strokeMask = null;
				}
				else if (ReferenceEquals(strokeMask, fillMask))
				{
					strokeMask = null;
				}
				double width = outline.aegq();
				GraphicsStateExtensions.SetStrokeWidth(state, width, true);
				GraphicsStateExtensions.SetStrokeLineCap(state, (LineCap2)outline.aegt(), true);
				GraphicsStateExtensions.SetStrokeLineJoin(state, (BlendKind)outline.aegu(), true);
				GraphicsStateExtensions.SetStrokeMiterLimit(state, outline.aegv(), true);
				// Dash values are passed through ScaleComponents together with the stroke width.
				GraphicsStateExtensions.SetStrokeDashPattern(state, TypeConversionExtensions.ScaleComponents(outline.aegw(), width), true);
			}
		}

		public override bool Equals(object? obj)
		{
			return obj is PaintKey other && Equals(other);
		}

		public bool Equals(PaintKey other)
		{
			return fill == other.fill && outline == other.outline;
		}

		public override string ToString()
		{
			return string.Format((IFormatProvider?)null, StringTable.bvwc(-1061097014), fill, outline);
		}
	}

	private readonly struct PaintResult
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ColorSpace3 paint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly ColorSpace3 fallbackPaint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly FillRule2 mode;

		public PaintResult(ColorSpace3 paint, ColorSpace3 fallbackPaint, FillRule2 mode)
		{
			this.paint = paint;
			this.fallbackPaint = fallbackPaint;
			this.mode = mode;
		}
	}

	/// <summary>
	/// Identifies a shader function: stopIndex -1 means the whole stop list, and 0 or more means
	/// the segment from stop stopIndex to the next stop.
	/// </summary>
	private readonly struct ShaderKey : IEquatable<ShaderKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ColorModel colorModel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int stopIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GradientBrush stops;

		public ShaderKey(ColorModel colorModel, int stopIndex, GradientBrush stops)
		{
			// A whole list of exactly two stops at 0 and 1 equals its own first segment, so it is
			// keyed as segment 0. For example, red at 0 and blue at 1 shares one shader with any
			// red-to-blue segment of a longer list.
			if (stopIndex < 0 && stops.StopCount() == 2 && stops[0].artn() == 0.0 && stops[1].artn() == 1.0)
			{
				stopIndex = 0;
			}
			this.colorModel = colorModel;
			this.stopIndex = stopIndex;
			this.stops = stops;
		}

		public bool Equals(ShaderKey other)
		{
			if (colorModel != other.colorModel)
			{
				return false;
			}
			// Whole-list keys match only other whole-list keys whose stops are equal and in the
			// same order.
			if (stopIndex < 0)
			{
				if (other.stopIndex >= 0)
				{
					return false;
				}
				if (stops.StopCount() != other.stops.StopCount())
				{
					return false;
				}
				for (int i = 0; i < stops.StopCount(); i++)
				{
					if (!stops[i].Equals(other.stops[i]))
					{
						return false;
					}
				}
				return true;
			}
			// Segment keys compare only the two stop colors from artm(), not positions or index,
			// so equal color pairs anywhere share one function.
			return stops[stopIndex].artm() == other.stops[other.stopIndex].artm() && stops[stopIndex + 1].artm() == other.stops[other.stopIndex + 1].artm();
		}

		public override bool Equals(object? obj)
		{
			return obj is ShaderKey other && Equals(other);
		}

		/// <summary>
		/// Follows Equals: whole lists hash every stop through arto(), and segments hash only their
		/// two colors, so equal keys get equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			if (stopIndex < 0)
			{
				HashCode hash = default(HashCode);
				hash.Add((int)colorModel);
				for (int i = 0; i < stops.StopCount(); i++)
				{
					stops[i].arto(ref hash);
				}
				return hash.ToHashCode();
			}
			return HashCode.Combine((int)colorModel, stops[stopIndex].artm().GetHashCode(), stops[stopIndex + 1].artm().GetHashCode());
		}

		public override string ToString()
		{
			return string.Format((IFormatProvider?)null, StringTable.bvwc(-1061097169), colorModel, stopIndex, stops);
		}

		/// <summary>
		/// Segments and two-stop lists become one exponential function with exponent 1, a linear
		/// blend between the two stop colors. A segment's domain is 0 to 1, while a two-stop list
		/// uses its stop positions. Longer lists become a GradientPath with domain from the first
		/// to the last position. Each inner position goes into bdmy(), and each adjacent pair gets
		/// a segment shader in bdmw() paired with 0 to 1 in bdna(). For example, stops at 0, 0.4
		/// and 1 give bounds {0.4} and two segment shaders.
		/// </summary>
		public Colorant CreateShader(ShapeRenderer2 renderer)
		{
			if (stopIndex >= 0)
			{
				ExponentialFunction segment = new ExponentialFunction();
				segment.bigt().Add(new BlendMode3(0.0, 1.0));
				segment.SetExponent(1.0);
				segment.C0 = ToComponents(stops[stopIndex].artm(), colorModel);
				segment.C1 = ToComponents(stops[stopIndex + 1].artm(), colorModel);
				return segment;
			}
			if (stops.StopCount() == 2)
			{
				ExponentialFunction function = new ExponentialFunction();
				PointList domain = function.bigt();
				domain.Add(new BlendMode3(stops[0].artn(), stops[1].artn()));
				function.SetExponent(1.0);
				function.C0 = ToComponents(stops[0].artm(), colorModel);
				function.C1 = ToComponents(stops[1].artm(), colorModel);
				return function;
			}
			int last = stops.StopCount() - 1;
			GradientPath path = new GradientPath();
			PointList pathDomain = path.bigt();
			pathDomain.Add(new BlendMode3(stops[0].artn(), stops[last].artn()));
			for (int i = 1; i < last; i++)
			{
				IList<double> bounds = path.bdmy();
				bounds.Add(stops[i].artn());
			}
			for (int i = 0; i < last; i++)
			{
				path.bdmw().Add(renderer.GetShader(new ShaderKey(colorModel, i, stops)));
				path.bdna().Add(new BlendMode3(0.0, 1.0));
			}
			return path;
		}

		/// <summary>
		/// For RGB, a color whose check returns 0 has its one component repeated three times, so
		/// 0.5 becomes 0.5, 0.5, 0.5. Other RGB colors use their first three components, and any
		/// other model uses only the first.
		/// </summary>
		private static NumberSeries ToComponents(BackgroundType color, ColorModel colorModel)
		{
			if (colorModel == ColorModel.Rgb)
			{
				if ((int)color.zld().__n78f622776a7ea86342465fa0() == 0)
				{
					double gray = color[0];
					return new NumberSeries { gray, gray, gray };
				}
				return new NumberSeries { color[0], color[1], color[2] };
			}
			return new NumberSeries { color[0] };
		}
	}

	private readonly struct PatternKey : IEquatable<PatternKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly BoundsRect bounds;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GradientBrush brush;

		public PatternKey(BoundsRect bounds, GradientBrush brush)
		{
			this.bounds = bounds;
			this.brush = brush;
		}

		public bool Equals(PatternKey other)
		{
			return bounds.Equals(other.bounds) && brush.IsEqualTo(other.brush);
		}

		public override bool Equals(object? obj)
		{
			return obj is PatternKey other && Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(bounds.GetHashCode(), brush.GetHashCode());
		}

		public override string ToString()
		{
			return string.Format((IFormatProvider?)null, StringTable.bvwc(-1061097104), bounds, brush);
		}

		/// <summary>
		/// Builds a form field over bounds with a gray color space group. It paints the canonical
		/// brush's gradient in that field under the brush's ShapeData2 transform, between budg()
		/// and budh(false, false), and wraps the field as a SoftMask.
		/// </summary>
		public SoftMask BuildPatternLayer(ShapeRenderer2 renderer)
		{
			FormField field = new FormField(renderer.document, (BoundingBox3)bounds);
			field.SetAnnotationGroup(new ColorSpaceResource { cfme = ColorSpace.CreateGray() });
			ChildGroup group = field.FieldWidget;
			group.budg();
			group.waj().bcxd(renderer.GetGradient(brush.Canonicalize()), (CloneResult?)null).aryb(TypeConversionExtensions.ToMatrix(((ShapeData2)brush.GetTransform()).Transform));
			group.budh(false, false);
			return new SoftMask(field, true);
		}
	}

	private readonly struct EffectKey : IEquatable<EffectKey>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GradientBrush brush;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GradientBrush? mask;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly BoundsRect? maskBounds;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double opacity;

		public EffectKey(GradientBrush brush, GradientBrush? mask, BoundsRect? maskBounds, double opacity)
		{
			this.brush = brush;
			this.mask = mask;
			this.maskBounds = maskBounds;
			this.opacity = opacity;
		}

		private bool HasMask()
		{
			return (Brush7?)mask != null;
		}

		/// <summary>
		/// Keys match when both or neither have a mask, the brushes are IsEqualTo and the opacities
		/// are exactly equal. Mask bounds are compared only when both keys have masks.
		/// </summary>
		public bool Equals(EffectKey other)
		{
			if (HasMask() == other.HasMask() && brush.IsEqualTo(other.brush) && opacity == other.opacity)
			{
				if (!HasMask())
				{
					return !other.HasMask();
				}
				if (other.HasMask() && mask!.IsEqualTo(other.mask!))
				{
					return maskBounds!.Equals(other.maskBounds);
				}
				return false;
			}
			return false;
		}

		public override bool Equals(object? obj)
		{
			return obj is EffectKey other && Equals(other);
		}

		/// <summary>
		/// Opacity 1.0 adds nothing to the hash, and mask parts are added only when present. Equal
		/// keys still hash alike because their opacity and mask presence agree.
		/// </summary>
		public override int GetHashCode()
		{
			HashCode hash = default(HashCode);
			brush.HashInto(ref hash);
			if (opacity != 1.0)
			{
				hash.Add(opacity.GetHashCode());
			}
			if (HasMask())
			{
				mask!.HashInto(ref hash);
				hash.Add(maskBounds!.GetHashCode());
			}
			return hash.ToHashCode();
		}

		public override string ToString()
		{
			return brush.ToString() + (opacity != 1.0 ? StringTable.bvwc(-1061097185) + opacity.ToString(CultureInfo.InvariantCulture) : string.Empty) + (HasMask() ? StringTable.bvwc(-1061097110) + new PatternKey(maskBounds!, mask!).ToString() + StringTable.bvwc(-1060652212) : string.Empty);
		}

		/// <summary>
		/// The node shades with the canonical brush's gradient and takes the brush transform as its
		/// matrix. An extra state group is attached only for an opacity other than 1.0 or a mask.
		/// The mask comes from GetPattern, so equal masks share one soft mask.
		/// </summary>
		public EffectNode CreateEffect(ShapeRenderer2 renderer)
		{
			EffectNode node = new EffectNode(renderer.document, renderer.GetGradient(brush.Canonicalize()));
			node.bwfc(TypeConversionExtensions.ToMatrix(((ShapeData2)brush.GetTransform()).Transform));
			if (opacity != 1.0 || HasMask())
			{
				Annotation2 group = Annotation2.Create();
				if (opacity != 1.0)
				{
					group.SetTopMargin(opacity);
				}
				if (HasMask())
				{
					group.SetHighlightAppearanceFrom(renderer.GetPattern(maskBounds!, mask!));
				}
				node.bweg(group);
			}
			return node;
		}
	}
}
