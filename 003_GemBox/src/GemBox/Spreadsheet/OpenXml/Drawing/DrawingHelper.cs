/*
 * Converts between degrees and angle units of 60000ths of a degree, using NaN and null for absent
 * values.
 */
using System;
using GemBox.Spreadsheet.Formatting;

namespace GemBox.Spreadsheet.OpenXml.Drawing;

internal static class DrawingHelper
{
	public static double AngleToDegrees(int? value) => (value != null) ? (value.Value / 60000.0) : Double.NaN;

	/// <summary>
	/// The result is reduced modulo a full turn, so 450 degrees gives 5400000.
	/// </summary>
	public static int? AngleFromDegrees(double value) => !Double.IsNaN(value) ? (int)Math.Round(value * 60000.0) % (360 * 60000) : null;
}
