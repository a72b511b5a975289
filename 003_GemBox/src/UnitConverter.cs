/*
 * Converts points to and from English Metric Units, and 16.16 fixed-point numbers to doubles.
 */
using System;

internal sealed class UnitConverter {
	public UnitConverter() { }

	public static int EmuPerPixel = 9525;

	public static int EmuPerPoint = 12700;

	/// <summary>
	/// Rounds to the nearest EMU: 1.5 points give 19050.
	/// </summary>
	public static int PointsToEmu(double points) => (int)Math.Round(EmuPerPoint * points);

	public static double EmuToPoints(long emu) => emu / (double)EmuPerPoint;

	/// <summary>
	/// The high 16 bits, shifted arithmetically so the sign holds, are the whole part; the low 16
	/// bits are the fraction. 0x00018000 gives 1.5.
	/// </summary>
	public static double FixedToDouble(int value) {
		var left = value >> 16;
		var right = value & 65535;
		return left + right / 65536.0;
	}
}
