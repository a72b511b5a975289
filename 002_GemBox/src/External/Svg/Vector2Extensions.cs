/*
 * Formats a Vector2 as SVG text: invariant-culture X, a comma, then Y.
 */
namespace External.Svg
{
	using System.Globalization;
	using System.Numerics;

	internal static class Vector2Extensions
	{
		public static string ToSvgString(this Vector2 p) => p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture);
	}
}
