namespace GemBox.Spreadsheet
{
    using System;

    /// <summary>
    /// Contains length unit conversion methods.
    /// </summary>
    public static class LengthUnitConverter
    {
        /// <summary>
        /// Converts the length value from the source length unit to the destination length unit.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="sourceUnit">The source unit.</param>
        /// <param name="destinationUnit">The destination unit.</param>
        /// <returns>
        /// A length value in <paramref name="destinationUnit"/>.
        /// </returns>
        public static double Convert(double length, LengthUnit sourceUnit, LengthUnit destinationUnit)
        {
            // Equal units return the input untouched, which skips the round trip through
            // fixed-point base units and the precision loss it can bring.
            if (destinationUnit == sourceUnit)
                return length;

            // Every conversion goes through a common base unit, so any pair of units needs only a
            // to-base and a from-base rule.
            return
                FixedPointConverter.ConvertFromPoint(
                    FixedPointConverter.ConvertToPoint(length, (int)sourceUnit),
                    (int)destinationUnit);
        }

        /// <summary>
        /// Converts a length in EMUs to whole pixels.
        /// </summary>
        public static int ConvertEmuToPixel(long emu)
        {
            return ToPixels(emu, LengthUnit.Emu);
        }

        /// <summary>
        /// Converts a length in pixels to EMUs.
        /// </summary>
        public static int ConvertPixelToEmu(double pixel)
        {
            return (int)Convert(pixel, LengthUnit.Pixel, LengthUnit.Emu);
        }

        /// <summary>
        /// Converts the value from terms of the given unit to pixels.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>
        /// The value in pixels.
        /// </returns>
        internal static int ToPixels(double value, LengthUnit unit)
        {
            // Adding 0.5 before the int cast rounds half up for non-negative values. The cast
            // truncates toward zero, so negative results are not rounded symmetrically.
            return (int)(Convert(value, unit, LengthUnit.Pixel) + 0.5);
        }

        /// <summary>
        /// Converts the value from terms of the given unit to device pixels.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>
        /// The value in device pixels.
        /// </returns>
        internal static int ToDevicePixels(double value, LengthUnit unit)
        {
            return (int)(Convert(value, unit, LengthUnit.DevicePixel) + 0.5);
        }

        /// <summary>
        /// Converts the value from terms of the given unit to fixed-point base units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <returns>
        /// The value in base units.
        /// </returns>
        internal static long ToBaseUnitsExact(double value, LengthUnit unit)
        {
            // The result is not rounded, so repeated conversions through base units keep full
            // fixed-point precision.
            return FixedPointConverter.ConvertToPoint(value, (int)unit);
        }

        /// <summary>
        /// Converts the value from fixed-point base units and rounds it.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The rounded converted value.
        /// </returns>
        internal static int FromBaseUnitsRounded(long value)
        {
            // This rounds the same way as ToPixels, using unit code 3 as the destination.
            return (int)(FixedPointConverter.ConvertFromPoint(value, 3) + 0.5);
        }

        /// <summary>
        /// Converts the value to fixed-point base units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The value in base units.
        /// </returns>
        internal static long ToBaseUnits(int value)
        {
            return FixedPointConverter.ConvertToPoint(value, 3);
        }

        /// <summary>
        /// Converts the column width from internal width units to the given unit.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The column width in the given unit.
        /// </returns>
        internal static double ColumnWidthToUnit(int value, LengthUnit unit, int digitWidth)
        {
            // Column widths are stored in 1/256 character units that depend on the digit width, so
            // they cannot go through Convert directly. They are first turned into device pixels.
            if (unit == LengthUnit.DevicePixel)
                return WidthUnitsToLength(value, digitWidth);
            else if (unit == LengthUnit.CharacterWidth)
                return WidthUnitsToCharacters(WidthUnitsToLength(value, digitWidth), digitWidth);

            var length = WidthUnitsToLength(value, digitWidth);
            return Convert(length, LengthUnit.DevicePixel, unit);
        }

