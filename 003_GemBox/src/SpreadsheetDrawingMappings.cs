/*
 * Converts spreadsheet drawing formats into rendering objects. Underline styles become dash
 * styles, text formats become text styles, colors and fills become brushes and line formats become
 * pens; fills and lines also set legend and path state. ToBrush(FillFormat, ...) is the hub that
 * text styles, pens and the format-based CopyFrom overloads call. It dispatches on the fill's
 * format data type and returns EmptyColor for anything it cannot render. Join and cap conversions
 * throw NotSupportedException for values they do not map, whereas the underline conversion falls
 * back to None.
 */
using System;
using System.IO;
using System.Numerics;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal static class SpreadsheetDrawingMappings
{
	#region Text

	/// <summary>
	/// Weight and waviness are dropped: Heavy, Wavy and WavyHeavy all become Single, and each heavy
	/// dash or dot variant maps to its plain form. None and any unlisted style give None.
	/// </summary>
	public static LineDashStyle ToUnderline(this DrawingUnderlineStyle style)
	{
		switch (style)
		{
			case DrawingUnderlineStyle.Single:
			case DrawingUnderlineStyle.Heavy:
			case DrawingUnderlineStyle.Wavy:
			case DrawingUnderlineStyle.WavyHeavy:
				return LineDashStyle.Single;
			case DrawingUnderlineStyle.Double:
			case DrawingUnderlineStyle.WavyDouble:
				return LineDashStyle.Double;
			case DrawingUnderlineStyle.Dash:
			case DrawingUnderlineStyle.DashHeavy:
			case DrawingUnderlineStyle.DashLong:
			case DrawingUnderlineStyle.DashLongHeavy:
				return LineDashStyle.Dash;
			case DrawingUnderlineStyle.Dotted:
			case DrawingUnderlineStyle.DottedHeavy:
				return LineDashStyle.Dotted;
			case DrawingUnderlineStyle.DotDash:
			case DrawingUnderlineStyle.DotDashHeavy:
				return LineDashStyle.DotDash;
			case DrawingUnderlineStyle.DotDotDash:
			case DrawingUnderlineStyle.DotDotDashHeavy:
				return LineDashStyle.DotDotDash;
			case DrawingUnderlineStyle.Words:
				return LineDashStyle.Words;
			default:
				return LineDashStyle.None;
		}
	}

	public static TextStyle3 ToTextStyle(this TextFormat format, ExcelWriterContext context, char character)
	{
		Brush3 brush = ToBrush(format.Fill, context);
		// The sign of the offset picks the vertical position: positive means superscript, negative
		// means subscript, and zero means neither.
		bool isSuperscript = format.Offset > 0;
		bool isSubscript = format.Offset < 0;
		bool isStrikethrough = format.Strikethrough == StrikethroughType.Single;
		bool isDoubleStrikethrough = format.Strikethrough == StrikethroughType.Double;
		double size = format.Size.To(LengthUnit.Point);
		FontCacheKey fontKey = context.settings.GetFontCache().GetKey(format.Font, format.Italic, format.Bold, character);

		var gradient = brush.GetSource() as LinearGradient;
		// A gradient fill is reduced to the brush of its first stop, so gradient text is drawn in
		// a single color.
		Brush3 textBrush = gradient != null ? gradient[0].GetBrush() : brush;

		LineDashStyle underline = ToUnderline(format.UnderlineStyle);
		// The underline fill is resolved only when an underline style is set; otherwise an empty
		// brush is used.
		Brush3 underlineBrush = format.UnderlineStyle != default ? ToBrush(format.UnderlineFill, context) : Brush3.EmptyColor;

		return new TextStyle3(isSuperscript, isSubscript, isStrikethrough, isDoubleStrikethrough, false, size, fontKey, textBrush, Brush3.EmptyColor, underlineBrush, underline, DefaultOptions.Default);
	}

	#endregion

	#region Brushes

	public static Brush3 ToBrush(this ColorChoice color, IShapeSource source)
	{
		// A null source falls back to DefaultColorProvider.Instance, so color resolution always
		// has a provider.
		return Brush3.FromArgb(color.Resolve(source ?? DefaultColorProvider.Instance).ToArgb());
	}

	public static Brush3 ToBrush(this DrawingColor color)
	{
		return Brush3.FromArgb(color.Argb);
	}

	public static Brush3 ToBrush(this SpreadsheetColor color)
	{
		return Brush3.FromArgb(color.ToArgb());
	}

	public static Brush3 ToBrush(this FillFormat fill, ExcelWriterContext context)
	{
		// The format data may be null. In that case fillType is null, no case matches, and the
		// method returns EmptyColor at the end.
		FillDescriptor data = fill.CreateFormatData();
		FillType? fillType = data?.FillDataType;

		switch (fillType)
		{
			case FillType.Solid:
				return ToBrush(((SolidFillFormat)fill).Color);

			case FillType.Gradient:
			{
				var gradient = data as GemBox.DrawingML.GradientFillFormatData;
				DashList<GradientStop> stops = gradient?.Stops;
				// A gradient needs at least two stops. Fewer stops, or missing gradient data,
				// gives an empty brush.
				if (stops == null || stops.Count < 2)
					return Brush3.EmptyColor;

				GradientShading shading = null;
				switch (gradient.GradientType)
				{
					case GradientType.Linear:
						// The angle is a fraction of a full turn and is multiplied by 2π. With no
						// angle set, the default 0.125 gives π/4 radians, which is 45 degrees.
						shading = new LinearGradientFill(
							gradient.Angle.GetValueOrDefault(0.125) * 2 * Math.PI,
							gradient.Scaled.GetValueOrDefault(),
							gradient.RotateWithShape.GetValueOrDefault(true));
						break;
					case GradientType.Circle:
					case GradientType.Rectangle:
					case GradientType.Shape:
						shading = new PathGradientFill(
							gradient.FillRectangle.GetValueOrDefault().ToRect(),
							gradient.TileRectangle.GetValueOrDefault().ToRect(),
							gradient.RotateWithShape.GetValueOrDefault(true));
						break;
				}

				// Gradient types other than linear and the three path kinds leave shading null,
				// which gives an empty brush.
				if (shading == null)
					return Brush3.EmptyColor;

				var colorStops = new GradientColorStop[stops.Count];
				for (int i = 0; i < colorStops.Length; i++)
				{
					GradientStop stop = stops[i];
					// Stop colors resolve against the fill's owner as the shape source. A null
					// owner falls through to the default provider in ToBrush(ColorChoice, ...).
					colorStops[i] = new GradientColorStop(ToBrush(stop.GetColor(), (IShapeSource)fill.Owner), stop.GetOffset());
				}

				return new Brush3(new LinearGradient(colorStops, shading, GradientSpread.Pad, true));
			}

			case FillType.Pattern:
			{
				var pattern = (PatternFillFormat)fill;
				Brush3 background = ToBrush(pattern.BackgroundColor);
				Brush3 foreground = ToBrush(pattern.ForegroundColor);

				// Nil, Clear and Solid need no tile: Clear shows only the background and Solid
				// only the foreground.
				switch (pattern.PatternType)
				{
					case PatternFillType.Nil:
						return BorderColor.None;
					case PatternFillType.Clear:
						return background;
					case PatternFillType.Solid:
						return foreground;
				}

				bool[,] bits = pattern.PatternBits;
				// Without bit data the pattern falls back to its background color.
				if (bits == null)
					return background;

				int patternIndex = (int)pattern.PatternType;
				// The tile is drawn from the bit grid with the foreground and background brushes,
				// and the viewport covers exactly one tile.
				var tile = new BooleanGridDrawable(patternIndex, patternIndex, bits, foreground, background);
				var viewport = new ClipRegion(0, 0, tile.GetWidth(), tile.GetHeight());

				return new Brush3(new ScaleHelper(tile, new TileLayout(AxisFlags.None, ClipRegion.Empty, viewport, default, Matrix3x2.Identity)));
			}

			case FillType.Picture:
			{
				var picture = data as GemBox.DrawingML.PictureFillFormatData;
				// Missing picture data or missing picture content gives an empty brush.
				if (picture == null || picture.PictureContent == null)
					return Brush3.EmptyColor;

				DrawableElement image = picture.CreateImage(context.isCompact, ExcelPicture.FallbackImageStream, null);

				LengthValueBase placement;
				// Stretch mode, used when TileAsTexture is unset, takes the four stretch insets,
				// each defaulting to 0. Tile mode uses a scale defaulting to 1, offsets defaulting
				// to 0 and a top-left alignment by default.
				if (!picture.TileAsTexture.GetValueOrDefault())
				{
					var stretch = new ClipPath(
						picture.StretchLeft.GetValueOrDefault(),
						picture.StretchTop.GetValueOrDefault(),
						picture.StretchRight.GetValueOrDefault(),
						picture.StretchBottom.GetValueOrDefault());
					placement = new StretchedLength(stretch, picture.RotateWithShape.GetValueOrDefault(true));
				}
				else
				{
					TileMirrorType mirror = picture.TilingMirrorType.GetValueOrDefault(TileMirrorType.None);
					Vector2 scale = PointFactory.Create(picture.TilingScaleX.GetValueOrDefault(1), picture.TilingScaleY.GetValueOrDefault(1));
					// If the alignment cannot be converted, it falls back to (0, 0).
					Vector2 alignment = ImageDataConverter.TryGetAlignment(picture.TilingAlignment.GetValueOrDefault(RectangleAlignmentValue.TopLeft), out float alignmentX, out float alignmentY)
						? new Vector2(alignmentX, alignmentY)
						: default;
					Vector2 offset = PointFactory.Create(picture.TilingOffsetX.GetValueOrDefault(), picture.TilingOffsetY.GetValueOrDefault());
					placement = new TiledBrush((AxisFlags)mirror, scale, alignment, offset, picture.RotateWithShape.GetValueOrDefault(true));
				}

				var brush = new Brush3(new ScaleHelper(image, placement));
				// Content with no opacity value is drawn fully opaque, at opacity 1.
				return brush.WithOpacity(picture.PictureContent.GetOpacity().GetValueOrDefault(1));
			}
		}

		return Brush3.EmptyColor;
	}

	private static DrawableElement CreateImage(this GemBox.DrawingML.PictureFillFormatData picture, bool isCompact, Stream fallbackStream, RenderOptions2 renderOptions)
	{
		Stream stream = ImageDataConverter.Decode(picture.PictureContent.GetData(), out ImageCodec codec);

		// In compact output an SVG is rasterized when possible. If rasterizing fails, the fallback
		// stream is used as a PNG instead.
		if (codec == ImageCodec.Svg && isCompact)
		{
			Stream rasterStream = null;
			if (PictureDecoder.TryRasterize(stream, ref rasterStream, codec, out bool isRasterized))
			{
				// TryRasterize can succeed without rasterizing; in that case the SVG stream and
				// codec are kept.
				if (isRasterized)
				{
					codec = ImageCodec.Png;
					stream = rasterStream;
					// The rasterized stream is rewound so that decoding starts at its first byte.
					stream.Seek(0, SeekOrigin.Begin);
				}
			}
			else
			{
				codec = ImageCodec.Png;
				stream = fallbackStream;
			}
		}

		// An SVG reaches this point when the output is not compact, or when TryRasterize succeeded
		// without rasterizing.
		if (codec == ImageCodec.Svg)
			return new External.Svg.SvgPatternSource(stream, stream, picture.SourceRectangle.GetValueOrDefault().ToRect(), renderOptions, External.Svg.SvgVersion.Svg11);

		return new EncodedImage(stream, stream, codec, stream, picture.SourceRectangle.GetValueOrDefault().ToRect(), 0);
	}

	#endregion

	#region Lines

	public static LineJoin ToLineJoin(this LineJoinType joinType)
	{
		switch (joinType)
		{
			case LineJoinType.Bevel:
				return LineJoin.Bevel;
			case LineJoinType.Miter:
				return LineJoin.Miter;
			case LineJoinType.Round:
				return LineJoin.Round;
			default:
				throw new NotSupportedException(StringTable.GetLabel(-535042351) + joinType.ToString() + StringTable.GetLabel(-535359902));
		}
	}

	public static LineCap3 ToLineCap(this LineCapType capType)
	{
		switch (capType)
		{
			case LineCapType.Flat:
				return LineCap3.Flat;
			case LineCapType.Round:
				return LineCap3.Round;
			case LineCapType.Square:
				return LineCap3.Square;
			default:
				throw new NotSupportedException(StringTable.GetLabel(-535042312) + capType.ToString() + StringTable.GetLabel(-535359902));
		}
	}

	public static double[] ToPointArray(this PathSegmentList segments)
	{
		// Each segment yields a width and a height, interleaved in order. Two segments give [w0,
		// h0, w1, h1], and an empty list gives an empty array.
		double[] points = new double[segments.GetCount() * 2];

		for (int i = 0; i < segments.GetCount(); i++)
		{
			SizeValue size = segments.GetItems()[i];
			points[i * 2] = size.Width();
			points[i * 2 + 1] = size.Height();
		}

		return points;
	}

	public static Pen ToPen(this LineFormat line, ExcelWriterContext context)
	{
		LineCap3 cap = ToLineCap(line.CapType);
		LineDashType dashType = line.DashType;

		// The miter limit applies only to miter joins, so other joins get 10. Custom dash lengths
		// are passed only for the Custom dash type, and the cap is passed to the dash pattern as
		// well.
		return new Pen(
			ToBrush(line.Fill, context),
			line.Width.To(LengthUnit.Point),
			cap,
			ToLineJoin(line.JoinType),
			line.JoinType == LineJoinType.Miter ? line.GetMiterLimit() : 10,
			DashPatterns.Create((int)dashType, dashType == LineDashType.Custom ? ToPointArray(line.GetCustomDashes()) : null, cap));
	}

	#endregion

	#region Copying

	public static void CopyFrom(this LegendOptions target, FillFormat fill, ExcelWriterContext context, bool includeNoFill)
	{
		// A null fill hides the target. A fill whose type is the default value also hides it,
		// unless includeNoFill is set.
		if (fill == null || (!includeNoFill && fill.FillType == default))
		{
			target.SetVisible(false);
			return;
		}

		target.SetVisible(true);
		target.SetBrush(ToBrush(fill, context));
	}

	public static void CopyFrom(this LegendOptions target, LegendOptions source)
	{
		target.SetVisible(source.GetVisible());
		target.SetBrush(source.GetBrush());
	}

	public static void CopyFrom(this LegendOptions target, ColorChoice color, IShapeSource source)
	{
		target.SetVisible(true);
		target.SetBrush(ToBrush(color, source));
	}

	public static void CopyFrom(this PathState target, LineFormat line, ExcelWriterContext context)
	{
		// Null lines, zero-width lines and lines whose fill type is the default value are hidden,
		// and nothing else is copied.
		if (line == null || line.Width == (Length)0d || line.Fill.FillType == default)
		{
			target.SetVisible(false);
			return;
		}

		LineDashType dashType = line.DashType;

		target.SetVisible(true);
		target.SetBrush(ToBrush(line.Fill, context));
		target.SetOpacity(line.Width.To(LengthUnit.Point));

		// Values strictly between 0 and 0.5 are raised to 0.5: for example 0.25 becomes 0.5, while
		// 0.75 is kept.
		if (target.GetOpacity() < 0.5 && target.GetOpacity() > 0)
			target.SetOpacity(0.5);

		target.SetDashPattern(DashPatterns.Create((int)dashType, dashType == LineDashType.Custom ? ToPointArray(line.GetCustomDashes()) : null, ToLineCap(line.CapType)));
	}

	public static void CopyFrom(this PathState target, PathState source)
	{
		// Copies all four properties from the source, the same set that the line-based overload
		// fills in.
		target.SetVisible(source.GetVisible());
		target.SetBrush(source.GetBrush());
		target.SetOpacity(source.GetOpacity());
		target.SetDashPattern(source.GetDashPattern());
	}

	#endregion
}
