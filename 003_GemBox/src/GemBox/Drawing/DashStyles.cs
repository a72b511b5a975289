/*
 * Holds fixed dash pattern tables indexed by integer codes for borders, underlines and line
 * formats, plus the shared Solid and Empty styles. FromLineFormatDataDashType picks a preset or
 * its DrawingML-adjusted copy depending on line cap, or wraps caller-supplied dashes instead.
 */
using System;

namespace GemBox.Drawing {

	internal static class DashStyles {

		/// <summary>
		/// A zero-length dash followed by a gap of one, used by the first two BorderStyle entries
		/// and the first Underline entry.
		/// </summary>
		private static readonly DashStyle Empty = new DashStyle(new double[] { 0, 1 }, 0);

		/// <summary>
		/// The default struct has null dashes and zero offset, so IsSolid is true.
		/// </summary>
		public static readonly DashStyle Solid = new DashStyle();


		public static readonly DashStyle[] BorderStyle = {
			Empty,
			Empty,
			Solid,
			new DashStyle(new double[] {  1,  1 }, 0),
			new DashStyle(new double[] {  5,  1 }, 0),
			new DashStyle(new double[] {  3,  3 }, 0),
			new DashStyle(new double[] { 10,  4,  4,  4 }, 0),
			new DashStyle(new double[] { 10,  4,  4,  4,  4,  4 }, 0),
			Solid
		};

		public static readonly DashStyle[] Underline = {
			Empty,
			Solid,
			Solid,
			new DashStyle(new double[] {  2,  2 }, 0),
			new DashStyle(new double[] {  8,  4 }, 0),
			new DashStyle(new double[] {  8,  2,  2,  2 }, 0),
			new DashStyle(new double[] {  6,  2,  2,  2,  2,  2 }, 0),
			Solid,
		};

		private static readonly DashStyle[] LineFormatDataDashType = {
			Solid,                                         // Solid
			new DashStyle(new double[] {  1,  3 }, 0),     // Dot
			new DashStyle(new double[] {  4,  3 }, 0),     // Dash
			new DashStyle(new double[] {  4,  3,  1,  3 }, 0),    // DashDot
			new DashStyle(new double[] {  8,  3 }, 0),     // LongDash
			new DashStyle(new double[] {  8,  3,  1,  3 }, 0),    // LongDashDot
			new DashStyle(new double[] {  8,  3,  1,  3,  1,  3 }, 0),   // LongDashDotDot
			new DashStyle(new double[] {  1,  1 }, 0),     // SquareDot
			new DashStyle(new double[] {  3,  1 }, 0),     // RoundDot
			new DashStyle(new double[] {  3,  1,  1,  1 }, 0),    // DashDotGEL
			new DashStyle(new double[] {  3,  1,  1,  1,  1,  1 }, 0)   // LongDashDotDotGEL
		};

		/// <summary>
		/// Static initializers run in textual order, so this must stay below
		/// LineFormatDataDashType; each entry is adjusted once through ToDrawingML.
		/// </summary>
		private static readonly DashStyle[] LineFormatDataDashTypeNotFlatCap =
			Array.ConvertAll(LineFormatDataDashType, dashStyle => dashStyle.ToDrawingML());

		/// <summary>
		/// An index outside the table throws IndexOutOfRangeException. Presets use the adjusted
		/// table for any cap other than Flat, while custom dashes are adjusted only for Round and
		/// are otherwise stored without copying.
		/// </summary>
		public static DashStyle FromLineFormatDataDashType(int lineFormatDataDashType, double[]? customDashes, PenLineCap lineCap) {

			if (customDashes == null) {

				return (lineCap == PenLineCap.Flat ? LineFormatDataDashType : LineFormatDataDashTypeNotFlatCap)
					[lineFormatDataDashType];

			} else {

				return lineCap == PenLineCap.Round
					? new DashStyle(customDashes, 0).ToDrawingML()
					: new DashStyle(customDashes, 0);
			}
		}
	}
}
