/*
 * Supplies three system colors, falling back to fixed ARGB constants when the platform's system
 * colors cannot be read. A static constructor checks availability once and caches the answer, and
 * each getter then picks the live or the fallback color.
 */
using System;
using System.Drawing;

namespace GemBox.Spreadsheet.Styles
{
	/// <summary>
	/// Helper for system colors with fallback values.
	/// </summary>
	internal static class DrawingHelper
	{
		static readonly bool HasSystemColors;

		/// <summary>
		/// A probe that throws counts as having no system colors, so the getters return their
		/// constants instead of the type failing to initialize.
		/// </summary>
		static DrawingHelper()
		{
			try
			{
				HasSystemColors = HasSystemColorsCore();
			}
			catch (Exception) { HasSystemColors = false; }
		}

		static bool HasSystemColorsCore() =>
			!SystemColors.WindowText.IsEmpty;

		static Color WindowText => SystemColors.WindowText;
		static Color Window => SystemColors.Window;
		static Color InfoText => SystemColors.InfoText;

		public static Color SystemColorsWindowText =>
			HasSystemColors ? WindowText : Color.FromArgb(unchecked((int)0xff000000));

		public static Color SystemColorsWindow =>
			HasSystemColors ? Window : Color.FromArgb(unchecked((int)0xffffffff));

		public static Color SystemColorsInfoText =>
			HasSystemColors ? InfoText : Color.FromArgb(unchecked((int)0xff000000));
	}
}
