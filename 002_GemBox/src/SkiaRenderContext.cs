/*
 * Draws shapes, text and images onto a SkiaSharp canvas, using a DrawingSurface to turn brushes,
 * pens, blend modes and glyph runs into Skia paints, text blobs, contour paths and bitmaps. Each
 * shape is filled and then stroked, and before each part a lazily computed bounds provider is
 * passed by reference to BoundsExtensions.ApplyBounds so the brush or pen is resolved against the
 * shape's extent. Every transform and clip is recorded in matrixStates, with its value kept in a
 * per-kind side list, so Pop can trim the record and PopLayer can replay changes that a layer
 * restore discarded.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SkiaSharp;

// ReSharper disable InconsistentNaming

internal class SkiaRenderContext : DrawingContext3
{
	private readonly SKCanvas canvas;
	private readonly DrawingSurface pdfContext;
	/// <summary>
	/// Side lists are created on first use by LazyListAdd; matrixStates entries index into them,
	/// and indices grow in the order entries are recorded, which Pop relies on when it truncates.
	/// </summary>
	private List<SKMatrix>? matrix2D;
	private List<SKRect>? rectangles;
	/// <summary>
	/// Clip paths are kept alive for replay in PopLayer and are disposed only by Pop or Close.
	/// </summary>
	private List<SKPath>? paths;
	/// <summary>
	/// Null means no hyperlink is open; an empty string means one is open but will produce no
	/// annotation.
	/// </summary>
	private string? hyperlinkUri;
	/// <summary>
	/// Per layer: the opacity mask, the save count SaveLayer returned, and the matrixStates and
	/// savedStates counts at push time; PopLayer does not read the last value.
	/// </summary>
	private readonly Stack<(MaskedPaint? OpacityMask, int SaveCount, int StateIndex, int SavedStateCount)> layers = new Stack<(MaskedPaint? OpacityMask, int SaveCount, int StateIndex, int SavedStateCount)>();
	private readonly List<(StateOpKind State, int Index)> matrixStates = new List<(StateOpKind State, int Index)>();
	/// <summary>
	/// For each Push, the matrixStates count at that moment, marking where Pop trims the record.
	/// </summary>
	private readonly Stack<int> savedStates = new Stack<int>();

	public SkiaRenderContext(SKCanvas canvas, DrawingSurface pdfContext)
	{
		this.canvas = canvas;
		this.pdfContext = pdfContext;
	}
	public override int PageNumber => pdfContext.GetPageNumber();

	public override int LineNumber
	{
		get => pdfContext.GetLineNumber();
		set => pdfContext.SetLineNumber(value);
	}
	/// <summary>
	/// Releases clip paths still held after IntersectClip calls that no Pop balanced; matrices and
	/// rectangles are value types and need no disposal.
	/// </summary>
	public override void Close()
	{
		if (paths != null)
		{
			for (var i = 0; i < paths.Count; i++)
				paths[i].Dispose();

			paths.Clear();
		}
	}

	public override void Clear(Brush4 paint)
	{
		var skPaint = pdfContext.GetPaint(paint);
		// LocalClipBounds is the current clip in local coordinates, so the fill covers everything
		// still drawable under the current transform.
		canvas.DrawRect(canvas.LocalClipBounds, skPaint);
	}
	public override void DrawLine(Stroke pen, Vector2 start, Vector2 end)
	{
		using var skPath = new SKPathBuilder();

		skPath.MoveTo(MatrixExtensions.ToSkPoint(in start));
		skPath.LineTo(MatrixExtensions.ToSkPoint(in end));

		using var path = skPath.Snapshot();

		// The pen is resolved against the tight bounds of the bare line, not of its stroked
		// outline.
		var measureHelper = new PathTightBounds(path);
		BoundsExtensions.ApplyBounds(ref pen, ref measureHelper, CoordinateMode2.Absolute);

		var skPaint = pdfContext.GetPaint(pen);
		canvas.DrawPath(path, skPaint);
	}
	public override void DrawRectangle(Brush4 paint, Stroke pen, PreciseRect rect)
	{
		var skRect = (SKRect)rect;

		if (!paint.IsTransparent())
		{
			var paintMeasureResponseHelper = new TransformContext(in rect);
			BoundsExtensions.ApplyBounds(ref paint, ref paintMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(paint);
			canvas.DrawRect(skRect, skPaint);
		}

		if (!pen.IsInvisible())
		{
			// The stroke bounds also take the pen thickness, unlike the fill bounds, which cover
			// just the rectangle.
			var penMeasureResponseHelper = new RectStrokeSpec(in rect, pen.GetThickness());
			BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(pen);
			canvas.DrawRect(skRect, skPaint);
		}
	}
	public override void DrawRoundedRectangle(Brush4 paint, Stroke pen, PreciseRect rect, DoubleSize radius)
	{
		using var skRoundRect = new SKRoundRect((SKRect)rect, (float)radius.GetWidth(), (float)radius.GetHeight());

		if (!paint.IsTransparent())
		{
			var paintMeasureResponseHelper = new TransformContext(in rect);
			BoundsExtensions.ApplyBounds(ref paint, ref paintMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(paint);
			canvas.DrawRoundRect(skRoundRect, skPaint);
		}

		if (!pen.IsInvisible())
		{
			var penMeasureResponseHelper = new RectStrokeSpec(in rect, pen.GetThickness());
			BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(pen);
			canvas.DrawRoundRect(skRoundRect, skPaint);
		}
	}
	public override void DrawEllipse(Brush4 paint, Stroke pen, Vector2 center, DoubleSize radius)
	{
		var skCenter = MatrixExtensions.ToSkPoint(in center);
		var skRadius = (SKSize)radius;

		// Stays Empty when there is no fill; otherwise the computed fill bounds are handed to the
		// stroke provider below, so both work from the same ellipse measurement.
		PreciseRect paintMeasureResponse = PreciseRect.Empty;
		if (!paint.IsTransparent())
		{
			var paintMeasureResponseHelper = new EllipseFillOperation(center, radius);
			BoundsExtensions.ApplyBounds(ref paint, ref paintMeasureResponseHelper, CoordinateMode2.Absolute);
			paintMeasureResponse = paintMeasureResponseHelper.Compute();

			var skPaint = pdfContext.GetPaint(paint);
			canvas.DrawOval(skCenter, skRadius, skPaint);
		}

		if (!pen.IsInvisible())
		{
			var penMeasureResponseHelper = new ShapeBounds(center, radius, pen.GetThickness(), paintMeasureResponse);
			BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(pen);
			canvas.DrawOval(skCenter, skRadius, skPaint);
		}
	}
	public override void DrawPolygon(Stroke pen, Vector2[] points)
	{
		using SKPath path = (SKPath)new PathGeometry4().BeginFigure().LineTo(points, points.Length).CloseToPath();
		// Nofill makes PrepareDrawPath skip the fill, so the closed outline is only stroked.
		PrepareDrawPath(Brush4.Nofill, pen, path);
	}
	public override void DrawStyledPolygon(Brush4 paint, Stroke pen, Vector2[] points, FillRule2 fillRule)
	{
		using SKPath path = (SKPath)new PathGeometry4().BeginFigure().SetFillRule(fillRule).PolygonTo(points, points.Length, true, true).CloseToPath();
		PrepareDrawPath(paint, pen, path);
	}
	public override void DrawPath(Brush4 paint, Stroke pen, PathGeometry4 figurePath)
	{
		// Untransformed path that the fill bounds provider may build; it is handed to the stroke
		// provider for reuse and disposed in finally whether or not drawing throws.
		SKPath? skTightPath = null;

		try
		{
			using SKPath path = figurePath.ToPath(withTransform: true);

			if (!paint.IsTransparent())
			{
				var paintMeasureResponseHelper = new PathCacheBounds(figurePath, path);
				BoundsExtensions.ApplyBounds(ref paint, ref paintMeasureResponseHelper, CoordinateMode2.Absolute);
				// Read back after ApplyBounds because the provider is a struct passed by ref, so a
				// path it built lives in this local copy.
				skTightPath = paintMeasureResponseHelper.CachedPath;

				var skPaint = pdfContext.GetPaint(paint);
				canvas.DrawPath(path, skPaint);
			}

			if (!pen.IsInvisible())
			{
				var penMeasureResponseHelper = new ShapeBoundsProvider(figurePath, path, in pen, pdfContext, skTightPath);
				BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

				var skPaint = pdfContext.GetPaint(pen);
				canvas.DrawPath(path, skPaint);
			}
		}
		finally
		{
			skTightPath?.Dispose();
		}
	}
	/// <summary>
	/// Draws like DrawPath but never calls ApplyBounds, so brush and pen become paints without
	/// reference to the path's bounds.
	/// </summary>
	private protected override void DrawPathCore(Brush4 paint, Stroke pen, PathGeometry4 figurePath)
	{
		using SKPath path = figurePath.ToPath(withTransform: true);

		if (!paint.IsTransparent())
		{
			var skPaint = pdfContext.GetPaint(paint);
			canvas.DrawPath(path, skPaint);
		}
		if (!pen.IsInvisible())
		{
			var skPaint = pdfContext.GetPaint(pen);
			canvas.DrawPath(path, skPaint);
		}
	}
	public override void DrawGlyphRun(GlyphRun4 glyphRun, Vector2 point)
	{
		if (pdfContext.TryGetTextBlob(glyphRun, point, out var skTextBlob, out var skFont))
		{
			// The blob is disposed when the method ends; it is drawn at 0,0, so the point given to
			// TryGetTextBlob is what places the glyphs.
			using var _ = skTextBlob;

			var skPaint = glyphRun.Context.GetFillBrush();
			var glyphRunMeasureResponseHelper = new GlyphRunBoundsProvider(skTextBlob, skFont, point);
			BoundsExtensions.ApplyBounds(ref skPaint, ref glyphRunMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint2 = pdfContext.GetPaint(skPaint);
			canvas.DrawText(skTextBlob, 0, 0, skPaint2);
		}
	}
	public override void DrawGlyphRun(GlyphRun4 glyphRun, Matrix3x2 transform, Stroke pen)
	{
		// The translation goes to TryGetTextBlob to position the blob and is then cleared, so only
		// the linear part of transform remains for the branches below.
		var translation = transform.Translation;
		if (pdfContext.TryGetTextBlob(glyphRun, translation, out var skTextBlob, out var skFont))
		{
			using var _ = skTextBlob;

			transform.Translation = default;

			var skPaint = glyphRun.Context.GetFillBrush();
			var colorSpace = skPaint.GetColorSpace();
			if (transform.IsIdentity)
			{
				if (!skPaint.IsTransparent())
				{
					var glyphRunMeasureResponseHelper = new GlyphRunBoundsProvider(skTextBlob, skFont, translation);
					BoundsExtensions.ApplyBounds(ref skPaint, ref glyphRunMeasureResponseHelper, CoordinateMode2.Absolute);

					var skPaint2 = pdfContext.GetPaint(skPaint);
					canvas.DrawText(skTextBlob, 0, 0, skPaint2);
				}
				if (!pen.IsInvisible())
				{
					var penMeasureResponseHelper = new TextBoundsProvider(pdfContext, skFont, in pen);
					BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

					var skPaint2 = pdfContext.GetPaint(pen);
					canvas.DrawText(skTextBlob, 0, 0, skPaint2);
				}
			}
			else
			{
				// With no stroke and a transform-invariant color space, the linear part can go on
				// the canvas matrix for this one draw; Save and Restore keep it from reaching
				// later calls.
				if (colorSpace.IsTransformInvariant() && pen.IsInvisible())
				{
					canvas.Save();
					var skMatrix = MatrixExtensions.ToSkMatrix(in transform);
					canvas.Concat(ref skMatrix);
					var skPaint2 = pdfContext.GetPaint(skPaint);
					canvas.DrawText(skTextBlob, 0, 0, skPaint2);
					canvas.Restore();
				}
				else
				{
					// Otherwise the glyph outline is transformed as a path, so fill and stroke
					// bounds come from the transformed shape; an empty outline draws nothing.
					using var contourPath = pdfContext.BuildContourPath(skFont);

					if (contourPath.IsEmpty)
						return;

					var skMatrix = MatrixExtensions.ToSkMatrix(in transform);
					contourPath.Transform(ref skMatrix);

					PrepareDrawPath(skPaint, pen, contourPath);
				}
			}
		}
	}
	public override void DrawImage(ImageSource3 imageSource, PreciseRect rect)
	{
		if (imageSource is PictureImageSource sssvg)
		{
			if (sssvg.Picture is not { } picture)
				return;

			var skSize = sssvg.Size;

			// Scales the recorded picture to fill rect and moves it to rect's origin: a 100 by 50
			// picture into a 200 by 100 rect at (10, 20) gives scales 2 and 2 and offsets 10 and
			// 20.
			var scaleX = (float)(rect.GetWidth() / skSize.GetWidth());
			var scaleY = (float)(rect.GetHeight() / skSize.GetHeight());

			var m = new SKMatrix(scaleX, 0, (float)rect.GetX(),
				0, scaleY, (float)rect.GetY(),
				0, 0, 1);

			canvas.DrawPicture(picture, ref m, null);
		}
		else if (imageSource is BitmapImageSource bitmapSource && pdfContext.GetBitmap(bitmapSource) is { } skBitmap)
		{
			canvas.DrawBitmap(skBitmap, (SKRect)rect, DrawingSurface.SamplingOptions, null);
		}
	}
	/// <summary>
	/// Fills then strokes an SKPath that the caller owns and disposes; the fill uses tight path
	/// bounds and the stroke asks the surface for stroked bounds.
	/// </summary>
	private void PrepareDrawPath(Brush4 paint, Stroke pen, SKPath path)
	{
		if (!paint.IsTransparent())
		{
			var paintMeasureResponseHelper = new PathTightBounds(path);
			BoundsExtensions.ApplyBounds(ref paint, ref paintMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(paint);
			canvas.DrawPath(path, skPaint);
		}

		if (!pen.IsInvisible())
		{
			var penMeasureResponseHelper = new PathBoundsProvider(path, in pen, pdfContext);
			BoundsExtensions.ApplyBounds(ref pen, ref penMeasureResponseHelper, CoordinateMode2.Absolute);

			var skPaint = pdfContext.GetPaint(pen);
			canvas.DrawPath(path, skPaint);
		}
	}
	public override void PushLayer(BlendMode blendMode = BlendMode.Normal, MaskedPaint? opacityMask = null)
	{
		var hasOpacityMask = opacityMask is not null;
		// A mask whose color space depends on the transform gets the inverse of the matrices
		// concatenated since the latest Push, offsetting them when the mask is painted under the
		// canvas matrix; for a scale of 2 the color space gets a scale of 0.5. An identity or
		// non-invertible matrix leaves the mask unchanged.
		if (opacityMask is not null)
		{
			var opacityMaskBrush = opacityMask.GetPaint();
			if (!opacityMaskBrush.GetColorSpace().IsTransformInvariant())
			{
				var matrix = ComputeMatrix2D();

				if (!matrix.IsIdentity && matrix.TryInvert(out var inverse))
				{
					var isLuminosity = opacityMask.GetLuminosityMask();
					var colorSpace = opacityMaskBrush.GetColorSpace();
					var inverseMatrix = MatrixExtensions.FromSkMatrix(in inverse);
					opacityMask = new MaskedPaint(isLuminosity, opacityMaskBrush.WithColorSpace(colorSpace.WithTransform(in inverseMatrix)), opacityMask.GetAlphaMask());
				}
			}
		}

		// SaveLayer returns the save count from before the layer, which is what PopLayer finally
		// restores to.
		layers.Push((opacityMask, canvas.SaveLayer(pdfContext.GetPaint(blendMode)), matrixStates.Count, savedStates.Count));

		// The extra Save marks the state right after the layer opened, so PopLayer can return to
		// it and paint the mask under the transform and clip in force at push time.
		if (hasOpacityMask)
			canvas.Save();
	}
	public override void PopLayer()
	{
		var (opacityMask, saveCount, stateIndex, _) = layers.Pop();

		if (opacityMask is not null)
		{
			// Drops transforms and clips made inside the layer but keeps the layer open, then
			// paints the mask into it before the next restore composites the layer.
			canvas.RestoreToCount(saveCount + 1);
			canvas.DrawPaint(pdfContext.GetPaint(opacityMask));
		}

		canvas.RestoreToCount(saveCount);

		// Restoring to saveCount also discarded transforms and clips recorded since the layer was
		// pushed that no Pop removed; replaying them in order keeps them in force after the layer.
		for (var j = stateIndex; j < matrixStates.Count; j++)
		{
			var (matrixState, index) = matrixStates[j];
			switch (matrixState)
			{
				case StateOpKind.ConcatMatrix:
					var skMatrix = matrix2D![index];
					canvas.Concat(ref skMatrix);
					break;
				case StateOpKind.ClipRect:
					canvas.ClipRect(rectangles![index]);
					break;
				case StateOpKind.ClipPath:
					canvas.ClipPath(paths![index]);
					break;
			}
		}
	}
	public override void Push()
	{
		canvas.Save();
		savedStates.Push(matrixStates.Count);
	}
	public override void Pop()
	{
		canvas.Restore();

		// Calling Pop without a matching Push throws from the stack after the canvas has already
		// been restored.
		var saveCount = savedStates.Pop();
		var count = matrixStates.Count - saveCount;

		if (count > 0)
		{
			var firstMatrixIndex = -1;
			var firstClipRectIndex = -1;
			var firstClipPathIndex = -1;

			// We aim to remove the first entries for all three lists,
			// because these correspond to the first(s) Canvas.Save() which the current Canvas.Restore() will restore.

			for (var j = saveCount; j < matrixStates.Count && (firstMatrixIndex < 0 || firstClipRectIndex < 0 || firstClipPathIndex < 0); j++)
			{
				var (state, index) = matrixStates[j];
				switch (state)
				{
					case StateOpKind.ConcatMatrix:

						if (firstMatrixIndex < 0)
							firstMatrixIndex = index;
						break;

					case StateOpKind.ClipRect:

						if (firstClipRectIndex < 0)
							firstClipRectIndex = index;
						break;

					case StateOpKind.ClipPath:

						if (firstClipPathIndex < 0)
							firstClipPathIndex = index;
						break;
				}
			}

			// Side-list indices rise in recording order, so every value from the first removed
			// index to the end belongs to removed entries. Example: entries ConcatMatrix 1,
			// ClipRect 0, ConcatMatrix 2 after the Push truncate matrix2D from 1 and rectangles
			// from 0.
			matrixStates.RemoveRange(saveCount, count);

			if (firstMatrixIndex >= 0)
				matrix2D!.RemoveRange(firstMatrixIndex, matrix2D.Count - firstMatrixIndex);

			if (firstClipRectIndex >= 0)
				rectangles!.RemoveRange(firstClipRectIndex, rectangles.Count - firstClipRectIndex);

			if (firstClipPathIndex >= 0)
			{
				// Removed clip paths are disposed here because this class holds them from ClipPath
				// onward.
				for (var j = firstClipPathIndex; j < paths!.Count; j++)
					paths[j].Dispose();

				paths.RemoveRange(firstClipPathIndex, paths.Count - firstClipPathIndex);
			}
		}
	}
	public override void PrependTransform(Matrix3x2 transform) => PrependMatrix(MatrixExtensions.ToSkMatrix(in transform));
	private void PrependMatrix(SKMatrix skTransform)
	{
		canvas.Concat(ref skTransform);
		// The returned index ties the record entry to its stored matrix for replay and trimming.
		matrixStates.Add((StateOpKind.ConcatMatrix, LazyListAdd(ref matrix2D, skTransform)));
	}
	public override void IntersectClip(PreciseRect clip) => ClipRect((SKRect)clip);
	private void ClipRect(SKRect skClip)
	{
		canvas.ClipRect(skClip);
		matrixStates.Add((StateOpKind.ClipRect, LazyListAdd(ref rectangles, skClip)));
	}
	/// <summary>
	/// The SKPath built here is held in the paths list from now on and disposed by Pop or Close.
	/// </summary>
	public override void IntersectClip(PathGeometry4 figurePath) => ClipPath(figurePath.ToPath(true));
	private void ClipPath(SKPath skClip)
	{
		canvas.ClipPath(skClip);
		matrixStates.Add((StateOpKind.ClipPath, LazyListAdd(ref paths, skClip)));
	}
	/// <summary>
	/// Clips to the union of the glyph outlines, each transformed by the linear part of its matrix;
	/// runs without a text blob or with an empty outline add nothing.
	/// </summary>
	public override void IntersectClip(IEnumerable<(GlyphRun4, Matrix3x2)> glyphRuns)
	{
		var path = new SKPath
		{
			FillType = SKPathFillType.Winding
		};
		using var pathBuilder = new SKPath.OpBuilder();

		foreach (var (glyphRun, transform) in glyphRuns)
		{
			if (pdfContext.TryGetTextBlob(glyphRun, transform.Translation, out var skTextBlob, out var skFont))
			{
				using var _ = skTextBlob;

				using var textPath = pdfContext.BuildContourPath(skFont);

				if (textPath.IsEmpty)
					continue;

				var t = transform;
				t.Translation = default;

				var skMatrix = MatrixExtensions.ToSkMatrix(in t);
				textPath.Transform(ref skMatrix);
				pathBuilder.Add(textPath, SKPathOp.Union);
			}
		}

		// If the union fails or comes out empty, no clip is applied and the unused path is
		// disposed, so an empty set of runs leaves the clip as it was.
		if (pathBuilder.Resolve(path) && !path.IsEmpty)
			ClipPath(path);
		else
			path.Dispose();
	}

	public override void BeginHyperlink(string? uri, bool growSkyward, int occupation, string? documentationUri)
	{
		// A negative occupation opens a link to uri, normalized through Uri when it parses; an
		// unparsable uri is kept raw, and a null uri leaves nothing open, so EndHyperlink does
		// nothing. Any other occupation opens a link with an empty target that yields no
		// annotation.
		if (occupation < 0)
		{
			hyperlinkUri = Uri.TryCreate(uri, UriKind.RelativeOrAbsolute, out var uriResult) ? uriResult.ToString() : uri;
		}
		else
		{
			hyperlinkUri = string.Empty;
		}
	}
	public override void EndHyperlink(PreciseRect measureResponse)
	{
		// Ending closes the open link either way; only a non-empty target becomes a URL annotation
		// over the given rectangle.
		if (hyperlinkUri is not null)
		{
			if (!string.IsNullOrEmpty(hyperlinkUri))
				canvas.DrawUrlAnnotation((SKRect)measureResponse, hyperlinkUri);

			hyperlinkUri = null;
		}
	}

	/// <summary>
	/// Signatures, bookmarks and comments are not handled by this context; these members report
	/// that or do nothing.
	/// </summary>
	public override bool IsSignatureAnnotation(object signatureData) => false;
	public override DrawingContext3? CreateSignatureDrawingContext(PreciseRect signatureArea) => null;
	public override object? SignatureDetached => null;
	public override bool CreateBookmarksUsingHeadings => false;
	public override bool CreateBookmarksUsingBookmarks => false;
	public override void AddBookmark(int level, string title) { }
	public override ImageSource3? GetImageSource(object imageData) => pdfContext.GetImageSource(imageData);
	protected override DrawingContext3? CreateImageSourceCore(object handlerData, DoubleSize size, out ImageSource3 imageSource)
	{
		// The new picture source is registered with the surface under handlerData before the
		// caller records into the returned context.
		var svgResult = new PictureImageSource(size, pdfContext);
		pdfContext.SetImageSource(handlerData, svgResult);
		imageSource = svgResult;
		return svgResult.CreateDrawingContext();
	}
	public override void WriteComment(string commentText) { }

	/// <summary>
	/// Used when canvas matrix is used for transformation.
	/// </summary>
	private SKMatrix ComputeMatrix2D()
	{
		var m = SKMatrix.Identity;

		// Only concatenations since the latest Push count, and with no Push the result is
		// identity; PreConcat in recording order combines them as the canvas did.
		if (savedStates.Count > 0)
		{
			var saveCount = savedStates.Peek();

			for (var i = saveCount; i < matrixStates.Count; i++)
			{
				var (state, index) = matrixStates[i];
				if (state == StateOpKind.ConcatMatrix)
					m = m.PreConcat(matrix2D![index]);
			}
		}

		return m;
	}
	private static int LazyListAdd<T>(ref List<T>? list, T item)
	{
		(list ??= new List<T>()).Add(item);
		return list.Count - 1;
	}

	/// <summary>
	/// These bounds providers are structs passed by ref to ApplyBounds, so cached bounds survive
	/// across reads; each computes only while the stored rect reports IsNegative, starting from
	/// Empty. This one asks the surface for the stroked bounds of a path.
	/// </summary>
	private struct PathBoundsProvider : BoundsProvider
	{
		private readonly SKPath path;
		private readonly Stroke pen;
		private readonly DrawingSurface surface;
		private PreciseRect bounds;

		public PathBoundsProvider(SKPath path, in Stroke pen, DrawingSurface surface)
		{
			this.path = path;
			this.pen = pen;
			this.surface = surface;
			bounds = PreciseRect.Empty;
		}
		public void SetClipActive(bool active)
		{
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = surface.GetStrokeBounds(path, pen);
				return bounds;
			}
		}
		public Matrix3x2 Transform => Matrix3x2.Identity;
	}

	/// <summary>
	/// Bounds of a text blob, widened for the font's synthetic skew and emboldening.
	/// </summary>
	private struct GlyphRunBoundsProvider : BoundsProvider
	{
		private readonly SKTextBlob textBlob;
		private readonly SKFont font;
		private readonly Vector2 origin;
		private PreciseRect bounds;

		public GlyphRunBoundsProvider(SKTextBlob textBlob, SKFont font, Vector2 origin)
		{
			this.textBlob = textBlob;
			this.font = font;
			this.origin = origin;
			bounds = PreciseRect.Empty;
		}
		public void SetClipActive(bool active)
		{
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = ComputeBounds();
				return bounds;
			}
		}
		public Matrix3x2 Transform => Matrix3x2.Identity;

		private PreciseRect ComputeBounds()
		{
			var rect = textBlob.Bounds;
			// Shifts each side by SkewX times its vertical distance from the baseline: with SkewX
			// -0.25, baseline y 100, top 88 and bottom 104, left moves by -1 and right by +3.
			if (font.SkewX != 0f)
				rect = new SKRect(rect.Left + font.SkewX * (rect.Bottom - origin.Y), rect.Top, rect.Right - font.SkewX * (origin.Y - rect.Top), rect.Bottom);

			if (font.Embolden)
			{
				// Inflates each side by one percent of the font size, 0.12 for size 12.
				var inflate = 0.01f * font.Size;
				rect.Inflate(inflate, inflate);
			}

			return (PreciseRect)rect;
		}
	}

	private struct PathTightBounds : BoundsProvider
	{
		private readonly SKPath path;
		private PreciseRect bounds;

		public PathTightBounds(SKPath path)
		{
			this.path = path;
			bounds = PreciseRect.Empty;
		}
		public void SetClipActive(bool active)
		{
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = (PreciseRect)path.TightBounds;
				return bounds;
			}
		}
		public Matrix3x2 Transform => Matrix3x2.Identity;
	}

	/// <summary>
	/// Stroked bounds of the font's glyph outlines, computed by the surface.
	/// </summary>
	private struct TextBoundsProvider : BoundsProvider
	{
		private readonly DrawingSurface surface;
		private readonly SKFont font;
		private readonly Stroke pen;
		private PreciseRect bounds;

		public TextBoundsProvider(DrawingSurface surface, SKFont font, in Stroke pen)
		{
			this.surface = surface;
			this.font = font;
			this.pen = pen;
			bounds = PreciseRect.Empty;
		}
		public void SetClipActive(bool active)
		{
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = surface.GetTextStrokeBounds(font, pen);
				return bounds;
			}
		}
		public Matrix3x2 Transform => Matrix3x2.Identity;
	}

	/// <summary>
	/// Stroke bounds for a PathGeometry4, taken either from the transformed path or from the
	/// untransformed one together with the geometry transform, as SetInverted selects.
	/// </summary>
	private struct ShapeBoundsProvider : BoundsProvider
	{
		private readonly PathGeometry4 geometry;
		private readonly SKPath path;
		private readonly Stroke pen;
		private readonly DrawingSurface surface;
		private SKPath? cachedPath;
		private bool useTransformedPath;
		private PreciseRect bounds;

		public ShapeBoundsProvider(PathGeometry4 geometry, SKPath path, in Stroke pen, DrawingSurface surface, SKPath? cachedPath = null)
		{
			this.geometry = geometry;
			this.path = path;
			this.pen = pen;
			this.surface = surface;
			this.cachedPath = cachedPath;
			useTransformedPath = true;
			bounds = PreciseRect.Empty;
		}
		public void SetInverted(bool inverted)
		{
			// The transformed path is used unless inverted is true and the geometry has a
			// non-identity transform; switching modes clears the cached bounds.
			if (useTransformedPath != (!inverted || geometry.GetTransform().IsIdentity))
			{
				useTransformedPath = !useTransformedPath;
				bounds = PreciseRect.Empty;
			}
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = surface.GetStrokeBounds(PathCacheBounds.ResolvePath(geometry, path, useTransformedPath, ref cachedPath), pen);
				return bounds;
			}
		}
		/// <summary>
		/// When the untransformed path is used, the geometry transform is reported alongside the
		/// bounds.
		/// </summary>
		public Matrix3x2 Transform => !useTransformedPath ? geometry.GetTransform() : Matrix3x2.Identity;
	}

	/// <summary>
	/// Fill bounds for a PathGeometry4 with the same mode switch; the untransformed path it builds
	/// is exposed through CachedPath for reuse and disposal by DrawPath.
	/// </summary>
	private struct PathCacheBounds : BoundsProvider
	{
		private readonly PathGeometry4 geometry;
		private readonly SKPath path;
		private SKPath? cachedPath;
		private bool useTransformedPath;
		private PreciseRect bounds;

		public PathCacheBounds(PathGeometry4 geometry, SKPath path)
		{
			cachedPath = null;
			this.geometry = geometry;
			this.path = path;
			useTransformedPath = true;
			bounds = PreciseRect.Empty;
		}
		internal SKPath? CachedPath => cachedPath;

		internal static SKPath ResolvePath(PathGeometry4 geometry, SKPath path, bool useTransformedPath, ref SKPath? cachedPath)
		{
			if (useTransformedPath)
				return path;

			// Builds the untransformed path once per provider copy and reuses it on later reads.
			cachedPath ??= geometry.ToPath(useTransformedPath);
			return cachedPath;
		}
		public void SetInverted(bool inverted)
		{
			if (useTransformedPath != (!inverted || geometry.GetTransform().IsIdentity))
			{
				useTransformedPath = !useTransformedPath;
				bounds = PreciseRect.Empty;
			}
		}
		public PreciseRect Bounds
		{
			get
			{
				if (bounds.IsNegative())
					bounds = (PreciseRect)ResolvePath(geometry, path, useTransformedPath, ref cachedPath).TightBounds;
				return bounds;
			}
		}
		public Matrix3x2 Transform => !useTransformedPath ? geometry.GetTransform() : Matrix3x2.Identity;
	}

	/// <summary>
	/// Kinds of canvas changes recorded in matrixStates; each value selects which side list the
	/// entry's index refers to.
	/// </summary>
	private enum StateOpKind
	{
		ConcatMatrix = 0,
		ClipRect = 1,
		ClipPath = 2,
	}
}
