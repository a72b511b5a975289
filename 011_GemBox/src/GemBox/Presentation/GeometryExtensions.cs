/*
 * Turns a LoadResult's two values, taken by the same pair of calls, into either a ColorInfo
 * holding them directly or a QuantizerOptions that puts a zero origin in front of them.
 */
#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    internal static class GeometryExtensions
    {
        public static ColorInfo ToPoint(this LoadResult result)
        {
            return new ColorInfo(result.__n016a5e300493dbba09a53738(), result.__ncfd00e9198a1a406478547a0());
        }

        public static QuantizerOptions ToRectangle(this LoadResult result)
        {
            return new QuantizerOptions(0, 0, result.__n016a5e300493dbba09a53738(), result.__ncfd00e9198a1a406478547a0());
        }
    }
}
