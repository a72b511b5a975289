/*
 * Translates between the attribute strings of a styles part and the model's colors and enums. Read
 * and To methods parse XElement attributes, and Write and From methods emit values through an
 * XWriter. Most readers map an unknown or missing string to a default, but the alignment readers
 * throw. Each writer throws for an enum value it has no string for. Gradient stops and single
 * borders write their nested color through WriteColor, so all color output shares one attribute
 * layout.
 */
using System;
using System.Globalization;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.OpenXml.Styles
{
	internal static class StylesConvert
	{
		/// <summary>
		/// Attributes are checked in a fixed order: theme, rgb, indexed, then auto. An element
		/// carrying both theme and rgb therefore reads as a theme color. With none of them, or with
		/// auto absent or false, the color is Empty. Tint defaults to 0 in every case.
		/// </summary>
		public static ColorData ReadColor(XElement color)
		{
			double tint = color.AttributeAsDouble("tint", 0);
			if (color["theme"] != null)
				return new ColorData(ColorType.Theme, color.AttributeAsInt("theme"), tint);
			if (color["rgb"] != null)
				return new ColorData(ColorType.Rgb, ToInt32Hex(color["rgb"]), tint);
			if (color["indexed"] != null)
				return new ColorData(ColorType.Indexed, color.AttributeAsInt("indexed"), tint);
			return new ColorData(color.AttributeAsBoolean("auto", false) ? ColorType.Auto : ColorType.Empty, 0, tint);
		}

		public static void WriteColor(string name, ColorData color, XWriter writer)
		{
			writer.WriteStartElement(name);
			// Each typed case writes its own attribute and then jumps to the Empty case, which
			// adds tint only when it is non-zero. Empty itself writes no type attribute. For
			// example, Theme 4 with tint 0 writes only theme, and Empty with tint 0 writes a bare
			// element.
			switch (color.ColorType)
			{
				case ColorType.Theme:
					writer.WriteAttribute("theme", color.Value);
					goto case ColorType.Empty;
				case ColorType.Rgb:
					writer.WriteAttribute("rgb", FromInt32Hex(color.Value));
					goto case ColorType.Empty;
				case ColorType.Indexed:
					writer.WriteAttribute("indexed", color.Value);
					goto case ColorType.Empty;
				case ColorType.Auto:
					writer.WriteAttribute("auto", true);
					goto case ColorType.Empty;
				case ColorType.Empty:
					if (color.Tint != 0)
						writer.WriteAttribute("tint", color.Tint);
					break;
				default:
					throw NotSupported(color.ColorType);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A missing or empty rgb attribute yields 0 rather than a parse error.
		/// </summary>
		public static int ReadRgbColor(XElement rgbColor)
		{
			string rgb = rgbColor["rgb"];
			return string.IsNullOrEmpty(rgb) ? 0 : ToInt32Hex(rgb);
		}

		public static void WriteRgbColor(int value, XWriter writer)
		{
			writer.WriteStartElement("rgbColor");
			writer.WriteAttribute("rgb", FromInt32Hex(value));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Parses hexadecimal into a signed int, so eight digits with the top bit set come back
		/// negative: FFFF0000 gives -65536. Text that is not hex throws FormatException.
		/// </summary>
		private static int ToInt32Hex(string value)
		{
			return int.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Always writes eight uppercase digits, padded with zeros, so 255 becomes 000000FF and
		/// -65536 becomes FFFF0000. This is the inverse of ToInt32Hex.
		/// </summary>
		private static string FromInt32Hex(int value)
		{
			return value.ToString("X8", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Any value not listed, including single, none of the others, or a missing (null) value,
		/// falls to Single.
		/// </summary>
		public static UnderlineStyle ToUnderlineStyle(string value)
		{
			switch (value)
			{
				case "none": return UnderlineStyle.None;
				case "double": return UnderlineStyle.Double;
				case "singleAccounting": return UnderlineStyle.SingleAccounting;
				case "doubleAccounting": return UnderlineStyle.DoubleAccounting;
				default: return UnderlineStyle.Single;
			}
		}

		public static string FromUnderlineStyle(UnderlineStyle value)
		{
			switch (value)
			{
				case UnderlineStyle.None: return "none";
				case UnderlineStyle.Single: return "single";
				case UnderlineStyle.Double: return "double";
				case UnderlineStyle.SingleAccounting: return "singleAccounting";
				case UnderlineStyle.DoubleAccounting: return "doubleAccounting";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Anything other than subscript or superscript, including baseline and a missing value,
		/// reads as Normal.
		/// </summary>
		public static ScriptPosition ToScriptPosition(string value)
		{
			switch (value)
			{
				case "subscript": return ScriptPosition.Subscript;
				case "superscript": return ScriptPosition.Superscript;
				default: return ScriptPosition.Normal;
			}
		}

		/// <summary>
		/// Normal is written as baseline, which ToScriptPosition maps back to Normal.
		/// </summary>
		public static string FromScriptPosition(ScriptPosition value)
		{
			switch (value)
			{
				case ScriptPosition.Normal: return "baseline";
				case ScriptPosition.Subscript: return "subscript";
				case ScriptPosition.Superscript: return "superscript";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Unknown or missing names read as None. The pairs match FromFillPatternStyle one for one,
		/// so every pattern that is written reads back unchanged.
		/// </summary>
		public static FillPatternStyle ToFillPatternStyle(string value)
		{
			switch (value)
			{
				case "solid": return FillPatternStyle.Solid;

				case "mediumGray": return FillPatternStyle.Gray50;
				case "darkGray": return FillPatternStyle.Gray75;
				case "lightGray": return FillPatternStyle.Gray25;

				case "darkHorizontal": return FillPatternStyle.HorizontalStripe;
				case "darkVertical": return FillPatternStyle.VerticalStripe;
				case "darkDown": return FillPatternStyle.ReverseDiagonalStripe;
				case "darkUp": return FillPatternStyle.DiagonalStripe;
				case "darkGrid": return FillPatternStyle.DiagonalCrosshatch;
				case "darkTrellis": return FillPatternStyle.ThickDiagonalCrosshatch;

				case "lightHorizontal": return FillPatternStyle.ThinHorizontalStripe;
				case "lightVertical": return FillPatternStyle.ThinVerticalStripe;
				case "lightDown": return FillPatternStyle.ThinReverseDiagonalStripe;
				case "lightUp": return FillPatternStyle.ThinDiagonalStripe;
				case "lightGrid": return FillPatternStyle.ThinHorizontalCrosshatch;
				case "lightTrellis": return FillPatternStyle.ThinDiagonalCrosshatch;

				case "gray125": return FillPatternStyle.Gray12;
				case "gray0625": return FillPatternStyle.Gray6;
				default: return FillPatternStyle.None;
			}
		}

		public static string FromFillPatternStyle(FillPatternStyle value)
		{
			switch (value)
			{
				case FillPatternStyle.None: return "none";
				case FillPatternStyle.Solid: return "solid";

				case FillPatternStyle.Gray50: return "mediumGray";
				case FillPatternStyle.Gray75: return "darkGray";
				case FillPatternStyle.Gray25: return "lightGray";

				case FillPatternStyle.HorizontalStripe: return "darkHorizontal";
				case FillPatternStyle.VerticalStripe: return "darkVertical";
				case FillPatternStyle.ReverseDiagonalStripe: return "darkDown";
				case FillPatternStyle.DiagonalStripe: return "darkUp";
				case FillPatternStyle.DiagonalCrosshatch: return "darkGrid";
				case FillPatternStyle.ThickDiagonalCrosshatch: return "darkTrellis";

				case FillPatternStyle.ThinHorizontalStripe: return "lightHorizontal";
				case FillPatternStyle.ThinVerticalStripe: return "lightVertical";
				case FillPatternStyle.ThinReverseDiagonalStripe: return "lightDown";
				case FillPatternStyle.ThinDiagonalStripe: return "lightUp";
				case FillPatternStyle.ThinHorizontalCrosshatch: return "lightGrid";
				case FillPatternStyle.ThinDiagonalCrosshatch: return "lightTrellis";

				case FillPatternStyle.Gray12: return "gray125";
				case FillPatternStyle.Gray6: return "gray0625";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Only path selects Path; anything else, including a missing value, is Linear.
		/// </summary>
		public static GradientType ToGradientType(string value)
		{
			return value == "path" ? GradientType.Path : GradientType.Linear;
		}

		public static string FromGradientType(GradientType value)
		{
			switch (value)
			{
				case GradientType.Linear: return "linear";
				case GradientType.Path: return "path";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// The first color child is used and later ones are ignored. A stop with no color child
		/// gets ColorData.Empty.
		/// </summary>
		public static GradientStopData ReadGradientStop(XElement stop)
		{
			double position = stop.AttributeAsDouble("position");
			foreach (XElement color in stop.Elements)
			{
				if (color.Name == "color")
					return new GradientStopData(position, ReadColor(color));
			}
			return new GradientStopData(position, ColorData.Empty);
		}

		/// <summary>
		/// The color element is written even when the stop's color is Empty; in that case it
		/// carries at most a tint.
		/// </summary>
		public static void WriteGradientStop(GradientStopData stop, XWriter writer)
		{
			writer.WriteStartElement("stop");
			writer.WriteAttribute("position", stop.Position);

			WriteColor("color", stop.Color, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// A missing style attribute reads as None through ToLineStyle. When there are several
		/// color children, the last one is kept.
		/// </summary>
		public static SingleBorderData? ReadSingleBorder(XElement border)
		{
			LineStyle style = ToLineStyle(border["style"]);
			ColorData color = ColorData.Empty;

			foreach (XElement element in border.Elements)
			{
				if (element.Name == "color")
					color = ReadColor(element);
			}

			return new SingleBorderData(style, color);
		}

		/// <summary>
		/// A null side writes nothing. A None style omits the style attribute, and an empty color
		/// omits the color element, so a side with both writes a bare element.
		/// </summary>
		public static void WriteSingleBorder(string name, SingleBorderData? singleBorder, XWriter writer)
		{
			if (singleBorder == null)
				return;

			writer.WriteStartElement(name);

			SingleBorderData border = singleBorder.Value;
			if (border.Style != LineStyle.None)
				writer.WriteAttribute("style", FromLineStyle(border.Style));

			if (!border.Color.IsEmpty)
				WriteColor("color", border.Color, writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Unknown or missing values read as None, which WriteSingleBorder then leaves out of the
		/// output.
		/// </summary>
		private static LineStyle ToLineStyle(string value)
		{
			switch (value)
			{
				case "thin": return LineStyle.Thin;
				case "medium": return LineStyle.Medium;
				case "dashed": return LineStyle.Dashed;
				case "dotted": return LineStyle.Dotted;
				case "thick": return LineStyle.Thick;
				case "double": return LineStyle.DoubleLine;
				case "hair": return LineStyle.Hair;
				case "mediumDashed": return LineStyle.MediumDashed;
				case "dashDot": return LineStyle.DashDot;
				case "mediumDashDot": return LineStyle.MediumDashDot;
				case "dashDotDot": return LineStyle.DashDotDot;
				case "mediumDashDotDot": return LineStyle.MediumDashDotDot;
				case "slantDashDot": return LineStyle.SlantDashDot;
				default: return LineStyle.None;
			}
		}

		private static string FromLineStyle(LineStyle value)
		{
			switch (value)
			{
				case LineStyle.Thin: return "thin";
				case LineStyle.Medium: return "medium";
				case LineStyle.Dashed: return "dashed";
				case LineStyle.Dotted: return "dotted";
				case LineStyle.Thick: return "thick";
				case LineStyle.DoubleLine: return "double";
				case LineStyle.Hair: return "hair";
				case LineStyle.MediumDashed: return "mediumDashed";
				case LineStyle.DashDot: return "dashDot";
				case LineStyle.MediumDashDot: return "mediumDashDot";
				case LineStyle.DashDotDot: return "dashDotDot";
				case LineStyle.MediumDashDotDot: return "mediumDashDotDot";
				case LineStyle.SlantDashDot: return "slantDashDot";
				case LineStyle.None: return "none";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// start and end are accepted as Left and Right, but the writer always emits left and
		/// right. An unknown or missing value throws instead of falling back to a default.
		/// </summary>
		public static HorizontalAlignmentStyle ToHorizontalAlignmentStyle(string value)
		{
			switch (value)
			{
				case "general": return HorizontalAlignmentStyle.General;
				case "left":
				case "start": return HorizontalAlignmentStyle.Left;
				case "center": return HorizontalAlignmentStyle.Center;
				case "right":
				case "end": return HorizontalAlignmentStyle.Right;
				case "fill": return HorizontalAlignmentStyle.Fill;
				case "justify": return HorizontalAlignmentStyle.Justify;
				case "centerContinuous": return HorizontalAlignmentStyle.CenterAcross;
				case "distributed": return HorizontalAlignmentStyle.Distributed;
				default: throw NotSupported<HorizontalAlignmentStyle>(value);
			}
		}

		public static string FromHorizontalAlignmentStyle(HorizontalAlignmentStyle value)
		{
			switch (value)
			{
				case HorizontalAlignmentStyle.General: return "general";
				case HorizontalAlignmentStyle.Left: return "left";
				case HorizontalAlignmentStyle.Center: return "center";
				case HorizontalAlignmentStyle.Right: return "right";
				case HorizontalAlignmentStyle.Fill: return "fill";
				case HorizontalAlignmentStyle.Justify: return "justify";
				case HorizontalAlignmentStyle.CenterAcross: return "centerContinuous";
				case HorizontalAlignmentStyle.Distributed: return "distributed";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Like the horizontal reader and unlike the others, an unknown or missing value throws.
		/// </summary>
		public static VerticalAlignmentStyle ToVerticalAlignmentStyle(string value)
		{
			switch (value)
			{
				case "top": return VerticalAlignmentStyle.Top;
				case "center": return VerticalAlignmentStyle.Center;
				case "bottom": return VerticalAlignmentStyle.Bottom;
				case "justify": return VerticalAlignmentStyle.Justify;
				case "distributed": return VerticalAlignmentStyle.Distributed;
				default: throw NotSupported<VerticalAlignmentStyle>(value);
			}
		}

		public static string FromVerticalAlignmentStyle(VerticalAlignmentStyle value)
		{
			switch (value)
			{
				case VerticalAlignmentStyle.Top: return "top";
				case VerticalAlignmentStyle.Center: return "center";
				case VerticalAlignmentStyle.Bottom: return "bottom";
				case VerticalAlignmentStyle.Justify: return "justify";
				case VerticalAlignmentStyle.Distributed: return "distributed";
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Values other than 0, 1 and 2 return false with direction set to Context, leaving the
		/// caller to decide. The out parameter is assigned on every path.
		/// </summary>
		public static bool ToTextDirection(int value, out TextDirection direction)
		{
			switch (value)
			{
				case 0:
					direction = TextDirection.Context;
					return true;
				case 1:
					direction = TextDirection.LeftToRight;
					return true;
				case 2:
					direction = TextDirection.RightToLeft;
					return true;
				default:
					direction = TextDirection.Context;
					return false;
			}
		}

		/// <summary>
		/// Inverse of ToTextDirection: Context is 0, LeftToRight is 1 and RightToLeft is 2.
		/// </summary>
		public static int FromTextDirection(TextDirection value)
		{
			switch (value)
			{
				case TextDirection.Context: return 0;
				case TextDirection.LeftToRight: return 1;
				case TextDirection.RightToLeft: return 2;
				default: throw NotSupported(value);
			}
		}

		/// <summary>
		/// Both helpers only build the exception through OpenXmlConvert; the callers throw it. This
		/// overload receives the unsupported enum value itself.
		/// </summary>
		private static Exception NotSupported<T>(T value)
		{
			return OpenXmlConvert.NotSupported(value);
		}

		/// <summary>
		/// Receives the raw string with the target enum named as the type argument, as the
		/// alignment readers call it. A string argument cannot bind to the other overload once T is
		/// given as an enum.
		/// </summary>
		private static Exception NotSupported<T>(string value)
		{
			return OpenXmlConvert.NotSupported<T>(value);
		}
	}
}
