/*
 * Probes once, in the static constructor, whether System.Drawing loads and whether it can measure
 * text on a 1×1 bitmap; a missing assembly or any exception during the probe leaves the flag
 * false.
 */
using System.Drawing;
using System.IO;

namespace GemBox.Drawing {
	internal static class GdiPlusInterop {

		public static readonly bool HasGdiPlus;
		
		public static readonly bool CanUseGdiPlus;
		
		static GdiPlusInterop() {
			
			try {
				HasGdiPlus = HasGdiPlusCore();
			} catch (FileNotFoundException) {
				HasGdiPlus = false;
			}

			try {
				CanUseGdiPlus = HasGdiPlus && GetCanUseGdiPlusCore();
			} catch {
				CanUseGdiPlus = false;
			}
		}

		/// <summary>
		/// Keeping the type reference in its own method lets a missing assembly surface as the
		/// FileNotFoundException caught above.
		/// </summary>
		private static bool HasGdiPlusCore() => typeof(System.Drawing.Graphics) != null;

		private static bool GetCanUseGdiPlusCore() {

			using (var bitmap = new System.Drawing.Bitmap(1, 1)) {

				using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) {

					using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10)) {

						System.Drawing.SizeF measured = graphics.MeasureString("A", font);
						return measured.Width > 0;
					}
				}
			}
		}
	}
}
