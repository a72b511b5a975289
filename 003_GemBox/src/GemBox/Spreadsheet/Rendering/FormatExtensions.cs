/*
 * Converts spreadsheet drawing formats into the colors, pens, fills, lines and fonts of the
 * rendering object model. Color overloads resolve theme or context colors to ARGB values. ToPen
 * and the line Set overload combine the cap, join and dash converters, and ToRenderingFont reads
 * fill, underline and offset settings from a text format. Enum converters for join and cap throw
 * on values they do not map, and the underline converter falls back to no underline.
 */
using External.Rendering.DocumentObjectModel;
using GemBox.Drawing;
using GemBox.Drawing.Legacy;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.Rendering
{
	static class FormatExtensions
	{
		public static Underline ToRenderingUnderline(this DrawingUnderlineStyle value)
		{
			// Heavy, wavy and long variants collapse to the closest basic style, because the
			// rendering model has no separate weight or wave form.
			switch (value)
			{
				case DrawingUnderlineStyle.Single:
				case DrawingUnderlineStyle.Heavy:
				case DrawingUnderlineStyle.Wavy:
				case DrawingUnderlineStyle.WavyHeavy:
					return Underline.Single;
				case DrawingUnderlineStyle.Double:
				case DrawingUnderlineStyle.WavyDouble:
					return Underline.Double;
				case DrawingUnderlineStyle.Dash:
				case DrawingUnderlineStyle.DashHeavy:
				case DrawingUnderlineStyle.DashLong:
				case DrawingUnderlineStyle.DashLongHeavy:
					return Underline.Dash;
				case DrawingUnderlineStyle.Dotted:
				case DrawingUnderlineStyle.DottedHeavy:
					return Underline.Dotted;
				case DrawingUnderlineStyle.DotDash:
				case DrawingUnderlineStyle.DotDashHeavy:
					return Underline.DotDash;
				case DrawingUnderlineStyle.DotDotDash:
				case DrawingUnderlineStyle.DotDotDashHeavy:
					return Underline.DotDotDash;
				case DrawingUnderlineStyle.Words:
					return Underline.Words;
				case DrawingUnderlineStyle.None:
				default:
					return Underline.None;
			}
		}

		public static Color ToDrawingColor(this ColorData data, IColorContext? context)
		{
			// A null context is replaced by ColorContext.Default, so theme colors still resolve.
			var resolvedData = data.CalculateValue(context ?? ColorContext.Default);
			return Color.FromArgb(resolvedData.Argb);
		}

		public static Color ToDrawingColor(this DrawingColor color)
		{
			return Color.FromArgb(color.Argb);
		}

		public static Color ToDrawingColor(this SpreadsheetColor color)
		{
			return Color.FromArgb(color.ToArgb());
		}

		/// <summary>
		/// Returns a single color even for non-solid fills, so a gradient becomes a gradient color
		/// space and a pattern becomes its background color. A null data type or any other type
		/// gives Color.Empty.
		/// </summary>
		public static Color ToDrawingColor(this FillFormat format)
		{
			var data = format.ToResolvedData();
			var fillDataType = data?.FillDataType;

			if (fillDataType is not null)
			{
				switch (fillDataType.GetValueOrDefault())
				{
					case FillFormatDataType.Solid:
						// For a solid fill the format itself is cast to SolidFillFormat; only the
						// gradient and pattern cases read the resolved data.
						return ((SolidFillFormat) format).Color.ToDrawingColor();
					case FillFormatDataType.Gradient:
						var gradientData = ((GradientFillFormatData) data!);
						// Only the first and last stops are used, so middle stops are dropped;
						// with a single stop, start and end are the same color. The list must hold
						// at least one stop.
						var stop = gradientData.Stops[0];
						var startingColor = stop.Color.ToDrawingColor(format.provider);
						stop = gradientData.Stops.Last();
						var endColor = stop.Color.ToDrawingColor(format.provider);
						// The angle is a fraction of a full turn; with no angle the default 1/8
						// times 360 gives 45 degrees.
						var angle = gradientData.Angle.GetValueOrDefault(1.0 / 8);
						return new Color(new LinearGradientColorSpace(startingColor, endColor, angle * 360));
					case FillFormatDataType.Pattern:
						var patternData = ((PatternFillFormatData) data!);
						return patternData.BackgroundColor.ToDrawingColor(format.provider);

				}
			}

			return Color.Empty;
		}

		public static PenLineJoin ToPenLineJoin(this LineJoinType lineJoinType)
		{
			switch (lineJoinType)
			{
				case LineJoinType.Bevel:
					return PenLineJoin.Bevel;
				case LineJoinType.Miter:
					return PenLineJoin.Miter;
				case LineJoinType.Round:
					return PenLineJoin.Round;
				default:
					throw new NotSupportedException($"Line join type '{lineJoinType}' is not supported.");
			}
		}

		public static PenLineCap ToPenLineCap(this LineCapType lineCapType)
		{
			switch (lineCapType)
			{
				case LineCapType.Flat:
					return PenLineCap.Flat;
				case LineCapType.Round:
					return PenLineCap.Round;
				case LineCapType.Square:
					return PenLineCap.Square;
				default:
					throw new NotSupportedException($"Line cap type '{lineCapType}' is not supported.");
			}
		}

		public static double[] ToDashes(this DashStopCollection dashes)
		{
			// Each stop adds a dash then a space, so stops (3,1) and (1,1) give [3, 1, 1, 1].
			var result = new double[dashes.Count * 2];

			for (var i = 0; i < dashes.Count; i++)
			{
				var item = dashes.Items[i];
				var resultIndex = i * 2;
				result[resultIndex] = item.DashLength;
				result[resultIndex + 1] = item.SpaceLength;
			}

			return result;
		}

		public static Pen ToPen(this LineFormat format)
		{
			var penLineCap = format.CapType.ToPenLineCap();
			var dashType = format.DashType;

			// The miter limit is passed only for miter joins, and 10 otherwise. Dash lengths are
			// passed only for Custom, so preset dash types are looked up by their integer value.
			return new Pen(
				format.Fill.ToDrawingColor(),
				format.Width.To(LengthUnit.Point),
				penLineCap,
				format.JoinType.ToPenLineJoin(),
				format.JoinType == LineJoinType.Miter ? format.MiterJoinLimit : 10d,
				DashStyles.FromLineFormatDataDashType((int) dashType, dashType == LineDashType.Custom ? format.Dashes.ToDashes() : null, penLineCap)
			);
		}

		public static void Set(this External.Rendering.DocumentObjectModel.Charts.FillFormat destination, FillFormat? format)
		{
			// An invisible destination keeps whatever color it had, because the method returns
			// before setting one.
			if (format == null || format.FillType == FillFormatType.None)
			{
				destination.Visible = false;
				return;
			}

			destination.Visible = true;
			destination.Color = format.ToDrawingColor();
		}

		public static void Set(this External.Rendering.DocumentObjectModel.Charts.FillFormat destination, ColorData color, IColorContext context)
		{
			destination.Visible = true;
			destination.Color = color.ToDrawingColor(context);
		}

		public static void Set(this External.Rendering.DocumentObjectModel.Charts.LineFormat destination, LineFormat? format)
		{
			// A zero width or an empty fill hides the line even when a format is present.
			if (format == null || format.Width == 0 || format.Fill.FillType == FillFormatType.None)
			{
				destination.Visible = false;
				return;
			}

			var dashType = format.DashType;

			destination.Visible = true;
			destination.Color = format.Fill.ToDrawingColor();
			destination.Width = format.Width.To(LengthUnit.Point);
			destination.DashStyle = DashStyles.FromLineFormatDataDashType(
				(int) dashType,
				dashType == LineDashType.Custom ? format.Dashes.ToDashes() : null,
				format.CapType.ToPenLineCap()
			);
		}

		/// <summary>
		/// Builds a rendering font from a text format. testChar is passed to the fallback resolver
		/// so that the chosen typeface is picked for that character.
		/// </summary>
		public static External.Rendering.DocumentObjectModel.Font ToRenderingFont(this TextFormat format, TypefaceCache typefaceCache, char testChar = ' ')
		{
			var color = format.Fill.ToDrawingColor();

			// A positive offset means superscript and a negative one subscript; zero means
			// neither.
			var isSuperScript = format.Offset > 0;
			var isSubScript = format.Offset < 0;
			var strikeThrough = format.Strikethrough == StrikethroughType.Single;
			var doubleStrikeThrough = format.Strikethrough == StrikethroughType.Double;
			var isOutlineText = false;
			var size = format.Size.To(LengthUnit.Point);
			var typeface = typefaceCache.FallbackResolver.ResolveFont(format.Font, format.Italic, format.Bold, testChar);

			// A gradient text fill is reduced to the color of its first gradient entry, because
			// the font takes a single color.
			Color fontColor = (color.Space as GradientColorSpace) is { } gradient ? gradient[0].Color : color;
			var underline = format.UnderlineStyle.ToRenderingUnderline();
			// The underline fill is read only when an underline is present.
			var underlineColor = format.UnderlineStyle == DrawingUnderlineStyle.None ? Color.Empty : format.UnderlineFill.ToDrawingColor();

			return new External.Rendering.DocumentObjectModel.Font(
				isSuperScript, isSubScript,
				strikeThrough, doubleStrikeThrough,
				isOutlineText,
				size, typeface, fontColor, Color.Empty, underlineColor, underline);
		}
	}
}
