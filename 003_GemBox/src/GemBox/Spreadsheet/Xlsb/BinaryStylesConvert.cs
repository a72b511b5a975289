using System;
using System.Globalization;

using GemBox.Spreadsheet.Styles;
using GemBox.Spreadsheet.Utilities;
using GemBox.Spreadsheet.Xlsb.Records;
using GemBox.Spreadsheet.Xlsb.Serializing;
using GemBox.Spreadsheet.Xlsb.Structures;

namespace GemBox.Spreadsheet.Xlsb
{
    /// <summary>
    /// Has no fields and only static members, so nothing needs setting up before use.
    /// </summary>
    internal static class BinaryStylesConvert
    {
        #region FontData

        /// <summary>
        /// Any code other than 1 or 2, including out-of-range ones, reads as Normal, so a stray
        /// value never stops loading. FromScriptPosition throws instead for unknown enum values.
        /// </summary>
        public static ScriptPosition ToScriptPosition(ushort value)
        {
            switch (value)
            {
                case 0:
                default:
                    return ScriptPosition.Normal;
                case 1:
                    return ScriptPosition.Superscript;
                case 2:
                    return ScriptPosition.Subscript;
            }
        }

        /// <summary>
        /// The inverse of ToScriptPosition: Normal 0, Superscript 1, Subscript 2, so each of these
        /// three round-trips unchanged.
        /// </summary>
        public static ushort FromScriptPosition(ScriptPosition value)
        {
            switch (value)
            {
                case ScriptPosition.Normal:
                    return 0;
                case ScriptPosition.Superscript:
                    return 1;
                case ScriptPosition.Subscript:
                    return 2;

                default:
                    throw NotSupported(value);
            }
        }

        /// <summary>
        /// Only 0x00, 0x02, 0x21 and 0x22 have their own cases. Every other byte, 0x01 included,
        /// falls to Single, so both 0x01 and 0x7F read as Single.
        /// </summary>
        public static UnderlineStyle ToUnderlineStyle(byte value)
        {
            switch (value)
            {
                case 0x00:
                    return UnderlineStyle.None;
                case 0x02:
                    return UnderlineStyle.Double;
                case 0x21:
                    return UnderlineStyle.SingleAccounting;
                case 0x22:
                    return UnderlineStyle.DoubleAccounting;

                default:
                    return UnderlineStyle.Single;
            }
        }

        /// <summary>
        /// Writes 0x01 for Single, which ToUnderlineStyle reads back as Single through its default
        /// branch.
        /// </summary>
        public static byte FromUnderlineStyle(UnderlineStyle value)
        {
            switch (value)
            {
                case UnderlineStyle.None:
                    return 0x00;
                case UnderlineStyle.Single:
                    return 0x01;
                case UnderlineStyle.Double:
                    return 0x02;
                case UnderlineStyle.SingleAccounting:
                    return 0x21;
                case UnderlineStyle.DoubleAccounting:
                    return 0x22;

                default:
                    throw NotSupported(value);
            }
        }

        /// <summary>
        /// Returns null for 0x00 and for any other unlisted byte, meaning no scheme.
        /// </summary>
        public static string? ToScheme(byte scheme)
        {
            switch (scheme)
            {
                case 0x01:
                    return "major";
                case 0x02:
                    return "minor";

                default:
                    return null;
            }
        }

        /// <summary>
        /// The string comparison is case-sensitive: "Major", null or any other string writes 0x00,
        /// which ToScheme turns back into null.
        /// </summary>
        public static byte FromScheme(string? scheme)
        {
            switch (scheme)
            {
                case "major":
                    return 0x01;
                case "minor":
                    return 0x02;

                default:
                    return 0x00;
            }
        }

        #endregion

        #region FillData

        /// <summary>
        /// Only 1 gives Path; 0 and every other value read as Linear.
        /// </summary>
        public static GradientType ToGradientType(uint value)
        {
            switch (value)
            {
                case 1:
                    return GradientType.Path;

                default:
                    return GradientType.Linear;
            }
        }

