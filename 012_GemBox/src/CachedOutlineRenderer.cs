/*
 * Draws one glyph as quadratic paths built from stored outline points, caching the scaled outline
 * per pixel size. DrawOutline scales the offset and advance and computes clip bounds. Only when
 * the target accepts the clip does it convert the glyph: a clone is scaled to the pixel size,
 * passed once to sqi().wfz and stored in outlineCache. That stored copy is cloned again on each
 * draw and moved by the world matrix. Each contour is then walked point by point with Y flipped,
 * and sheared by a 20-degree slant when the font's UseKerning is true.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Numerics;

#region class CachedOutlineRenderer

internal sealed class CachedOutlineRenderer : DrawableElement
{
	/// <summary>
	/// Kept unscaled; this class only transforms clones of it.
	/// </summary>
	private readonly GlyphData glyph;

	/// <summary>
	/// Keyed by the pixel size alone, so 12 and 12.0001 produce separate entries.
	/// </summary>
	private readonly ConcurrentDictionary<float, GlyphData> outlineCache = new ConcurrentDictionary<float, GlyphData>();

	internal CachedOutlineRenderer(ElementContext context, ushort glyphId, CodePointSource codePoints, GlyphData glyph, ushort advanceWidth, ushort advanceHeight, short leftSideBearing, short topSideBearing, ushort unitsPerEm, ElementGeometry geometry, ElementSize size, RenderQuality quality = RenderQuality.Standard, ChannelTuple? channels = default)
		: base(context, glyphId, codePoints, glyph.GetCompositeInfo(), advanceWidth, advanceHeight, leftSideBearing, topSideBearing, unitsPerEm, geometry, size, quality, channels)
	{
		this.glyph = glyph;
	}

	internal CachedOutlineRenderer(ElementContext context, ushort glyphId, CodePointSource codePoints, GlyphData glyph, ushort advanceWidth, ushort advanceHeight, short leftSideBearing, short topSideBearing, ushort unitsPerEm, Vector2 position, Vector2 extent, Paint3 paint, RenderQuality quality = RenderQuality.Standard, ChannelTuple? channels = default)
		: base(context, glyphId, codePoints, glyph.GetCompositeInfo(), advanceWidth, advanceHeight, leftSideBearing, topSideBearing, unitsPerEm, position, extent, paint, quality, channels)
	{
		this.glyph = glyph;
	}

	/// <summary>
	/// Gets the vector that reflects the shape vertically (+X, -Y).
	/// </summary>
	private static readonly Vector2 ovs = new Vector2(1, -1);

	/// <summary>
	/// Gets the negated tangens value for angle 20 degrees.
	/// </summary>
	private static readonly float ovt = -MathF.Tan(20 * MathF.PI / 180);

	/// <inheritdoc/>
	internal override DrawableElement WithStyle(Paint3 paint)
	{
		// The glyph is cloned so the new element and this one hold separate outline data.
		return new CachedOutlineRenderer(sqi(),
			sqy(),
			sqj(),
			GlyphData.Clone(glyph),
			sqk(),
			sqm(),
			sqo(),
			sqq(),
			sqx(),
			sra(),
			sqz(),
			paint,
			sqv(),
			sqw());
	}

	internal GlyphData GetGlyphSource()
	{
		return glyph;
	}

	/// <inheritdoc/>
	internal override void DrawOutline(Canvas2 target, Vector2 offset, Vector2 advance, Canvas canvas, Context context)
	{
		if (DrawableElement.srl(sqj()))
		{
			return;
		}

		TextFont font = src().amkd() ?? context.xuz();
		float fontSize = font.Size();
		float scale = context.xvd();
		// Offsets arrive unscaled and are multiplied by context.xvd() before any point math.
		offset *= scale;
		advance *= scale;

		// Offset plus advance is both the point added to each flipped outline point and the pivot
		// of the slant, so points at that Y are not moved sideways.
		Vector2 leftBottom = offset + advance;

		float pixelSize = srn(fontSize, scale);

		Matrix3x2 worldMatrix = DrawableElement.sro(canvas);

		MatchHeader bounds = srj(canvas, leftBottom, pixelSize);

		if (font.UseKerning())
		{
			bounds = asvfjo(bounds, leftBottom);
		}

		if (font.UseSynthetic())
		{
			// The bounds are grown by pixelSize/72*0.01 on both axes, e.g. 0.01 at pixel size 72
			// and 0.02 at 144.
			bounds = MatchHeader.guu(in bounds, pixelSize / 72f * 0.01f, pixelSize / 72f * 0.01f);
		}

		ShapeRenderContext fragment = new ShapeRenderContext(this, src(), fontSize, scale, canvas);

		// When the clip fails nothing is drawn, but the target call after this block still runs.
		if (target.TryClip(in bounds, in fragment))
		{
			if (!DrawableElement.srm(sqj()))
			{
				ChannelTuple? channels = sqw();
				if (channels.HasValue)
				{
					if ((object)target is OpacityEffect effect)
					{
						effect.Write(sqw().Value);
					}
				}

				// The key is the pixel size alone, so the world matrix is applied to a copy of the
				// stored outline on each draw.
				if (outlineCache.TryGetValue(pixelSize, out GlyphData outline) == false)
				{
					GlyphData h = GlyphData.Clone(glyph);

					// One matrix scales points from sqz() units to pixels and translates them by
					// sra(); e.g. pixel size 24 with sqz() of (12,12) doubles every coordinate.
					Vector2 scaleVector = new Vector2(pixelSize) / sqz();

					Matrix3x2 wlyht = Matrix3x2.CreateScale(scaleVector);
					wlyht.Translation = sra() * scaleVector;
					GlyphData.TransformPoints(ref h, in wlyht);

					float point = pixelSize / 72f; // Font size is given in points (1/72 inch).

					sqi().wfz(
						context.xvh(),
						this,
						ref h,
						scaleVector,
						point);

					// If another thread stored an entry for the same size first, that entry is
					// returned and h is dropped, so concurrent draws share one outline.
					outline = outlineCache.GetOrAdd(pixelSize, h);
				}

				// The cached outline is cloned before the world transform so the entry stays in
				// pixel space for later draws.
				outline = GlyphData.Clone(outline);
				GlyphData.TransformPoints(ref outline, in worldMatrix);

				IList<ced> shapes = outline.GetPoints();
				IReadOnlyList<ushort> indices = outline.GetContourEnds();

				var max = indices.Count;
				bool flag = font.UseKerning();
				// i1 starts at -1 so the first contour begins at point 0. Contour ends are
				// inclusive, e.g. ends [3, 7] give contours 0–3 and 4–7.
				int i0, i1 = -1;

				for (int i = 0; i < max; ++i)
				{
					target.BeginPath();

					i0 = i1 + 1;
					i1 = indices[i];

					// Y is negated by ovs before leftBottom is added; arcless starts at the
					// contour's last point and deflate at its first.
					Vector2 arcless = asvfjo(ovs * shapes[i1].xxg + leftBottom, leftBottom, flag);
					Vector2 deflate = asvfjo(ovs * shapes[i0].xxg + leftBottom, leftBottom, flag);

					// The path starts at the last point if its xxh flag is set, otherwise at the
					// first point if its flag is set, otherwise halfway between the two.
					if (shapes[i1].xxh)
					{
						target.__n280813f43febe9074afcb34a(arcless);
					}
					else if (shapes[i0].xxh)
					{
						target.__n280813f43febe9074afcb34a(deflate);
					}
					else
					{
						Vector2 middle = (arcless + deflate) * 0.5f;
						target.__n280813f43febe9074afcb34a(middle);
					}

					int count = i1 - i0 + 1;
					for (int c = 0; c < count; ++c)
					{
						Vector2 prev = arcless;
						arcless = deflate;

						var j = i0 + c;
						// k and l wrap around the contour: the successor of the last point is i0,
						// and the predecessor of the first point is i1.
						var k = j == i1 ? i0 : j + 1;
						var l = j == i0 ? i1 : j - 1;

						deflate = asvfjo(ovs * shapes[k].xxg + leftBottom, leftBottom, flag);

						if (shapes[j].xxh)
						{
							target.QuadraticTo(arcless);
							continue;
						}

						var blot = prev;
						var circle = deflate;

						// When a neighbour lacks the xxh flag, the midpoint between it and the
						// current point is used in its place.
						if (!shapes[l].xxh)
						{
							blot = (arcless + asvfjo(ovs * shapes[l].xxg + leftBottom, leftBottom, flag)) * 0.5f;
							target.QuadraticTo(blot);
						}

						if (!shapes[k].xxh)
						{
							circle = (arcless + deflate) * 0.5f;
						}

						target.QuadraticTo(blot);
						target.LineTo(arcless, circle);
						arcless = circle;
					}

					target.EndPath();
				}
			}

			// srk runs after all contours, including when srm caused the outline to be skipped.
			srk(target, offset, canvas, worldMatrix, pixelSize);
		}

		// Called whenever the method gets past the srl check, whether or not the clip succeeded.
		target.__n7cbc767867805ecee22eddc3();
	}

	/// <summary>
	/// Gets point moved by the slant only when requested.
	/// </summary>
	/// <param name="point">Original point.</param>
	/// <param name="offset">Offset point.</param>
	/// <param name="overflow">When true the point is moved, otherwise it is returned unchanged.</param>
	/// <returns>Point moved or the same.</returns>
	private static Vector2 asvfjo(Vector2 point, Vector2 offset, bool overflow)
	{
		return overflow == false ? point : asvfjo(point, offset);
	}

	/// <summary>
	/// Gets point including possible x overflow.
	/// </summary>
	/// <param name="point">Original point.</param>
	/// <param name="offset">Offset point.</param>
	/// <returns>Point moved.</returns>
	private static Vector2 asvfjo(Vector2 point, Vector2 offset)
	{
		// ovt is about -0.364, so a point whose Y is 10 greater than offset.Y moves about 3.64
		// toward smaller X.
		point.X += (point.Y - offset.Y) * ovt;
		return point;
	}

	/// <summary>
	/// Gets rectangle including possible x overflow.
	/// </summary>
	/// <param name="rect">Original rectangle.</param>
	/// <param name="offset">Offset point.</param>
	/// <returns>Rectangle moved.</returns>
	private static MatchHeader asvfjo(MatchHeader rect, Vector2 offset)
	{
		// The four corners are sheared and their axis-aligned hull is returned; e.g. a rectangle
		// of height 10 grows about 3.64 wider.
		Vector2 lt = asvfjo(rect.guk(), offset);
		Vector2 rt = asvfjo(new Vector2(rect.guq(), rect.gun()), offset);
		Vector2 rb = asvfjo(new Vector2(rect.guq(), rect.gup()), offset);
		Vector2 lb = asvfjo(new Vector2(rect.guo(), rect.gup()), offset);

		float x = MathF.Min(MathF.Min(lt.X, rt.X), MathF.Min(rb.X, lb.X));
		float y = MathF.Min(MathF.Min(lt.Y, rt.Y), MathF.Min(rb.Y, lb.Y));

		float right = MathF.Max(MathF.Max(lt.X, rt.X), MathF.Max(rb.X, lb.X));
		float bottom = MathF.Max(MathF.Max(lt.Y, rt.Y), MathF.Max(rb.Y, lb.Y));

		return MatchHeader.gur(x, y, right, bottom);
	}
}

#endregion
