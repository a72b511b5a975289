/*
 * Font weight flags with one bit per value. The keywords use bits 0 to 3, and the numeric weights
 * W100 to W900 use bits 8 to 16.
 */
using System;
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[Flags]
	[TypeConverter(typeof(SvgFontWeightConverter))]
	internal enum SvgFontWeight
	{
		Inherit = 0,
		Normal = 1,
		Bold = 1 << 1,
		Bolder = 1 << 2,
		Lighter = 1 << 3,
		W100 = 1 << 8,
		W200 = 1 << 9,
		W300 = 1 << 10,
		W400 = 1 << 11,
		W500 = 1 << 12,
		W600 = 1 << 13,
		W700 = 1 << 14,
		W800 = 1 << 15,
		W900 = 1 << 16,
		/// <summary>
		/// All leaves out Bolder and Lighter, so it contains no relative weight.
		/// </summary>
		All = Normal | Bold | W100 | W200 | W300 | W400 | W500 | W600 | W700 | W800 | W900
	}
}