        public static uint FromGradientType(GradientType value)
        {
            switch (value)
            {
                case GradientType.Linear:
                    return 0;
                case GradientType.Path:
                    return 1;

                default:
                    throw NotSupported(value);
            }
        }

        /// <summary>
        /// Codes 0x01 to 0x12 each map to one pattern. 0x00 and anything above 0x12 read as None.
        /// </summary>
        public static FillPatternStyle ToFillPatternStyle(uint value)
        {
            switch (value)
            {
                case 0x01:
                    return FillPatternStyle.Solid;
                case 0x02:
                    return FillPatternStyle.Gray50;
                case 0x03:
                    return FillPatternStyle.Gray75;
                case 0x04:
                    return FillPatternStyle.Gray25;
                case 0x05:
                    return FillPatternStyle.HorizontalStripe;
                case 0x06:
                    return FillPatternStyle.VerticalStripe;
                case 0x07:
                    return FillPatternStyle.ReverseDiagonalStripe;
                case 0x08:
                    return FillPatternStyle.DiagonalStripe;
                case 0x09:
                    return FillPatternStyle.DiagonalCrosshatch;
                case 0x0A:
                    return FillPatternStyle.ThickDiagonalCrosshatch;
                case 0x0B:
                    return FillPatternStyle.ThinHorizontalStripe;
                case 0x0C:
                    return FillPatternStyle.ThinVerticalStripe;
                case 0x0D:
                    return FillPatternStyle.ThinReverseDiagonalStripe;
                case 0x0E:
                    return FillPatternStyle.ThinDiagonalStripe;
                case 0x0F:
                    return FillPatternStyle.ThinHorizontalCrosshatch;
                case 0x10:
                    return FillPatternStyle.ThinDiagonalCrosshatch;
                case 0x11:
                    return FillPatternStyle.Gray12;
                case 0x12:
                    return FillPatternStyle.Gray6;

                default:
                    return FillPatternStyle.None;
            }
        }

        /// <summary>
        /// None has no case of its own, so it takes the default 0x00 along with any unlisted value.
        /// This writer never throws, unlike FromLineStyle.
        /// </summary>
        public static uint FromFillPatternStyle(FillPatternStyle value)
        {
            switch (value)
            {
                case FillPatternStyle.Solid:
                    return 0x01;
                case FillPatternStyle.Gray50:
                    return 0x02;
                case FillPatternStyle.Gray75:
                    return 0x03;
                case FillPatternStyle.Gray25:
                    return 0x04;
                case FillPatternStyle.HorizontalStripe:
                    return 0x05;
                case FillPatternStyle.VerticalStripe:
                    return 0x06;
                case FillPatternStyle.ReverseDiagonalStripe:
                    return 0x07;
                case FillPatternStyle.DiagonalStripe:
                    return 0x08;
                case FillPatternStyle.DiagonalCrosshatch:
                    return 0x09;
                case FillPatternStyle.ThickDiagonalCrosshatch:
                    return 0x0A;
                case FillPatternStyle.ThinHorizontalStripe:
                    return 0x0B;
                case FillPatternStyle.ThinVerticalStripe:
                    return 0x0C;
                case FillPatternStyle.ThinReverseDiagonalStripe:
                    return 0x0D;
                case FillPatternStyle.ThinDiagonalStripe:
                    return 0x0E;
                case FillPatternStyle.ThinHorizontalCrosshatch:
                    return 0x0F;
                case FillPatternStyle.ThinDiagonalCrosshatch:
                    return 0x10;
                case FillPatternStyle.Gray12:
                    return 0x11;
                case FillPatternStyle.Gray6:
                    return 0x12;

                default:
                    return 0x00;
            }
        }

        #endregion

        #region BorderData

