/*
 * Converts form-control settings, alignments, lengths, margins and flags to and from the strings
 * used in the drawing markup. Enum and control-type conversions map each value to a fixed string.
 * Length parsing reads a number with an optional two-letter unit suffix and returns points. The
 * margin parser applies that length parsing to each of up to four parts and keeps a per-side
 * default for any part that is missing or unreadable. FromInternalMargin writes the four sides
 * back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.OpenXml.Drawing
{
    internal static class VmlConvert
    {
        public static string FromSelectionType(FormControlSelectionType value)
        {
            switch (value)
            {
                case FormControlSelectionType.Single: return "Single";
                case FormControlSelectionType.Multi: return "Multi";
                case FormControlSelectionType.Extend: return "Extend";
                // Unmapped selection types throw through OpenXmlConvert.NotSupported instead of
                // returning a string.
                default: throw OpenXmlConvert.NotSupported(value);
            }
        }

        /// <summary>
        /// Checks run in order and the first matching type wins; any other control type, including
        /// null, falls through to NotSupportedException.
        /// </summary>
        public static string ToObjectType(ExcelFormControl formControl)
        {
            if (formControl is Button) return "Button";
            if (formControl is ComboBox) return "Drop";
            if (formControl is CheckBox) return "Checkbox";
            if (formControl is SpinButton) return "Spin";
            if (formControl is ListBox) return "List";
            if (formControl is OptionButton) return "Radio";
            if (formControl is GroupBox) return "GBox";
            if (formControl is Label) return "Label";
            if (formControl is ScrollBar) return "Scroll";

            throw new NotSupportedException();
        }

        public static string FromHorizontalAlignment(HorizontalAlignment horizontalAlignment)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left: return "Left";
                case HorizontalAlignment.Right: return "Right";
                case HorizontalAlignment.Center: return "Center";
                case HorizontalAlignment.Distributed: return "Distributed";
                case HorizontalAlignment.Justify: return "Justify";
                // Unlike the vertical conversion, an unmapped horizontal value yields null rather
                // than throwing, so callers must handle a null result.
                default: return null;
            }
        }

        public static string FromVerticalAlignment(VerticalAlignment horizontalAlignment)
        {
            switch (horizontalAlignment)
            {
                case VerticalAlignment.Top: return "Top";
                case VerticalAlignment.Bottom: return "Bottom";
                // Middle has no string of its own and is written as "Center".
                case VerticalAlignment.Middle: return "Center";
                case VerticalAlignment.Distributed: return "Distributed";
                case VerticalAlignment.Justify: return "Justify";
                default: throw new NotSupportedException();
            }
        }

        private static readonly Char[] InsetSeparator = new Char[] { ',', ' ' };

        public static Double ToLengthValue(String length, LengthUnit defaultUnit, Double @default)
        {
            Double value;
            // Only strings longer than two characters can hold both a number and a suffix, so "12"
            // skips this branch and is parsed in the default unit.
            if (length.Length > 2)
            {
                var unit = ToLengthUnit(length.Substring(length.Length - 2));
                if (unit.HasValue && Double.TryParse(length.Substring(0, length.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return LengthUnitConverter.Convert(value, unit.Value, LengthUnit.Point);
            }

            if (Double.TryParse(length, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return LengthUnitConverter.Convert(value, defaultUnit, LengthUnit.Point);

            return @default;
        }

        private static LengthUnit? ToLengthUnit(String value)
        {
            // Upper-casing makes suffixes such as "Pt" or "pt" match without regard to case.
            switch (value.ToUpperInvariant())
            {
                case "CM": return LengthUnit.Centimeter;
                case "MM": return LengthUnit.Millimeter;
                case "IN": return LengthUnit.Inch;
                case "PT": return LengthUnit.Point;
                case "PX": return LengthUnit.Pixel;
                default: return null;
            }
        }

        public static void ToInternalMargin(String inset, out Length left, out Length top, out Length right, out Length bottom)
        {
            // Without this, "1pt, 2pt" would split on both the comma and the space and produce an
            // empty middle part.
            inset = inset.Replace(", ", ",");
            // The count of 4 caps the parts, so any extra separators stay inside the fourth part,
            // which then fails to parse and keeps its default.
            var parts = inset.Split(InsetSeparator, 4);

            left = Length.From(0.05, LengthUnit.Inch);
            top = Length.From(0.1, LengthUnit.Inch);
            right = Length.From(0.05, LengthUnit.Inch);
            bottom = Length.From(0.1, LengthUnit.Inch);

            // Split always returns at least one element, so an empty inset yields one empty part,
            // which fails to parse and keeps the default left.
            if (parts.Length >= 1)
            {
                // Parts without a recognised unit suffix are read as points.
                left = (Length)ToLengthValue(parts[0], LengthUnit.Point, (Double)left);
            }

            if (parts.Length >= 2)
            {
                top = (Length)ToLengthValue(parts[1], LengthUnit.Point, (Double)top);
            }

            if (parts.Length >= 3)
            {
                right = (Length)ToLengthValue(parts[2], LengthUnit.Point, (Double)right);
            }

            if (parts.Length >= 4)
            {
                bottom = (Length)ToLengthValue(parts[3], LengthUnit.Point, (Double)bottom);
            }
        }

        public static String FromInternalMargin(Length left, Length top, Length right, Length bottom)
        {
            // Sides are joined with commas and no spaces, in the same left, top, right, bottom
            // order that ToInternalMargin reads.
            return left.ToString(LengthUnit.Point) + "," +
                   top.ToString(LengthUnit.Point) + "," +
                   right.ToString(LengthUnit.Point) + "," +
                   bottom.ToString(LengthUnit.Point);
        }

        public static Boolean FromTrueFalseBlank(String content, Boolean @default)
        {
            if (String.IsNullOrEmpty(content))
                return @default;

            return ValueConvert.Parse<Boolean>(content.ToLowerInvariant());
        }
    }
}