        /// <summary>
        /// Converts the column width from the given unit to internal width units.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unit">The unit.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The column width in internal width units.
        /// </returns>
        internal static int ToColumnWidthUnits(double value, LengthUnit unit, int digitWidth)
        {
            // Device pixels are rounded to a whole number before conversion. Passing them through
            // CharactersToWidthUnits snaps the result to a two-decimal character width.
            if (unit == LengthUnit.DevicePixel)
                return CharactersToWidthUnits((int)(value + 0.5), digitWidth);
            else if (unit == LengthUnit.CharacterWidth)
                return ToWidthUnits(value, digitWidth);

            return
                CharactersToWidthUnits(
                    ToDevicePixels(value, unit),
                    digitWidth);
        }

        /// <summary>
        /// Converts the character width to internal width units using the specified digit width.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The value in internal width units.
        /// </returns>
        internal static int ToWidthUnits(double value, int digitWidth)
        {
            // For example, 8.43 characters with digit width 7 and padding 5 gives (59.01 + 5) / 7
            // * 256 = 2340.9, truncated to 2340. The digit width must not be zero.
            return (int)((value * digitWidth + GetWidthPadding(digitWidth)) / digitWidth * 256d);
        }

        /// <summary>
        /// Converts the internal width units to length using the specified digit width.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The converted length.
        /// </returns>
        internal static int WidthUnitsToLength(int value, int digitWidth)
        {
            // The term 128 / digitWidth is truncated before it is added. With value 2340 and digit
            // width 7: (2340 + 18) / 256 * 7 = 64.48, truncated to 64.
            return (int)((value + (int)(128d / digitWidth)) / 256d * digitWidth);
        }

        /// <summary>
        /// Converts the value to a character width rounded to two decimals.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The character width.
        /// </returns>
        internal static double WidthUnitsToCharacters(int value, int digitWidth)
        {
            // The padding is subtracted and the result is rounded to two decimals. For example,
            // (72 - 5) / 7 = 9.5714, which becomes 9.57.
            return
                (int)(
                    (double)(value - GetWidthPadding(digitWidth)) / (double)digitWidth *
                        100d + 0.5) / 100d;
        }

        /// <summary>
        /// Converts the value to internal width units through a rounded character width.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="digitWidth">The width of a digit.</param>
        /// <returns>
        /// The value in internal width units.
        /// </returns>
        internal static int CharactersToWidthUnits(int value, int digitWidth)
        {
            // A round trip through a two-decimal character width, so equal pixel inputs always
            // produce the same width units.
            return ToWidthUnits(WidthUnitsToCharacters(value, digitWidth), digitWidth);
        }

        /// <summary>
        /// Characters are turned into a whole pixel length via width units, taking the same
        /// truncations as stored widths.
        /// </summary>
        private static int CharactersToLength(double value, int digitWidth)
        {
            var widthUnits = ToWidthUnits(value, digitWidth);
            return WidthUnitsToLength(widthUnits, digitWidth);
        }

        internal static int ToAlignedWidthUnits(double value, int digitWidth)
        {
            var length = CharactersToLength(value, digitWidth);

            // The length is rounded up to the next multiple of 8. An exact multiple still grows by
            // 8, so 64 becomes 72 and 65 also becomes 72.
            if (length % 8 != 0)
                length = (length + 7) & ~7;
            else
                length += 8;

            return CharactersToWidthUnits(length, digitWidth);
        }

        internal static int CeilDivideByFour(int value)
        {
            // Division is done in double so the ceiling applies. For example, 7 gives 2 and 8
            // gives 2.
            return (int)System.Math.Ceiling(value / 4.0);
        }

        internal static int GetWidthPadding(int value)
        {
            // Padding in pixels for a digit width. For example, width 7 gives 2 * 2 + 1 = 5, and
            // width 8 gives 5 as well.
            return 2 * CeilDivideByFour(value) + 1;
        }

        /// <summary>
        /// This is the character width in pixels plus padding, rounded half up. For example, 8.43
        /// with digit width 7 gives 64.01, rounded to 64.
        /// </summary>
        internal static int ToPaddedPixels(double value, int digitWidth)
        {
            return (int)(value * digitWidth + GetWidthPadding(digitWidth) + 0.5);
        }
    }
}