        /// <summary>
        /// Used by both ConvertSingleBorder readers. 0x00 and codes above 0x0D read as None.
        /// </summary>
        private static LineStyle ToLineStyle(byte value)
        {
            switch (value)
            {
                case 0x01:
                    return LineStyle.Thin;
                case 0x02:
                    return LineStyle.Medium;
                case 0x03:
                    return LineStyle.Dashed;
                case 0x04:
                    return LineStyle.Dotted;
                case 0x05:
                    return LineStyle.Thick;
                case 0x06:
                    return LineStyle.DoubleLine;
                case 0x07:
                    return LineStyle.Hair;
                case 0x08:
                    return LineStyle.MediumDashed;
                case 0x09:
                    return LineStyle.DashDot;
                case 0x0A:
                    return LineStyle.MediumDashDot;
                case 0x0B:
                    return LineStyle.DashDotDot;
                case 0x0C:
                    return LineStyle.MediumDashDotDot;
                case 0x0D:
                    return LineStyle.SlantDashDot;

                default:
                    return LineStyle.None;
            }
        }

        /// <summary>
        /// None is listed explicitly as 0x00, so only values outside the LineStyle members reach
        /// the throwing default.
        /// </summary>
        public static byte FromLineStyle(LineStyle value)
        {
            switch (value)
            {
                case LineStyle.Thin:
                    return 0x01;
                case LineStyle.Medium:
                    return 0x02;
                case LineStyle.Dashed:
                    return 0x03;
                case LineStyle.Dotted:
                    return 0x04;
                case LineStyle.Thick:
                    return 0x05;
                case LineStyle.DoubleLine:
                    return 0x06;
                case LineStyle.Hair:
                    return 0x07;
                case LineStyle.MediumDashed:
                    return 0x08;
                case LineStyle.DashDot:
                    return 0x09;
                case LineStyle.MediumDashDot:
                    return 0x0A;
                case LineStyle.DashDotDot:
                    return 0x0B;
                case LineStyle.MediumDashDotDot:
                    return 0x0C;
                case LineStyle.SlantDashDot:
                    return 0x0D;
                case LineStyle.None:
                    return 0x00;

                default:
                    throw NotSupported(value);
            }
        }

        #endregion

        #region XfData

        /// <summary>
        /// Unlike the font and fill readers, an unknown code throws here. Code 8 produces a
        /// SpreadsheetException naming HorizontalAlignmentStyle with value 8, through the int
        /// overload of NotSupported.
        /// </summary>
        public static HorizontalAlignmentStyle ToHorizontalAlignmentStyle(int value)
        {
            var horizontalAlignmentStyle = value switch
            {
                0 => HorizontalAlignmentStyle.General,
                1 => HorizontalAlignmentStyle.Left,
                2 => HorizontalAlignmentStyle.Center,
                3 => HorizontalAlignmentStyle.Right,
                4 => HorizontalAlignmentStyle.Fill,
                5 => HorizontalAlignmentStyle.Justify,
                6 => HorizontalAlignmentStyle.CenterAcross,
                7 => HorizontalAlignmentStyle.Distributed,

                _ => throw NotSupported<HorizontalAlignmentStyle>(value)
            };

            return horizontalAlignmentStyle;
        }

        /// <summary>
        /// Uses the same 0 to 7 order as ToHorizontalAlignmentStyle, so every listed style
        /// round-trips.
        /// </summary>
        public static int FromHorizontalAlignmentStyle(HorizontalAlignmentStyle value)
        {
            var binaryHorizontalAlignment = value switch
            {
                HorizontalAlignmentStyle.General => 0,
                HorizontalAlignmentStyle.Left => 1,
                HorizontalAlignmentStyle.Center => 2,
                HorizontalAlignmentStyle.Right => 3,
                HorizontalAlignmentStyle.Fill => 4,
                HorizontalAlignmentStyle.Justify => 5,
                HorizontalAlignmentStyle.CenterAcross => 6,
                HorizontalAlignmentStyle.Distributed => 7,

                _ => throw NotSupported(value)
            };

            return binaryHorizontalAlignment;
        }

        /// <summary>
        /// Codes 0 to 4 are valid; any other code throws, as in the horizontal reader.
        /// </summary>
        public static VerticalAlignmentStyle ToVerticalAlignmentStyle(int value)
        {
            var verticalAlignmentStyle = value switch
            {
                0 => VerticalAlignmentStyle.Top,
                1 => VerticalAlignmentStyle.Center,
                2 => VerticalAlignmentStyle.Bottom,
                3 => VerticalAlignmentStyle.Justify,
                4 => VerticalAlignmentStyle.Distributed,

                _ => throw NotSupported<VerticalAlignmentStyle>(value)
            };

            return verticalAlignmentStyle;
        }

