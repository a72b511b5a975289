/*
 * Caches the PDF objects built from drawing brushes so that equal inputs share one object:
 * graphics-state settings, shading patterns, tiling patterns, soft-mask forms, shadings and
 * functions. Each kind has its own dictionary, keyed by a value struct whose equality decides what
 * counts as equal. Graphics states are built by applying settings to one shared PdfDocumentSource
 * writer and reading back its settings, so the writer's state carries over between calls. Shading
 * patterns and soft-mask forms rely on GetShading, which relies on GetFunction; multi-stop
 * gradients become stitching functions whose segment functions are cached too. Tiling patterns are
 * drawn into through the renderer when they are first created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

internal sealed class PatternCache
{
	public PatternCache(PdfDocument document)
	{
		this.document = document;
		// Every graphics-state lookup writes to this one writer, and its settings are never reset
		// between calls.
		writer = new PdfDocumentSource(document, null);
	}

	/// <summary>
	/// On a miss the key's fill and stroke settings are applied and the settings are captured as
	/// the result. If ApplyTo hands back a second soft mask, it is applied next and the settings
	/// captured again as initial; otherwise initial equals result. A hit returns the stored values
	/// and leaves the writer untouched.
	/// </summary>
	public TextAppearance GetGraphicsState(Brush4 fill, Stroke stroke, out TextAppearance initial, out PathPaintMode paintMode)
	{
		GraphicsStateKey key = new GraphicsStateKey(fill, stroke);
		if (!graphicsStates.TryGetValue(key, out CachedState state))
		{
			key.ApplyTo(writer, out paintMode, out PdfBasicObject softMask);

			TextAppearance result = writer.GetSettings();
			if (softMask != null)
			{
				GraphicsStateExtensions.SetSoftMask(writer, softMask, true);
				initial = writer.GetSettings();
			}
			else
			{
				initial = result;
			}

			graphicsStates.Add(key, state = new CachedState(result, initial, paintMode));
		}
		else
		{
			initial = state.Initial;
			paintMode = state.Flags;
		}

		return state.Result;
	}

	/// <summary>
	/// Not cached; it changes the shared writer, so this alpha and soft mask stay set for later
	/// calls.
	/// </summary>
	public TextAppearance GetGraphicsState(double alpha, PdfBasicObject softMask)
	{
		GraphicsStateExtensions.SetFillAlpha(writer, alpha, true);
		GraphicsStateExtensions.SetSoftMask(writer, softMask, true);
		return writer.GetSettings();
	}

	public PdfShadingPattern GetShadingPattern(LinearGradientBrush brush, LinearGradientBrush opacityBrush, PdfRect boundingBox, double opacity)
	{
		ShadingPatternKey key = new ShadingPatternKey(brush, opacityBrush, boundingBox, opacity);
		if (!shadingPatterns.TryGetValue(key, out PdfShadingPattern shadingPattern))
		{
			shadingPatterns.Add(key, shadingPattern = key.CreatePattern(this));
		}

		return shadingPattern;
	}

	/// <summary>
	/// The pattern's content is drawn only when the pattern is first created; later hits return it
	/// as it is.
	/// </summary>
	public PdfTilingPattern GetTilingPattern(PatternPaint patternPaint, PdfContentRenderer renderer)
	{
		if (!tilingPatterns.TryGetValue(patternPaint, out PdfTilingPattern pattern))
		{
			tilingPatterns.Add(patternPaint, pattern = CreateTilingPattern(document, patternPaint, out DoubleSize appearanceSize, out PreciseRect viewport, out FontStyle4? tileMode, out DoubleSize patternSize));

			using (DrawingContext3 context = renderer.CreateContentContext(pattern.Content))
			{
				DrawPatternGlyphs(context, patternPaint.GetSource(), appearanceSize, in viewport, tileMode, patternSize);
			}
		}

		return pattern;
	}

	/// <summary>
	/// The mask viewport comes as a fraction of the source size and is scaled to absolute units;
	/// for example, (0.5, 0, 0.5, 1) on a 200x100 source becomes (100, 0, 100, 100). A mirrored
	/// tile mode doubles the cell in each mirrored direction to hold the flipped copy, and a null
	/// mode uses a step of 65535 each way.
	/// </summary>
	static PdfTilingPattern CreateTilingPattern(PdfDocument document, PatternPaint patternPaint, out DoubleSize appearanceSize, out PreciseRect viewport, out FontStyle4? tileMode, out DoubleSize patternSize)
	{
		TransformedBrush mask = (TransformedBrush)patternPaint.GetMask();
		appearanceSize = patternPaint.GetSource().Size;
		viewport = mask.GetViewport();
		viewport = new PreciseRect(
			viewport.GetX() * appearanceSize.GetWidth(),
			viewport.GetY() * appearanceSize.GetHeight(),
			viewport.GetWidth() * appearanceSize.GetWidth(),
			viewport.GetHeight() * appearanceSize.GetHeight()
		);
		tileMode = mask.GetViewportMode();

		double horizontalStep;
		double verticalStep;
		PreciseRect viewbox = mask.GetViewbox();
		switch (tileMode)
		{
			case FontStyle4.Horizontal:
				patternSize = new DoubleSize(viewport.GetWidth() + viewport.GetWidth(), viewport.GetHeight());
				break;
			case FontStyle4.Vertical:
				patternSize = new DoubleSize(viewport.GetWidth(), viewport.GetHeight() + viewport.GetHeight());

				// The doubled cell height is matched by moving the viewbox up by one viewbox
				// height.
				viewbox.SetY(viewbox.GetY() - viewbox.GetHeight());
				break;
			case FontStyle4.Both:
				patternSize = new DoubleSize(viewport.GetWidth() + viewport.GetWidth(), viewport.GetHeight() + viewport.GetHeight());

				viewbox.SetY(viewbox.GetY() - viewbox.GetHeight());
				break;
			default:
				patternSize = new DoubleSize(viewport.GetWidth(), viewport.GetHeight());
				break;
		}

		if (tileMode.HasValue)
		{
			horizontalStep = patternSize.GetWidth();
			verticalStep = patternSize.GetHeight();
		}
		else
		{
			horizontalStep = 65535d;
			verticalStep = 65535d;
		}

		// Scales viewport units to viewbox units, moves to the viewbox origin, then multiplies in
		// the mask's own Transform2.
		Matrix3x2 tilingTransform = GeometryHelpers.CreateMatrix(viewbox.GetWidth() / viewport.GetWidth(), 0d, 0d, viewbox.GetHeight() / viewport.GetHeight(), viewbox.GetX(), viewbox.GetY());
		MatrixExtensions.MultiplyBy(ref tilingTransform, in mask.Transform2);
		return new PdfTilingPattern(document, true, 1, PdfRectangle.Create(0d, 0d, patternSize.GetWidth(), patternSize.GetHeight()), horizontalStep, verticalStep)
		{
			Transform = PdfConversionExtensions.ammi(in tilingTransform)
		};
	}

	/// <summary>
	/// A drawable image is rendered once into an image source keyed by its DataKey and reused
	/// through GetImageSource afterwards. A non-drawable image must be an ImageSource2, or the cast
	/// throws.
	/// </summary>
	static ImageSource3 FetchImageSource(DrawingContext3 context, ImageBase image, DoubleSize appearanceSize)
	{
		ImageSource3 imageSource;
		if (image.IsDrawable)
		{
			object dataKey = image.DataKey;
			imageSource = context.GetImageSource(dataKey);
			if (imageSource == null)
			{
				using (DrawingContext3 imageContext = context.axns(dataKey, appearanceSize, out imageSource))
				{
					image.Draw(imageContext);
				}
			}
		}
		else
		{
			imageSource = (ImageSource2)image;
		}

		return imageSource;
	}

	/// <summary>
	/// With no tiling, a drawable image is drawn directly, shifted so the viewport origin sits at
	/// the cell origin. Otherwise the image is turned into an image source and drawn once as is,
	/// then again with a mirror for each flipped direction. With a 200-wide cell, the horizontal
	/// mirror maps x = 10 to 190.
	/// </summary>
	static void DrawPatternGlyphs(DrawingContext3 context, ImageBase image, DoubleSize appearanceSize, in PreciseRect viewport, FontStyle4? tileMode, DoubleSize patternSize)
	{
		bool noTiling = tileMode.GetValueOrDefault(FontStyle4.None) == FontStyle4.None;
		if (noTiling && image.IsDrawable)
		{
			if (viewport.GetX() != 0d || viewport.GetY() != 0d)
			{
				context.Push();
				context.PrependTransform(GeometryHelpers.CreateMatrix(1d, 0d, 0d, 1d, -viewport.GetX(), -viewport.GetY()));
				image.Draw(context);
				context.Pop();
				return;
			}

			image.Draw(context);
			return;
		}

		// Clipping is needed only when tiling and the viewport leaves part of the appearance
		// uncovered, since that part would spill into the neighbouring copy.
		bool clip = !noTiling &&
			(viewport.GetLeft() > 0d || viewport.GetTop() > 0d || viewport.GetRight() < appearanceSize.GetWidth() || viewport.GetBottom() < appearanceSize.GetHeight());

		ImageSource3 imageSource = FetchImageSource(context, image, appearanceSize);
		DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, null, clip);

		switch (tileMode)
		{
			case FontStyle4.Horizontal:
			{
				DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, GeometryHelpers.CreateMatrix(-1d, 0d, 0d, 1d, patternSize.GetWidth(), 0d), clip);
				break;
			}

			case FontStyle4.Vertical:
			{
				DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, GeometryHelpers.CreateMatrix(1d, 0d, 0d, -1d, 0d, patternSize.GetHeight()), clip);
				break;
			}

			case FontStyle4.Both:
			{
				DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, GeometryHelpers.CreateMatrix(-1d, 0d, 0d, 1d, patternSize.GetWidth(), 0d), clip);
				DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, GeometryHelpers.CreateMatrix(1d, 0d, 0d, -1d, 0d, patternSize.GetHeight()), clip);
				DrawPatternGlyph(context, imageSource, appearanceSize, in viewport, GeometryHelpers.CreateMatrix(-1d, 0d, 0d, -1d, patternSize.GetWidth(), patternSize.GetHeight()), clip);
				break;
			}
		}
	}

	/// <summary>
	/// Push and Pop are used only when a transform or clip has to be undone. The image is placed at
	/// the negative viewport origin so the viewport's corner lands at the cell origin, and the clip
	/// is the viewport's size.
	/// </summary>
	static void DrawPatternGlyph(
		DrawingContext3 context,
		ImageSource3 imageSource,
		DoubleSize appearanceSize,
		in PreciseRect viewport,
		Matrix3x2? transform,
		bool clip
	)
	{
		if (transform.HasValue || clip)
		{
			context.Push();
			if (transform.HasValue)
			{
				context.PrependTransform(transform.GetValueOrDefault());
			}

			if (clip)
			{
				context.IntersectClip(new PreciseRect(0d, 0d, viewport.GetWidth(), viewport.GetHeight()));
			}

			context.DrawImage(imageSource, new PreciseRect(-viewport.GetX(), -viewport.GetY(), appearanceSize.GetWidth(), appearanceSize.GetHeight()));
			context.Pop();
			return;
		}

		context.DrawImage(imageSource, new PreciseRect(-viewport.GetX(), -viewport.GetY(), appearanceSize.GetWidth(), appearanceSize.GetHeight()));
	}

	public SoftMask GetShadingForm(PdfRect boundingBox, LinearGradientBrush brush)
	{
		ShadingFormKey key = new ShadingFormKey(boundingBox, brush);
		if (!shadingForms.TryGetValue(key, out SoftMask softMask))
		{
			shadingForms.Add(key, softMask = key.CreateForm(this));
		}

		return softMask;
	}

	/// <summary>
	/// Linear gradients become axial shadings and radial gradients become radial shadings. Both
	/// extend past their ends, and their domain runs from the first stop offset to the last.
	/// </summary>
	public PdfShading GetShading(LinearGradientBrush brush)
	{
		if (!shadings.TryGetValue(brush, out PdfShading pdfShading))
		{
			// The caller's brush is kept as the key because the radial branch may replace brush
			// with its reversed copy.
			LinearGradientBrush key = brush;
			ColorSpaceKind2 colorMode = brush.GetColorMode();
			// Any color mode other than Rgb is written as DeviceGray.
			PdfColorSpace colorSpace = colorMode == ColorSpaceKind2.Rgb ? PdfColorSpace.DeviceRGB : PdfColorSpace.DeviceGray;
			switch (brush.GetTransform().__n18855422b186f9f0eed04f93())
			{
				case GradientType.LinearVector:
				{
					LinearGradientShader vectorShading = (LinearGradientShader)brush.GetTransform();
					PdfAxialShading axialShading = new PdfAxialShading(PdfConversionExtensions.ToPdfPoint(vectorShading.biel()), PdfConversionExtensions.ToPdfPoint(vectorShading.biem()), colorSpace);
					axialShading.Domain = new PdfNumberRange(brush[0].lso(), brush[brush.GetStopCount() - 1].lso());
					axialShading.Function = new PdfFunction[] { GetFunction(new FunctionKey(colorMode, -1, brush)) };
					axialShading.ExtendStartPoint = true;
					axialShading.ExtendEndPoint = true;
					pdfShading = axialShading;
					break;
				}

				case GradientType.Radial:
				{
					RadialGradient radialShading = (RadialGradient)brush.GetTransform();
					PdfColor? background;
					Vector2 startCenter;
					double startRadius;
					Vector2 endCenter;
					double endRadius;
					// When radialShading.axla() is true, the stops are reversed and the two
					// circles swapped so the end circle has radius 0. The background is taken from
					// the reversed brush's first stop, which was the last stop before reversal.
					if (radialShading.axla())
					{
						brush = brush.Reverse();
						startCenter = radialShading.axky();
						startRadius = radialShading.axkz();
						endCenter = radialShading.axkx();
						endRadius = 0d;
						background = PdfConversionExtensions.ammi(brush[0].lsn(), out PdfBasicObject _);
					}
					else
					{
						startCenter = radialShading.axkx();
						startRadius = 0d;
						endCenter = radialShading.axky();
						endRadius = radialShading.axkz();
						background = null;
					}

					PdfRadialShading rShading = new PdfRadialShading(PdfConversionExtensions.ToPdfPoint(startCenter), startRadius, PdfConversionExtensions.ToPdfPoint(endCenter), endRadius, colorSpace);
					rShading.Domain = new PdfNumberRange(brush[0].lso(), brush[brush.GetStopCount() - 1].lso());
					rShading.Function = new PdfFunction[] { GetFunction(new FunctionKey(colorMode, -1, brush)) };
					rShading.ExtendStartCircle = true;
					rShading.ExtendEndCircle = true;
					rShading.Background = background;

					pdfShading = rShading;
					break;
				}
			}

			shadings.Add(key, pdfShading);
		}

		return pdfShading;
	}

	PdfFunction GetFunction(FunctionKey functionKey)
	{
		if (!functions.TryGetValue(functionKey, out PdfFunction function))
		{
			functions.Add(functionKey, function = functionKey.CreateFunction(this));
		}

		return function;
	}

	readonly PdfDocument document;
	readonly PdfDocumentSource writer;
	readonly Dictionary<GraphicsStateKey, CachedState> graphicsStates = new Dictionary<GraphicsStateKey, CachedState>();
	readonly Dictionary<ShadingPatternKey, PdfShadingPattern> shadingPatterns = new Dictionary<ShadingPatternKey, PdfShadingPattern>();
	readonly Dictionary<PatternPaint, PdfTilingPattern> tilingPatterns = new Dictionary<PatternPaint, PdfTilingPattern>();
	readonly Dictionary<ShadingFormKey, SoftMask> shadingForms = new Dictionary<ShadingFormKey, SoftMask>();
	readonly Dictionary<LinearGradientBrush, PdfShading> shadings = new Dictionary<LinearGradientBrush, PdfShading>();
	readonly Dictionary<FunctionKey, PdfFunction> functions = new Dictionary<FunctionKey, PdfFunction>();

	/// <summary>
	/// Stores the paint mode together with both settings, so a cache hit can fill in every output
	/// without replaying the key.
	/// </summary>
	readonly struct CachedState
	{
		public readonly TextAppearance Result;
		public readonly TextAppearance Initial;
		public readonly PathPaintMode Flags;

		public CachedState(TextAppearance result, TextAppearance initial, PathPaintMode flags)
		{
			Result = result;
			Initial = initial;
			Flags = flags;
		}
	}

	/// <summary>
	/// A negative stopIndex stands for the whole gradient; a non-negative one stands for the single
	/// segment between that stop and the next.
	/// </summary>
	readonly struct FunctionKey : IEquatable<FunctionKey>
	{
		readonly ColorSpaceKind2 colorMode;
		readonly int stopIndex;
		readonly LinearGradientBrush brush;

		public FunctionKey(ColorSpaceKind2 colorMode, int stopIndex, LinearGradientBrush brush)
		{
			// A two-stop gradient running exactly from offset 0 to 1 is turned into segment 0, so
			// it shares a function with any equal-colored segment of another gradient. Stops at 0
			// and 0.5 keep -1.
			if (stopIndex < 0 && brush.GetStopCount() == 2)
			{
				if (brush[0].lso() == 0d && brush[1].lso() == 1d)
				{
					stopIndex = 0;
				}
			}

			this.colorMode = colorMode;
			this.stopIndex = stopIndex;
			this.brush = brush;
		}

		/// <summary>
		/// A whole-gradient key equals only another whole-gradient key with the same number of
		/// equal stops. A segment key compares just the colors at its two ends, so equal color
		/// pairs from different gradients or positions match.
		/// </summary>
		public bool Equals(FunctionKey other)
		{
			if (colorMode != other.colorMode)
			{
				return false;
			}

			if (stopIndex < 0)
			{
				if (other.stopIndex >= 0)
				{
					return false;
				}

				if (brush.GetStopCount() != other.brush.GetStopCount())
				{
					return false;
				}

				for (int i = 0; i < brush.GetStopCount(); i++)
				{
					if (!brush[i].Equals(other.brush[i]))
					{
						return false;
					}
				}

				return true;
			}

			return brush[stopIndex].lsn() == other.brush[other.stopIndex].lsn() &&
				brush[stopIndex + 1].lsn() == other.brush[other.stopIndex + 1].lsn();
		}

		public override bool Equals(object obj) => obj is FunctionKey function && Equals(function);

		/// <summary>
		/// Hashes the same data Equals compares: every stop for a whole gradient, only the two end
		/// colors for a segment.
		/// </summary>
		public override int GetHashCode()
		{
			if (stopIndex < 0)
			{
				HashCode result = new HashCode();
				result.Add((int)colorMode);
				for (int i = 0; i < brush.GetStopCount(); i++)
				{
					brush[i].lsp(ref result);
				}

				return result.ToHashCode();
			}
			else
			{
				return HashCode.Combine((int)colorMode, brush[stopIndex].lsn().GetHashCode(), brush[stopIndex + 1].lsn().GetHashCode());
			}
		}

		public override string ToString() => string.Format((IFormatProvider)null, ResourceStrings.ResolveString(1898141525), colorMode, stopIndex, brush);

		/// <summary>
		/// A segment becomes a linear interpolation over 0 to 1, and a two-stop gradient becomes
		/// one over its own offsets. Longer gradients become a stitching function whose bounds are
		/// the inner offsets. For stops at 0, 0.3 and 1, the bounds are [0.3] with two segment
		/// functions from the cache, so segments with repeated color pairs share one object.
		/// </summary>
		public PdfFunction CreateFunction(PatternCache cache)
		{
			if (stopIndex >= 0)
			{
				return new PdfExponentialInterpolationFunction
				{
					Domain = { new PdfNumberRange(0, 1) },
					N = 1,
					C0 = ToColorValues(brush[stopIndex].lsn(), colorMode),
					C1 = ToColorValues(brush[stopIndex + 1].lsn(), colorMode)
				};
			}
			else if (brush.GetStopCount() == 2)
			{
				return new PdfExponentialInterpolationFunction
				{
					Domain = { new PdfNumberRange(brush[0].lso(), brush[1].lso()) },
					N = 1,
					C0 = ToColorValues(brush[0].lsn(), colorMode),
					C1 = ToColorValues(brush[1].lsn(), colorMode)
				};
			}
			else
			{
				int last = brush.GetStopCount() - 1;
				PdfStitchingFunction stitchingFunction = new PdfStitchingFunction { Domain = { new PdfNumberRange(brush[0].lso(), brush[last].lso()) } };
				for (int i = 1; i < last; i++)
				{
					stitchingFunction.Bounds.Add(brush[i].lso());
				}

				for (int i = 0; i < last; i++)
				{
					stitchingFunction.Functions.Add(cache.GetFunction(new FunctionKey(colorMode, i, brush)));
					stitchingFunction.Encode.Add(new PdfNumberRange(0, 1));
				}

				return stitchingFunction;
			}
		}

		/// <summary>
		/// In Rgb mode, a color for which jeq().__nd12025a39b8577326df9b010() returns the default
		/// value has its first component copied into all three channels. Gray mode uses only the
		/// first component.
		/// </summary>
		static ColorValues ToColorValues(Brush4 color, ColorSpaceKind2 colorMode)
		{
			if (colorMode == ColorSpaceKind2.Rgb)
			{
				if (color.jeq().__nd12025a39b8577326df9b010() == default)
				{
					double gray = color[0];
					return new ColorValues { gray, gray, gray };
				}

				return new ColorValues { color[0], color[1], color[2] };
			}
			else
			{
				return new ColorValues { color[0] };
			}
		}
	}

	readonly struct ShadingFormKey : IEquatable<ShadingFormKey>
	{
		readonly PdfRect boundingBox;
		readonly LinearGradientBrush brush;

		public ShadingFormKey(PdfRect boundingBox, LinearGradientBrush brush)
		{
			this.boundingBox = boundingBox;
			this.brush = brush;
		}

		public bool Equals(ShadingFormKey other) => boundingBox.Equals(other.boundingBox) && brush.IsEqualTo(other.brush);

		public override bool Equals(object obj) => obj is ShadingFormKey key && Equals(key);

		public override int GetHashCode() => HashCode.Combine(boundingBox.GetHashCode(), brush.GetHashCode());

		public override string ToString() => string.Format((IFormatProvider)null, ResourceStrings.ResolveString(1898141630), boundingBox, brush);

		/// <summary>
		/// Builds a form with a DeviceGray group holding the normalized brush's shading, drawn
		/// under the gradient's nwa transform, and wraps it as a soft mask.
		/// </summary>
		public SoftMask CreateForm(PatternCache cache)
		{
			PdfForm form = new PdfForm(cache.document, (PdfRectangle)boundingBox);
			form.SetGroup(new ColorOptions { bqrh = PdfColorSpace.DeviceGray });

			PdfContent content = form.Content;
			content.BeginEdit();

			content.Elements.AddShading(cache.GetShading(brush.NormalizeTransform()), null).Transform = PdfConversionExtensions.ammi(in ((GradientShader)brush.GetTransform()).nwa);

			content.EndEdit(false, false);

			return new SoftMask(form, true);
		}
	}

	/// <summary>
	/// The bounding box matters only when an opacity brush is present, since it is used only for
	/// the soft-mask form.
	/// </summary>
	readonly struct ShadingPatternKey : IEquatable<ShadingPatternKey>
	{
		readonly LinearGradientBrush brush;
		readonly LinearGradientBrush opacityBrush;
		readonly PdfRect boundingBox;
		readonly double opacity;

		public ShadingPatternKey(LinearGradientBrush brush, LinearGradientBrush opacityBrush, PdfRect boundingBox, double opacity)
		{
			this.brush = brush;
			this.opacityBrush = opacityBrush;
			this.boundingBox = boundingBox;
			this.opacity = opacity;
		}

		bool HasOpacityMask() => (ColorSpace2)opacityBrush != null;

		public bool Equals(ShadingPatternKey other)
		{
			if (HasOpacityMask() == other.HasOpacityMask() && brush.IsEqualTo(other.brush) && opacity == other.opacity)
			{
				if (!HasOpacityMask())
				{
					return !other.HasOpacityMask();
				}

				return other.HasOpacityMask() && opacityBrush.IsEqualTo(other.opacityBrush) && boundingBox.Equals(other.boundingBox);
			}

			return false;
		}

		public override bool Equals(object obj) => obj is ShadingPatternKey key && Equals(key);

		/// <summary>
		/// Opacity is added to the hash only when it differs from 1, and the opacity brush and
		/// bounding box only when a mask exists, matching the fields that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			HashCode result = new HashCode();
			brush.AddToHashCode(ref result);
			if (opacity != 1)
			{
				result.Add(opacity.GetHashCode());
			}

			if (HasOpacityMask())
			{
				opacityBrush.AddToHashCode(ref result);
				result.Add(boundingBox.GetHashCode());
			}

			return result.ToHashCode();
		}

		public override string ToString()
		{
			return brush.ToString() +
				(opacity != 1 ? ResourceStrings.ResolveString(1898141541) + opacity.ToString(CultureInfo.InvariantCulture) : string.Empty) +
				(HasOpacityMask() ? ResourceStrings.ResolveString(1898141584) + new ShadingFormKey(boundingBox, opacityBrush).ToString() + ResourceStrings.ResolveString(1898356003) : string.Empty);
		}

		/// <summary>
		/// An extra graphics state is attached only when opacity differs from 1 or an opacity brush
		/// exists; a plain gradient pattern carries none.
		/// </summary>
		public PdfShadingPattern CreatePattern(PatternCache cache)
		{
			PdfShadingPattern pattern = new PdfShadingPattern(cache.document, cache.GetShading(brush.NormalizeTransform())) { Transform = PdfConversionExtensions.ammi(in ((GradientShader)brush.GetTransform()).nwa) };
			if (opacity != 1 || (ColorSpace2)opacityBrush != null)
			{
				GraphicsStateResource graphicsState = GraphicsStateResource.sck();
				if (opacity != 1)
				{
					graphicsState.FillAlpha(opacity);
				}

				if ((ColorSpace2)opacityBrush != null)
				{
					graphicsState.SoftMaskSource(cache.GetShadingForm(boundingBox, opacityBrush));
				}

				pattern.bljc(graphicsState);
			}

			return pattern;
		}
	}

	/// <summary>
	/// Two keys are equal when fill and stroke compare equal under ==, so the cache is only as
	/// fine-grained as those operators.
	/// </summary>
	readonly struct GraphicsStateKey : IEquatable<GraphicsStateKey>
	{
		readonly Brush4 fill;
		readonly Stroke stroke;

		internal GraphicsStateKey(Brush4 fill, Stroke stroke)
		{
			this.fill = fill;
			this.stroke = stroke;
		}

		/// <summary>
		/// Fill settings are written only for a fill that is not jep(), and stroke settings only
		/// for a visible stroke, with paintMode recording which were written. The stream takes one
		/// soft mask: the fill's is set first, and the stroke's is set only when the fill has none.
		/// strokeSoftMask comes back non-null only when both exist and differ, which leaves the
		/// caller to apply it separately.
		/// </summary>
		internal void ApplyTo(ContentStream stream, out PathPaintMode paintMode, out PdfBasicObject strokeSoftMask)
		{
			paintMode = PathPaintMode.None;
			strokeSoftMask = null;
			PdfBasicObject fillSoftMask = null;
			if (!fill.jep())
			{
				paintMode |= PathPaintMode.Fill;

				GraphicsStateExtensions.SetFillColor(stream, PdfConversionExtensions.ammi(fill, out fillSoftMask), true);
				GraphicsStateExtensions.SetFillAlpha(stream, fill.jer(), true);
				GraphicsStateExtensions.SetSoftMask(stream, fillSoftMask, true);
			}

			if (!stroke.IsInvisible())
			{
				paintMode |= PathPaintMode.Stroke;

				Brush4 paint = stroke.GetPaint();
				GraphicsStateExtensions.SetStrokeColor(stream, PdfConversionExtensions.ammi(paint, out strokeSoftMask), true);
				GraphicsStateExtensions.SetStrokeAlpha(stream, paint.jer(), true);

				if (fillSoftMask == null)
				{
					GraphicsStateExtensions.SetSoftMask(stream, strokeSoftMask, true);
					strokeSoftMask = null;
				}
				else if (ReferenceEquals(strokeSoftMask, fillSoftMask))
				{
					strokeSoftMask = null;
				}

				double lineWidth = stroke.GetThickness();
				GraphicsStateExtensions.SetLineWidth(stream, lineWidth, true);
				GraphicsStateExtensions.SetLineCap(stream, (PdfLineCap)stroke.GetCap(), true);
				GraphicsStateExtensions.SetLineJoin(stream, (PdfLineJoin)stroke.GetJoin(), true);
				GraphicsStateExtensions.SetMiterLimit(stream, stroke.GetMiterLimit(), true);
				// The dash pattern is converted with the line width, so it depends on the
				// thickness set just above.
				GraphicsStateExtensions.SetDashPattern(stream, PdfConversionExtensions.ToDashPattern(stroke.GetDash(), lineWidth), true);
			}
		}

		public override bool Equals(object obj) => obj is GraphicsStateKey key && Equals(key);

		public bool Equals(GraphicsStateKey other) => fill == other.fill && stroke == other.stroke;

		public override int GetHashCode() => HashCode.Combine(fill.GetHashCode(), stroke.GetHashCode());

		public override string ToString() => string.Format((IFormatProvider)null, ResourceStrings.ResolveString(1898141488), fill, stroke);
	}
}
