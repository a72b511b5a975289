/*
 * Turns document formatting values into CSS-style text fragments: table width units, horizontal
 * and vertical alignment, text direction, borders, padding, colors and vertical text position.
 * Most formatters return null when a value has no CSS counterpart, so callers can simply omit that
 * property. FormatBorders picks one border per side from an inner and an outer border set and
 * hands each to AppendBorder. AppendBorder writes the width, the mapped style and the color
 * through FormatColor. FormatBorderSpacing applies the same visibility test, through
 * GetBorderSpace, to build a padding declaration.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Document.Tables;

namespace GemBox.Document
{
    internal static class ColorFormatter
    {
        /// <summary>
        /// Only Point and Percentage have a unit suffix. Any other unit yields an empty string
        /// rather than null, so the result can be concatenated directly after a number.
        /// </summary>
        public static string FormatWidthUnit(TableWidthUnit value)
        {
            switch (value)
            {
                case TableWidthUnit.Point:
                    return "pt";

                case TableWidthUnit.Percentage:
                    return "%";
            }

            return string.Empty;
        }

        /// <summary>
        /// When invert is true, Left and Right swap, so Right gives "left". Center and Justify are
        /// unaffected, and null or any other value gives null.
        /// </summary>
        public static string FormatHorizontalAlign(HorizontalAlignment? value,
                                                   bool invert)
        {
            switch (value)
            {
                case HorizontalAlignment.Center:
                    return "center";

                case HorizontalAlignment.Right:
                    return invert ? "left" : "right";

                case HorizontalAlignment.Justify:
                    return "justify";

                case HorizontalAlignment.Left:
                    return invert ? "right" : "left";
            }

            return null;
        }

        /// <summary>
        /// Only Top and Bottom produce a keyword. Every other alignment returns null.
        /// </summary>
        public static string FormatVerticalAlign(VerticalAlignment value)
        {
            switch (value)
            {
                case VerticalAlignment.Top:
                    return "top";

                case VerticalAlignment.Bottom:
                    return "bottom";
            }

            return null;
        }

        /// <summary>
        /// Bottom-to-top text maps to a 270-degree rotation and top-to-bottom text to 90 degrees.
        /// Other directions return null.
        /// </summary>
        public static string FormatTextDirection(TableCellTextDirection value)
        {
            switch (value)
            {
                case TableCellTextDirection.BottomToTop:
                    return "rotate(270deg)";

                case TableCellTextDirection.TopToBottom:
                    return "rotate(90deg)";
            }

            return null;
        }

        /// <summary>
        /// For each side, the inner set's own side is used when innerBorders is non-null and clsm
        /// returns a value. Otherwise the outer set is consulted: its side-specific entry is taken
        /// only when that side's flag and useInner are both true, and otherwise Horizontal is used
        /// for top and bottom, Vertical for left and right. For example, with innerBorders null,
        /// topNullable true and useInner false, the top side uses the outer Horizontal border.
        /// </summary>
        public static string FormatBorders(MultipleBorders outerBorders,
                                           MultipleBorders innerBorders,
                                           bool topNullable,
                                           bool bottomNullable,
                                           bool leftNullable,
                                           bool rightNullable,
                                           bool useInner)
        {
            // Null is returned only when both sets are missing. If no side produces a border, the
            // result is an empty string instead.
            if (innerBorders == null && outerBorders == null)
                return null;

            StringBuilder builder = new StringBuilder();

            // Top.
            AppendBorder(
                "top",
                builder,
                innerBorders?.clsm(SingleBorderType.Top) ??
                outerBorders?.clsm(topNullable && useInner ? SingleBorderType.Top : SingleBorderType.Horizontal));

            // Bottom.
            AppendBorder(
                "bottom",
                builder,
                innerBorders?.clsm(SingleBorderType.Bottom) ??
                outerBorders?.clsm(bottomNullable && useInner ? SingleBorderType.Bottom : SingleBorderType.Horizontal));

            // Left.
            AppendBorder(
                "left",
                builder,
                innerBorders?.clsm(SingleBorderType.Left) ??
                outerBorders?.clsm(leftNullable && useInner ? SingleBorderType.Left : SingleBorderType.Vertical));

            // Right.
            AppendBorder(
                "right",
                builder,
                innerBorders?.clsm(SingleBorderType.Right) ??
                outerBorders?.clsm(rightNullable && useInner ? SingleBorderType.Right : SingleBorderType.Vertical));

            return builder.ToString();
        }

        public static void AppendBorder(string attributeName,
                                        StringBuilder border,
                                        SingleBorder? mergedBorder)
        {
            // A missing border, style None or a non-positive width writes nothing, so that side is
            // left out of the declaration.
            if (mergedBorder == null || mergedBorder.Value.Style == BorderStyle.None ||
                mergedBorder.Value.Width <= 0)
                return;

            double borderWidth = mergedBorder.Value.Width;
            // Widths above 0 but below 0.75 are raised to 0.75pt. For example, 0.25 is written as
            // 0.75 before being formatted with at most one decimal digit.
            if (borderWidth > 0 && borderWidth < 0.75d)
                borderWidth = 0.75d;

            border.AppendFormat(
                CultureInfo.InvariantCulture,
                "border-{0}:{1:0.#}pt ",
                attributeName,
                borderWidth);

            // Border style.
            string style = null;
            switch (mergedBorder.Value.Style)
            {
                // The default label shares the None branch, so any style not listed renders as
                // "none". None itself never reaches this switch because of the early return.
                default:
                case BorderStyle.None:
                    style = " none";
                    break;

                case BorderStyle.Single:
                case BorderStyle.Triple:
                case BorderStyle.Wave:
                case BorderStyle.ThinThickThinLargeGap:
                case BorderStyle.ThinThickThinMediumGap:
                case BorderStyle.ThinThickThinSmallGap:
                case BorderStyle.DashDotStroked:
                case BorderStyle.Emboss3D:
                case BorderStyle.Engrave3D:
                    style = " solid";
                    break;

                case BorderStyle.Double:
                case BorderStyle.DoubleWave:
                case BorderStyle.ThickThinLargeGap:
                case BorderStyle.ThickThinMediumGap:
                case BorderStyle.ThickThinSmallGap:
                case BorderStyle.ThinThickLargeGap:
                case BorderStyle.ThinThickMediumGap:
                case BorderStyle.ThinThickSmallGap:
                    style = " double";
                    break;

                case BorderStyle.Dashed:
                case BorderStyle.DashSmallGap:
                    style = " dashed";
                    break;

                case BorderStyle.Dotted:
                case BorderStyle.DotDash:
                case BorderStyle.DotDotDash:
                    style = " dotted";
                    break;

                case BorderStyle.Outset:
                    style = " outset";
                    break;

                case BorderStyle.Inset:
                    style = " inset";
                    break;
            }

            // Each style string starts with a space and the width format ends with one, so two
            // spaces separate the width from the style.
            border.Append(style);

            // Border color.
            border.AppendFormat(CultureInfo.InvariantCulture, " #{0}; ", FormatColor(mergedBorder.Value.Color));
        }

        /// <summary>
        /// The four values follow CSS order: top, right, bottom, left. A side without a visible
        /// border contributes 0, so a top space of 2 with no other borders gives "padding:2pt 0pt
        /// 0pt 0pt;". The result is null when builtInBorders is null.
        /// </summary>
        public static string FormatBorderSpacing(MultipleBorders builtInBorders)
        {
            if (builtInBorders != null)
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "padding:{0:0.#}pt {1:0.#}pt {2:0.#}pt {3:0.#}pt;",
                    GetBorderSpace(builtInBorders.clsm(SingleBorderType.Top)),
                    GetBorderSpace(builtInBorders.clsm(SingleBorderType.Right)),
                    GetBorderSpace(builtInBorders.clsm(SingleBorderType.Bottom)),
                    GetBorderSpace(builtInBorders.clsm(SingleBorderType.Left)));

            return null;
        }

        public static double GetBorderSpace(SingleBorder? value)
        {
            // This uses the same visibility test as AppendBorder. Writing it as !(Width > 0) also
            // treats a NaN width as no border.
            if (value == null || value.Value.Style == BorderStyle.None || !(value.Value.Width > 0))
                return 0;

            return value.Value.Space;
        }

        public static string FormatColor(Color value)
        {
            // When cjof is true, the literal "Auto" is returned instead of hex digits.
            if (value.cjof())
                return "Auto";

            // The color is rebuilt with alpha 255. Only the low 24 bits of aykk's result are kept
            // and printed as at least six lowercase hex digits.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0:x6}",
                new ColorValue2(255, value.R, value.G, value.B).aykk() & 0xffffff);
        }

        public static string FormatVerticalPosition(CharacterFormat value, bool cellPosition)
        {
            // A nonzero Position takes precedence over sub- and superscript. For example, Position
            // 3 gives "position:relative;top:3pt;", formatted with the invariant culture.
            double position = value.Position;
            if (position != 0)
                return FormattableString.Invariant($"position:relative;top:{position}pt;");

            // In cell context, sub- and superscript are not expressed. When both flags are set
            // elsewhere, Subscript wins because it is checked first.
            if (cellPosition)
                return null;

            if (value.Subscript)
                return "vertical-align:sub;";

            if (value.Superscript)
                return "vertical-align:super;";

            return null;
        }
    }
}