        public static int FromVerticalAlignmentStyle(VerticalAlignmentStyle value)
        {
            var binaryVerticalAlignment = value switch
            {
                VerticalAlignmentStyle.Top => 0,
                VerticalAlignmentStyle.Center => 1,
                VerticalAlignmentStyle.Bottom => 2,
                VerticalAlignmentStyle.Justify => 3,
                VerticalAlignmentStyle.Distributed => 4,

                _ => throw NotSupported(value)
            };

            return binaryVerticalAlignment;
        }

        /// <summary>
        /// Unknown codes fall back to Context, the same result as code 0, so reading never throws
        /// here.
        /// </summary>
        public static TextDirection ToTextDirection(int value)
        {
            return value switch
            {
                0 => TextDirection.Context,
                1 => TextDirection.LeftToRight,
                2 => TextDirection.RightToLeft,

                _ => TextDirection.Context
            };
        }

        public static int FromTextDirection(TextDirection value)
        {
            return value switch
            {
                TextDirection.Context => 0,
                TextDirection.LeftToRight => 1,
                TextDirection.RightToLeft => 2,

                _ => throw NotSupported(value)
            };
        }

        #endregion

        /// <summary>
        /// Only exactly 700 counts as bold; a weight of 600 or 800 reads as not bold.
        /// </summary>
        public static bool ToBold(int value)
        {
            return value == 700;
        }

        /// <summary>
        /// Writes only 700 or 400, so a weight of 800 read from a file comes back as 700 after a
        /// read-write cycle.
        /// </summary>
        public static int FromBold(bool bold)
        {
            return bold ? 700 : 400;
        }

        /// <summary>
        /// Turns a record color into ColorData. Negative raw tints divide by 32768 and non-negative
        /// ones by 32767, so the full short range maps onto -1.0 to 1.0: -32768 gives -1.0, -16384
        /// gives -0.5 and 32767 gives 1.0.
        /// </summary>
        public static ColorData ConvertColor(IColor brtColor)
        {
            var tint = brtColor.TintAndShade < 0x00 ? brtColor.TintAndShade / 32768.0 : brtColor.TintAndShade / 32767.0;

            // 0x01 (indexed) and 0x03 (theme) carry Index. 0x02 packs the alpha and RGB channels
            // with ColorHelper.ToArgb. 0x00 and any unknown type give Auto with value 0, but the
            // tint is still kept.
            switch (brtColor.ColorType)
            {
                case 0x01:
                    return new ColorData(ColorType.Indexed, brtColor.Index, tint);

                case 0x02:
                    return new ColorData(ColorType.Rgb, ColorHelper.ToArgb(brtColor.Alpha, brtColor.Red, brtColor.Green, brtColor.Blue), tint);

                case 0x03:
                    return new ColorData(ColorType.Theme, brtColor.Index, tint);

                default:
                    return new ColorData(ColorType.Auto, 0, tint);
            }
        }

        /// <summary>
        /// Creates a fresh record and fills it through the IColor overload; any field that overload
        /// does not set keeps the record's default.
        /// </summary>
        public static BrtColor ConvertToBrtColor(ColorData color)
        {
            var brtColor = new BrtColor();
            ConvertColor(color, brtColor);
            return brtColor;
        }

        /// <summary>
        /// Does the same as ConvertToBrtColor but for XFPropColor, sharing the one mapping through
        /// IColor.
        /// </summary>
        public static XFPropColor ConvertToXFPropColor(ColorData color)
        {
            var xFPropColor = new XFPropColor();
            ConvertColor(color, xFPropColor);
            return xFPropColor;
        }

