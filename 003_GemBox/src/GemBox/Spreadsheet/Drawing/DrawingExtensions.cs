/*
 * Converts a DrawingML color name into the spreadsheet theme color index it stands for. The
 * conversion is a single extension method on ColorDataName.
 */
using System;
using GemBox.DrawingML;
using GemBox.Spreadsheet.Styles;

namespace GemBox.Spreadsheet.Drawing
{
	internal static class DrawingExtensions
	{
		/// <summary>
		/// Several names share one index. ThemeStyle resolves to Accent1, Background1 and
		/// Background2 resolve to Light1 and Light2, and Text1 and Text2 resolve to Dark1 and
		/// Dark2. For example, ThemeBackground2 yields Light2. Any name not listed throws
		/// NotSupportedException.
		/// </summary>
		public static ThemeColorIndex ToThemeColorIndex(this ColorDataName name) => name switch
		{
			ColorDataName.ThemeStyle => ThemeColorIndex.Accent1,
			ColorDataName.ThemeDark1 => ThemeColorIndex.Dark1,
			ColorDataName.ThemeLight1 => ThemeColorIndex.Light1,
			ColorDataName.ThemeDark2 => ThemeColorIndex.Dark2,
			ColorDataName.ThemeLight2 => ThemeColorIndex.Light2,
			ColorDataName.ThemeAccent1 => ThemeColorIndex.Accent1,
			ColorDataName.ThemeAccent2 => ThemeColorIndex.Accent2,
			ColorDataName.ThemeAccent3 => ThemeColorIndex.Accent3,
			ColorDataName.ThemeAccent4 => ThemeColorIndex.Accent4,
			ColorDataName.ThemeAccent5 => ThemeColorIndex.Accent5,
			ColorDataName.ThemeAccent6 => ThemeColorIndex.Accent6,
			ColorDataName.ThemeHyperlink => ThemeColorIndex.Hyperlink,
			ColorDataName.ThemeFollowedHyperlink => ThemeColorIndex.FollowedHyperlink,
			ColorDataName.ThemeBackground1 => ThemeColorIndex.Light1,
			ColorDataName.ThemeText1 => ThemeColorIndex.Dark1,
			ColorDataName.ThemeBackground2 => ThemeColorIndex.Light2,
			ColorDataName.ThemeText2 => ThemeColorIndex.Dark2,
			_ => throw new NotSupportedException($"Color name '{name}' is not supported.")
		};
	}
}
