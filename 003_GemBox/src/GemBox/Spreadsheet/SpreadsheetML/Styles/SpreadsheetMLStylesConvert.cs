using System;
using System.Globalization;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.SpreadsheetML.Styles
{
    internal static class SpreadsheetMLStylesConvert
    {
        #region Enum

        public static HorizontalAlignmentStyle? ToHorizontalAlignmentStyle(string value)
        {
            switch (value)
            {
                case "Automatic":
                    return HorizontalAlignmentStyle.General;
                case "Left":
                    return HorizontalAlignmentStyle.Left;
                case "Center":
                    return HorizontalAlignmentStyle.Center;
                case "Right":
                    return HorizontalAlignmentStyle.Right;
                case "Fill":
                    return HorizontalAlignmentStyle.Fill;
                case "Justify":
                    return HorizontalAlignmentStyle.Justify;
                case "CenterAcrossSelection":
                    return HorizontalAlignmentStyle.CenterAcross;
                case "Distributed":
                case "JustifyDistributed":
                    return HorizontalAlignmentStyle.Distributed;
                default:
                    return null;
            }
        }

        public static VerticalAlignmentStyle? ToVerticalAlignmentStyle(string value)
        {
            switch (value)
            {
                case "Automatic":
                case "Top":
                    return VerticalAlignmentStyle.Top;
                case "Center":
                    return VerticalAlignmentStyle.Center;
                case "Bottom":
                    return VerticalAlignmentStyle.Bottom;
                case "Justify":
                    return VerticalAlignmentStyle.Justify;
                case "Distributed":
                case "JustifyDistributed":
                    return VerticalAlignmentStyle.Distributed;
                default:
                    return null;
            }
        }

        public static TextDirection? ToTextDirection(string value)
        {
            switch (value)
            {
                case "Context":
                    return TextDirection.Context;
                case "LeftToRight":
                    return TextDirection.LeftToRight;
                case "RightToLeft":
                    return TextDirection.RightToLeft;
                default:
                    return null;
            }
        }

        internal static LineStyle ToLineStyle(string value, int weight)
        {
            var lineStyle = ToBaseLineStyle(value);

            if (weight > -1)
            {
                return ApplyLineStyleWeight(lineStyle, weight);
            }
            else
            {
                return lineStyle;
            }
        }

        private static LineStyle ApplyLineStyleWeight(LineStyle baseStyle, int weight)
        {
            switch (baseStyle)
            {
                case LineStyle.Thin:
                    switch (weight) //enum values are 0 - 3
                    {
                        case 0:
                            return LineStyle.Hair;
                        case 1:
                            return LineStyle.Thin;
                        case 2:
                            return LineStyle.Medium;
                        case 3:
                            return LineStyle.Thick;
                    }
                    break;
                case LineStyle.DashDotDot:
                    if (weight == 2)
                        return LineStyle.MediumDashDotDot;
                    return LineStyle.DashDotDot;
                case LineStyle.DashDot:
                    if (weight == 2)
                        return LineStyle.MediumDashDot;
                    return LineStyle.DashDot;
                case LineStyle.Dashed:
                    if (weight == 2)
                        return LineStyle.MediumDashed;
                    return LineStyle.Dashed;
            }

            return baseStyle;
        }

        private static LineStyle ToBaseLineStyle(string value)
        {
            switch (value)
            {
                case "Double":
                    return LineStyle.DoubleLine;
                case "SlantDashDot":
                    return LineStyle.SlantDashDot;
                case "DashDotDot":
                    return LineStyle.DashDotDot;
                case "DashDot":
                    return LineStyle.DashDot;
                case "Dot":
                    return LineStyle.Dotted;
                case "Dash":
                    return LineStyle.Dashed;
                case "Continuous":
                    return LineStyle.Thin;
                case "None":
                default:
                    return LineStyle.None;
            }
        }

#if !NET20
        private static LineStyle ToLineStyle(string value)
        {
            switch (value)
            {
                case "thin":
                    return LineStyle.Thin;
                case "medium":
                    return LineStyle.Medium;
                case "dashed":
                    return LineStyle.Dashed;
                case "dotted":
                    return LineStyle.Dotted;
                case "thick":
                    return LineStyle.Thick;
                case "double":
                    return LineStyle.DoubleLine;
                case "hair":
                    return LineStyle.Hair;
                case "mediumDashed":
                    return LineStyle.MediumDashed;
                case "dashDot":
                    return LineStyle.DashDot;
                case "mediumDashDot":
                    return LineStyle.MediumDashDot;
                case "dashDotDot":
                    return LineStyle.DashDotDot;
                case "mediumDashDotDot":
                    return LineStyle.MediumDashDotDot;
                case "slantDashDot":
                    return LineStyle.SlantDashDot;
                case "none":
                default:
                    return LineStyle.None;
            }
        }
#endif

        #endregion

        #region Color

        public static ColorData? ReadColor(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                return null;
            }

            if (color == "Automatic")
            {
                return new ColorData(ColorType.Auto, 0, 0);
            }

            var hex = ColorNameToHex(color);
            if (!string.IsNullOrEmpty(hex))
            {
                color = hex;
            }

            if (color.StartsWith("#"))
            {
                color = color.Substring(1);
            }

            if (color.Length == 6)
            {
                color = "FF" + color;
            }

            return new ColorData(ColorType.Rgb, ToInt32Hex(color), 0);
        }

        private static string ColorNameToHex(string name)
        {
            switch (name)
            {
                case "AliceBlue":
                    return "FFF0F8FF";
                case "AntiqueWhite":
                    return "FFFAEBD7";
                case "Aqua":
                case "Cyan":
                    return "FF00FFFF";
                case "Aquamarine":
                    return "FF7FFFD4";
                case "Azure":
                    return "FFF0FFFF";
                case "Beige":
                    return "FFF5F5DC";
                case "Bisque":
                    return "FFFFE4C4";
                case "Black":
                    return "FF000000";
                case "BlanchedAlmond":
                    return "FFFFEBCD";
                case "Blue":
                    return "FF0000FF";
                case "BlueViolet":
                    return "FF8A2BE2";
                case "Brown":
                    return "FFA52A2A";
                case "BurlyWood":
                    return "FFDEB887";
                case "CadetBlue":
                    return "FF5F9EA0";
                case "Chartreuse":
                    return "FF7FFF00";
                case "Chocolate":
                    return "FFD2691E";
                case "Coral":
                    return "FFFF7F50";
                case "CornflowerBlue":
                    return "FF6495ED";
                case "Cornsilk":
                    return "FFFFF8DC";
                case "Crimson":
                    return "FFDC143C";
                case "DarkBlue":
                    return "FF00008B";
                case "DarkCyan":
                    return "FF008B8B";
                case "DarkGoldenrod":
                    return "FFB8860B";
                case "DarkGray":
                    return "FFA9A9A9";
                case "DarkGreen":
                    return "FF006400";
                case "DarkKhaki":
                    return "FFBDB76B";
                case "DarkMagenta":
                    return "FF8B008B";
                case "DarkOliveGreen":
                    return "FF556B2F";
                case "DarkOrange":
                    return "FFFF8C00";
                case "DarkOrchid":
                    return "FF9932CC";
                case "DarkRed":
                    return "FF8B0000";
                case "DarkSalmon":
                    return "FFE9967A";
                case "DarkSeaGreen":
                    return "FF8FBC8F";
                case "DarkSlateBlue":
                    return "FF483D8B";
                case "DarkSlateGray":
                    return "FF2F4F4F";
                case "DarkTurquoise":
                    return "FF00CED1";
                case "DarkViolet":
                    return "FF9400D3";
                case "DeepPink":
                    return "FFFF1493";
                case "DeepSkyBlue":
                    return "FF00BFFF";
                case "DimGray":
                    return "FF696969";
                case "DodgerBlue":
                    return "FF1E90FF";
                case "Firebrick":
                    return "FFB22222";
                case "FloralWhite":
                    return "FFFFFAF0";
                case "ForestGreen":
                    return "FF228B22";
                case "Fuchsia":
                case "Magenta":
                    return "FFFF00FF";
                case "Gainsboro":
                    return "FFDCDCDC";
                case "GhostWhite":
                    return "FFF8F8FF";
                case "Gold":
                    return "FFFFD700";
                case "Goldenrod":
                    return "FFDAA520";
                case "Gray":
                    return "FF808080";
                case "Green":
                    return "FF008000";
                case "GreenYellow":
                    return "FFADFF2F";
                case "Honeydew":
                    return "FFF0FFF0";
                case "HotPink":
                    return "FFFF69B4";
                case "IndianRed":
                    return "FFCD5C5C";
                case "Indigo":
                    return "FF4B0082";
                case "Ivory":
                    return "FFFFFFF0";
                case "Khaki":
                    return "FFF0E68C";
                case "Lavender":
                    return "FFE6E6FA";
                case "LavenderBlush":
                    return "FFFFF0F5";
                case "LawnGreen":
                    return "FF7CFC00";
                case "LemonChiffon":
                    return "FFFFFACD";
                case "LightBlue":
                    return "FFADD8E6";
                case "LightCoral":
                    return "FFF08080";
                case "LightCyan":
                    return "FFE0FFFF";
                case "LightGoldenrodYellow":
                    return "FFFAFAD2";
                case "LightGray":
                    return "FFD3D3D3";
                case "LightGreen":
                    return "FF90EE90";
                case "LightPink":
                    return "FFFFB6C1";
                case "LightSalmon":
                    return "FFFFA07A";
                case "LightSeaGreen":
                    return "FF20B2AA";
                case "LightSkyBlue":
                    return "FF87CEFA";
                case "LightSlateGray":
                    return "FF778899";
                case "LightSteelBlue":
                    return "FFB0C4DE";
                case "LightYellow":
                    return "FFFFFFE0";
                case "Lime":
                    return "FF00FF00";
                case "LimeGreen":
                    return "FF32CD32";
                case "Linen":
                    return "FFFAF0E6";
                case "Maroon":
                    return "FF800000";
                case "MediumAquamarine":
                    return "FF66CDAA";
                case "MediumBlue":
                    return "FF0000CD";
                case "MediumOrchid":
                    return "FFBA55D3";
                case "MediumPurple":
                    return "FF9370DB";
                case "MediumSeaGreen":
                    return "FF3CB371";
                case "MediumSlateBlue":
                    return "FF7B68EE";
                case "MediumSpringGreen":
                    return "FF00FA9A";
                case "MediumTurquoise":
                    return "FF48D1CC";
                case "MediumVioletRed":
                    return "FFC71585";
                case "MidnightBlue":
                    return "FF191970";
                case "MintCream":
                    return "FFF5FFFA";
                case "MistyRose":
                    return "FFFFE4E1";
                case "Moccasin":
                    return "FFFFE4B5";
                case "NavajoWhite":
                    return "FFFFDEAD";
                case "Navy":
                    return "FF000080";
                case "OldLace":
                    return "FFFDF5E6";
                case "Olive":
                    return "FF808000";
                case "OliveDrab":
                    return "FF6B8E23";
                case "Orange":
                    return "FFFFA500";
                case "OrangeRed":
                    return "FFFF4500";
                case "Orchid":
                    return "FFDA70D6";
                case "PaleGoldenrod":
                    return "FFEEE8AA";
                case "PaleGreen":
                    return "FF98FB98";
                case "PaleTurquoise":
                    return "FFAFEEEE";
                case "PaleVioletRed":
                    return "FFDB7093";
                case "PapayaWhip":
                    return "FFFFEFD5";
                case "PeachPuff":
                    return "FFFFDAB9";
                case "Peru":
                    return "FFCD853F";
                case "Pink":
                    return "FFFFC0CB";
                case "Plum":
                    return "FFDDA0DD";
                case "PowderBlue":
                    return "FFB0E0E6";
                case "Purple":
                    return "FF800080";
                case "Red":
                    return "FFFF0000";
                case "RosyBrown":
                    return "FFBC8F8F";
                case "RoyalBlue":
                    return "FF4169E1";
                case "SaddleBrown":
                    return "FF8B4513";
                case "Salmon":
                    return "FFFA8072";
                case "SandyBrown":
                    return "FFF4A460";
                case "SeaGreen":
                    return "FF2E8B57";
                case "SeaShell":
                    return "FFFFF5EE";
                case "Sienna":
                    return "FFA0522D";
                case "Silver":
                    return "FFC0C0C0";
                case "SkyBlue":
                    return "FF87CEEB";
                case "SlateBlue":
                    return "FF6A5ACD";
                case "SlateGray":
                    return "FF708090";
                case "Snow":
                    return "FFFFFAFA";
                case "SpringGreen":
                    return "FF00FF7F";
                case "SteelBlue":
                    return "FF4682B4";
                case "Tan":
                    return "FFD2B48C";
                case "Teal":
                    return "FF008080";
                case "Thistle":
                    return "FFD8BFD8";
                case "Tomato":
                    return "FFFF6347";
                case "Transparent":
                    return "#00FFFFFF";
                case "Turquoise":
                    return "FF40E0D0";
                case "Violet":
                    return "FFEE82EE";
                case "Wheat":
                    return "FFF5DEB3";
                case "White":
                    return "FFFFFFFF";
                case "WhiteSmoke":
                    return "FFF5F5F5";
                case "Yellow":
                    return "FFFFFF00";
                case "YellowGreen":
                    return "FF9ACD32";
                default:
                    return null;
            }
        }

        #endregion

        #region Number

        internal static UnderlineStyle? ToRichTextUnderlineStyle(string text)
        {
            switch (text)
            {
                case "text-underline:double":
                    return UnderlineStyle.Double;
                case "text-underline:single-accounting":
                    return UnderlineStyle.SingleAccounting;
                case "text-underline:double-accounting":
                    return UnderlineStyle.DoubleAccounting;
                case "text-underline:single":
                default:
                    return UnderlineStyle.Single;
            }
        }

        internal static string FixNumberFormat(string format)
        {
            switch (format)
            {
                case "Currency":
                    return "\"$\"#,##0.00_);[Red]\\(\"$\"#,##0.00\\)";
                case "Euro Currency":
                    return "[$€-2]\\ #,##0.00_);[Red]\\([$€-2]\\ #,##0.00\\)";
                case "Yes/No":
                    return "\"Yes\";\"Yes\";\"No\"";
                case "True/False":
                    return "\"True\";\"True\";\"False\"";
                case "On/Off":
                    return "\"On\";\"On\";\"Off\"";
            }

            while (format.StartsWith("[ENG]"))
            {
                format = format.Substring(5);
            }

            while (format.StartsWith("[$-409]"))
            {
                format = format.Substring(7);
            }

            while (format.StartsWith("[$-F800]") || format.StartsWith("[$-F400]"))
            {
                format = format.Substring(8);
            }

            while (format.EndsWith(";@"))
            {
                format = format.Substring(0, format.Length - 2);
            }

            return format;
        }

        internal static int? FormatNameToId(string format)
        {
            switch (format)
            {
                case "General":
                case "General Number":
                    return 0;
                case "General Date":
                    return 22;
                case "Long Date":
                case "Medium Date":
                    return 15;
                case "Short Date":
                    return 14;
                case "Long Time":
                    return 19;
                case "Medium Time":
                    return 18;
                case "Short Time":
                    return 20;
                case "Fixed":
                    return 2;
                case "Standard":
                    return 4;
                case "Percent":
                    return 10;
                case "Scientific":
                    return 11;
                default:
                    return null;
            }
        }

        #endregion

        #region Font

        public static UnderlineStyle? ToUnderlineStyle(string value)
        {
            switch (value)
            {
                case "None":
                    return UnderlineStyle.None;
                case "Double":
                    return UnderlineStyle.Double;
                case "SingleAccounting":
                    return UnderlineStyle.SingleAccounting;
                case "DoubleAccounting":
                    return UnderlineStyle.DoubleAccounting;
                case "Single":
                    return UnderlineStyle.Single;
                default:
                    return null;
            }
        }

        public static ScriptPosition? ToScriptPosition(string value)
        {
            switch (value)
            {
                case "Subscript":
                    return ScriptPosition.Subscript;
                case "Superscript":
                    return ScriptPosition.Superscript;
                case "None":
                    return ScriptPosition.Normal;
                default:
                    return null;
            }
        }

        #endregion

        #region Fill

        public static FillPatternStyle ToFillPatternStyle(string value)
        {
            switch (value)
            {
                case "Solid":
                    return FillPatternStyle.Solid;
                case "Gray50":
                    return FillPatternStyle.Gray50;
                case "Gray75":
                    return FillPatternStyle.Gray75;
                case "Gray25":
                    return FillPatternStyle.Gray25;
                case "Gray125":
                    return FillPatternStyle.Gray12;
                case "Gray0625":
                    return FillPatternStyle.Gray6;
                case "HorzStripe":
                    return FillPatternStyle.HorizontalStripe;
                case "VertStripe":
                    return FillPatternStyle.VerticalStripe;
                case "ReverseDiagStripe":
                    return FillPatternStyle.ReverseDiagonalStripe;
                case "DiagStripe":
                    return FillPatternStyle.DiagonalStripe;
                case "DiagCross":
                    return FillPatternStyle.DiagonalCrosshatch;
                case "ThickDiagCross":
                    return FillPatternStyle.ThickDiagonalCrosshatch;
                case "ThinHorzStripe":
                    return FillPatternStyle.ThinHorizontalStripe;
                case "ThinVertStripe":
                    return FillPatternStyle.ThinVerticalStripe;
                case "ThinReverseDiagStripe":
                    return FillPatternStyle.ThinReverseDiagonalStripe;
                case "ThinDiagStripe":
                    return FillPatternStyle.ThinDiagonalStripe;
                case "ThinHorzCross":
                    return FillPatternStyle.ThinHorizontalCrosshatch;
                case "ThinDiagCross":
                    return FillPatternStyle.ThinDiagonalCrosshatch;
            }

            return FillPatternStyle.None; //Not supported.
        }

        #endregion

        #region Helpers

        private static int ToInt32Hex(string value)
        {
            return Int32.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