        /// <summary>
        /// Writes ColorData into an existing record. Theme and Indexed set only the type and Index,
        /// while Rgb also sets ValidRgb and splits the channels. Empty and Auto both write type
        /// 0x00, so Empty reads back as Auto. Fields a branch does not touch keep their previous
        /// values in target.
        /// </summary>
        public static void ConvertColor(ColorData source, IColor target)
        {
            switch (source.ColorType)
            {
                case ColorType.Theme:
                    target.ColorType = 0x03;
                    target.Index = (byte)source.Value;
                    break;

                case ColorType.Rgb:
                    target.ColorType = 0x02;
                    target.ValidRgb = true;
                    target.Alpha = (byte)ColorHelper.ToA(source.Value);
                    target.Red = (byte)ColorHelper.ToR(source.Value);
                    target.Green = (byte)ColorHelper.ToG(source.Value);
                    target.Blue = (byte)ColorHelper.ToB(source.Value);
                    break;

                case ColorType.Indexed:
                    target.ColorType = 0x01;
                    target.Index = (byte)source.Value;
                    break;

                case ColorType.Empty:
                case ColorType.Auto:
                    target.ColorType = 0x00;
                    break;

                default:
                    throw NotSupported(source.ColorType);
            }

            // Mirrors the division in the reader: -0.5 becomes -16384 and 1.0 becomes 32767. The
            // cast to short truncates toward zero, so 0.5 gives 16383, which reads back as about
            // 0.49998.
            if (source.Tint < 0)
                target.TintAndShade = (short)(32768 * source.Tint);
            else
                target.TintAndShade = (short)(32767 * source.Tint);
        }

        /// <summary>
        /// Converts a record stop to the model; the position passes through unchanged and the color
        /// goes through the IColor reader.
        /// </summary>
        public static GradientStopData ConvertGradientStop(GradientStop gradientStop)
        {
            return new GradientStopData(gradientStop.Position, ConvertColor(gradientStop.Color));
        }

        /// <summary>
        /// The reverse of the overload above; the color is rebuilt as a BrtColor with
        /// ConvertToBrtColor.
        /// </summary>
        public static GradientStop ConvertGradientStop(GradientStopData stop)
        {
            return new GradientStop()
            {
                Color = ConvertToBrtColor(stop.Color),
                Position = stop.Position
            };
        }

        /// <summary>
        /// The border type byte passes through ToLineStyle, so an unknown code gives LineStyle.None
        /// with its color still kept.
        /// </summary>
        public static SingleBorderData? ConvertSingleBorder(Bixf bixf)
        {
            return new SingleBorderData(ToLineStyle(bixf.BorderType), ConvertColor(bixf.Color));
        }

        /// <summary>
        /// A null border is written as type 0x00 with a default BrtColor. That record reads back as
        /// a border with LineStyle.None rather than as null.
        /// </summary>
        public static Bixf ConvertSingleBorder(SingleBorderData? singleBorder)
        {
            if (singleBorder == null)
            {
                return new Bixf()
                {
                    BorderType = 0x00,
                    Color = new BrtColor()
                };
            }

            return new Bixf()
            {
                BorderType = FromLineStyle(singleBorder.Value.Style),
                Color = ConvertToBrtColor(singleBorder.Value.Color)
            };
        }

        /// <summary>
        /// BorderStyle is narrowed to byte before the lookup, and the color goes through the IColor
        /// reader.
        /// </summary>
        public static SingleBorderData? ConvertSingleBorder(XFPropBorder xfPropBorder)
        {
            return new SingleBorderData(ToLineStyle((byte)xfPropBorder.BorderStyle), ConvertColor(xfPropBorder.Color));
        }

        /// <summary>
        /// Builds the exception but does not throw it, so callers write throw NotSupported(value).
        /// The message uses invariant culture and shows the type name of T together with the value.
        /// </summary>
        private static Exception NotSupported<T>(T value)
        {
            return new SpreadsheetException(string.Format(CultureInfo.InvariantCulture, "Binary '{0}' with value '{1}' is not supported.", typeof(T).Name, value));
        }

        /// <summary>
        /// Chosen when T is given explicitly and the argument is an int, as in the alignment
        /// readers. The message then names the target enum while showing the raw code that failed
        /// to map.
        /// </summary>
        private static Exception NotSupported<T>(int value)
        {
            return new SpreadsheetException(string.Format(CultureInfo.InvariantCulture, "Binary '{0}' with value '{1}' is not supported.", typeof(T).Name, value));
        }
    }
}
