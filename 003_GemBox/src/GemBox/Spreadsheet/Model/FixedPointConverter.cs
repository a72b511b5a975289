namespace GemBox.Spreadsheet
{
    // Unit table behind LengthUnitConverter: lengths go to and from a common base (EMU, 914400 per inch),
    // indexed by the LengthUnit value.
    internal static class FixedPointConverter
    {
        private static double EmuPerUnit(int unit)
        {
            switch (unit)
            {
                case 0: return 1;                 // Emu
                case 1: return 635;               // Twip (1/20 pt)
                case 2: return 12700;             // Point
                case 3: case 8: return 9525;      // Pixel, DevicePixel (96 dpi)
                case 4: return 36000;             // Millimeter
                case 6: return 360000;            // Centimeter
                case 7: return 914400;            // Inch
                case 9: return 7 * 9525 / 256d;   // 1/256 of the zero character width (7 px)
                case 10: case 11: return 7 * 9525; // zero character width
                default: throw new System.ArgumentOutOfRangeException(nameof(unit));
            }
        }

        public static long ConvertToPoint(double length, int unit) => (long)System.Math.Round(length * EmuPerUnit(unit));

        public static double ConvertFromPoint(long value, int unit) => value / EmuPerUnit(unit);
    }
}
