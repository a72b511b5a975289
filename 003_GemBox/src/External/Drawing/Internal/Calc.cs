/*
 * Angle constants: Deg2Rad is pi/180 for converting degrees to radians, and HalfPi is pi/2.
 */
namespace External.Drawing.Internal
{
    internal static class Calc
    {
        public const double Deg2Rad = 0.017453292519943295;
        public const double HalfPi = 1.5707963267948966;
    }
}
