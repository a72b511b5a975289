/*
 * Measures text with GDI+ and converts between pixel and character-based column widths. Each call
 * first turns an ExcelFont into a GDI+ font and hands back an IDisposable that owns it. That font
 * is found by name, then as generic sans-serif, then among .ttf resources embedded in the entry
 * assembly. Measuring runs on a 1x1 bitmap at 96 DPI in pixel units. TextMeasurerContext keeps one
 * graphics object and caches fonts per ExcelFont, so repeated measurements skip rebuilding fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.InteropServices;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Internal helper class that measures the text using GDI+.
    /// </summary>
    internal static class TextMeasurer
	{
		/// <summary>
		/// The widest of these digits sets the max digit width used by the column width formulas;
		/// the single space gives the whitespace width.
		/// </summary>
		private readonly static IEnumerable<char> digits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
		private readonly static IEnumerable<char> whitespace = new char[] { ' ' };

		#region Measure

		/// <summary>
		/// Builds and disposes a GDI+ font on every call; TextMeasurerContext reuses fonts instead.
		/// </summary>
		public static SizeF Measure(string text, ExcelFont font, Graphics g)
		{
			using (CreateGdiFont(font, out var gdiFont))
				return Measure(text, gdiFont, g);
		}

		private static SizeF Measure(string text, System.Drawing.Font gdiFont, Graphics g)
		{
			return g.MeasureString(text, gdiFont);
		}

		public static SizeF Measure(string text, ExcelFont font, Graphics g, SizeF layoutArea, out int linesFilled)
		{
			using (CreateGdiFont(font, out var gdiFont))
				return Measure(text, gdiFont, g, layoutArea, out linesFilled);
		}

		private static SizeF Measure(string text, System.Drawing.Font gdiFont, Graphics g, SizeF layoutArea, out int linesFilled)
		{
			// LineLimit counts only whole lines that fit in layoutArea, and MeasureTrailingSpaces
			// includes trailing spaces in the width.
			using (var format = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces))
				return g.MeasureString(text, gdiFont, layoutArea, format, out _, out linesFilled);
		}

		#endregion

		/// <summary>
		/// The caller must dispose the returned object, which frees both the bitmap and g; g stays
		/// valid only until then.
		/// </summary>
		public static IDisposable CreateMeasureGraphics(out Graphics g)
		{
			var image = new Bitmap(1, 1);
			image.SetResolution(96f, 96f);
			g = Graphics.FromImage(image);
			g.PageUnit = GraphicsUnit.Pixel;
			return new Disposer<KeyValuePair<Image, Graphics>>(
				imageGraphicsPair => {
					imageGraphicsPair.Key.Dispose();
					imageGraphicsPair.Value.Dispose();
				},
				new KeyValuePair<Image, Graphics>(image, g));
		}

		#region Cell width utilities

		public static int CalculateColumnWidth(int pixels, ExcelFont normalStyleFont)
		{
			return CalculateColumnWidth(pixels, GetMaxDigitWidth(normalStyleFont));
		}

		/// <summary>
		/// Rounds the pixel count to two-decimal characters, adds 5 pixels of padding, and scales
		/// by 256. Example with pixels 64 and max digit width 7: the char count is 8.43,
		/// (8.43*7+5)*256/7 = 2340.9, and truncation gives 2340.
		/// </summary>
		private static int CalculateColumnWidth(int pixels, double maxDigitWidth)
		{
			return (int)Math.Truncate((CalculateCharCount(pixels, maxDigitWidth) * maxDigitWidth + 5) * 256 / maxDigitWidth);
		}

		/// <summary>
		/// Inverse of CalculateColumnWidth. Example with width 2340 and max digit width 7: 128/7
		/// truncates to 18, (2340+18)*7/256 = 64.48, which truncates to 64; adding columnOffset 0
		/// gives back 64 pixels.
		/// </summary>
		public static int CalculatePixels(int width, double maxDigitWidth, int columnOffset)
		{
			return (int) Math.Truncate((((width + (int)Math.Truncate(((double)128) / maxDigitWidth)) * maxDigitWidth) / 256)) + columnOffset;
		}

		private static double CalculateCharCount(int pixels, double maxDigitWidth)
		{
			// (pixels - 5) * 100 is integer math, but dividing by the double gives a fractional
			// result; adding 0.5 before truncating rounds to two decimals.
			return Math.Truncate(((pixels - 5) * 100 / maxDigitWidth + 0.5)) / 100;
		}

		#endregion

		#region Create GDI+ Font

		/// <summary>
		/// Throws ArgumentException when no fallback yields the family. The returned disposer owns
		/// the family, the font and any memory font collection and pinned buffers, so gdiFont must
		/// not be used after disposing it.
		/// </summary>
		private static IDisposable CreateGdiFont(ExcelFont font, out System.Drawing.Font gdiFont)
		{
			FontFamily gdiFontFamily = null;
			PrivateFontCollection memoryFontCollection = null;
			List<GCHandle> memoryFontHandles = null;

			try
			{
				gdiFontFamily = new FontFamily(font.Name);
			}
			catch (ArgumentException)
			{
				try
				{
					gdiFontFamily = new FontFamily(GenericFontFamilies.SansSerif);
				}
				catch
				{
					// In .NET Core on Linux such fonts cannot be found.
					// Use memory fonts instead.
					var privateFontCollection = memoryFontCollection = new PrivateFontCollection();
					{
						var handles = memoryFontHandles = new List<GCHandle>();

						try
						{
							var assembly = Assembly.GetEntryAssembly();
							foreach (var resourceName in assembly.GetManifestResourceNames())
								if (resourceName.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase))
								{
									var stream = assembly.GetManifestResourceStream(resourceName);
									var data = new byte[stream.Length];

									// Stream.Read may return fewer bytes than asked for, so
									// reading repeats until the buffer is full.
									for (int i = 0; i < data.Length;)
										i += stream.Read(data, i, data.Length - i);

									AddMemoryFont(data, handles, privateFontCollection);
								}

							foreach (var family in privateFontCollection.Families)
								if (family.Name == font.Name)
								{
									gdiFontFamily = family;
									break;
								}

							if (gdiFontFamily == null)
								throw new ArgumentException($"Font '{font.Name}' cannot be found.");
						}
						finally
						{
							// On failure the collection and the pinned handles are released at once;
							// otherwise they live as long as the returned font.
							if (gdiFontFamily == null)
							{
								privateFontCollection.Dispose();
								FreeMemoryFont(handles);
								memoryFontCollection = null;
								memoryFontHandles = null;
							}
						}
					}
				}
			}

			// A family may lack the requested style, so measuring then uses Regular instead of
			// failing in the Font constructor.
			var gdiFontStyle = GetFontStyle(font);
			// Run if we didn't find the gdiFontFamily.Name + gdiFontStyle combination.
			// Instead, fetch regular font from fonts info accordingly and use it for measuring.
			if (!gdiFontFamily.IsStyleAvailable(gdiFontStyle))
				gdiFontStyle = FontStyle.Regular;

			// Size is divided by 20, so a Size of 220 gives an 11-point font.
			gdiFont = new System.Drawing.Font(gdiFontFamily, font.Size / 20f, gdiFontStyle);
			return new Disposer<KeyValuePair<FontFamily, System.Drawing.Font>>(
				familyFontPair => {
					familyFontPair.Key.Dispose();
					familyFontPair.Value.Dispose();
					memoryFontCollection?.Dispose();
					if (memoryFontHandles != null)
						FreeMemoryFont(memoryFontHandles);
				},
				new KeyValuePair<FontFamily, System.Drawing.Font>(gdiFontFamily, gdiFont));
		}

		/// <summary>
		/// The buffer stays pinned until FreeMemoryFont, because the collection reads from its
		/// address and the buffer must not move while in use.
		/// </summary>
		private static void AddMemoryFont(byte[] data, List<GCHandle> handles, PrivateFontCollection privateFontCollection)
		{
			// Prevent GC from relocating it.
			// https://github.com/dotnet/runtime/issues/12719
			var dataHandle = GCHandle.Alloc(data, GCHandleType.Pinned);
			handles.Add(dataHandle);

			privateFontCollection.AddMemoryFont(dataHandle.AddrOfPinnedObject(), data.Length);
		}

		private static void FreeMemoryFont(List<GCHandle> handles)
		{
			// Free fonts' data array handles.
			foreach (var handle in handles)
				handle.Free();
		}

		/// <summary>
		/// Weight above 550 counts as bold: 700 gives Bold, while 400 and 550 stay Regular.
		/// </summary>
		private static FontStyle GetFontStyle(ExcelFont font)
		{
			// Measure by using a regular font (400) - see ExcelFont.Weight docs.
			var fontStyle = font.Weight > 550 ? FontStyle.Bold : FontStyle.Regular;

			if (font.Italic)
				fontStyle |= FontStyle.Italic;

			if (font.Strikeout)
				fontStyle |= FontStyle.Strikeout;

			if (font.UnderlineStyle != UnderlineStyle.None)
				fontStyle |= FontStyle.Underline;

			return fontStyle;
		}

		#endregion

		#region Max Character Width

		public static float GetWhitespaceWidth(ExcelFont normalStyleFont) 
			=> GetMaxCharacterWidth(normalStyleFont, TextMeasurer.whitespace);

		/// <summary>
		/// Truncated to whole pixels, as the column width formulas expect.
		/// </summary>
		public static int GetMaxDigitWidth(ExcelFont normalStyleFont) 
			=> (int)Math.Truncate(GetMaxCharacterWidth(normalStyleFont, TextMeasurer.digits));

		private static float GetMaxCharacterWidth(ExcelFont normalStyleFont, IEnumerable<char> chars)
		{
			using (CreateGdiFont(normalStyleFont, out var gdiFont))
				return GetMaxCharacterWidth(gdiFont, chars);
		}

		/// <summary>
		/// Each character is measured followed by "M", and the width of "M" alone is subtracted.
		/// This removes what every measurement shares, such as the padding MeasureString adds.
		/// </summary>
		private static float GetMaxCharacterWidth(System.Drawing.Font normalStyleFont, IEnumerable<char> chars)
		{
			using (CreateMeasureGraphics(out var g))
			{
				var max = 0f;

				foreach (char ch in chars)
				{
					var characterWidth = g.MeasureString(ch + "M", normalStyleFont).Width;

					if (characterWidth > max)
						max = characterWidth;
				}

				return max - g.MeasureString("M", normalStyleFont).Width;
			}
		}

		#endregion

		/// <summary>
		/// Each distinct ExcelFont gets one GDI+ font, kept until Dispose; lookups rely on
		/// ExcelFont equality.
		/// </summary>
		internal class TextMeasurerContext : IDisposable
		{
			readonly Graphics graphics;

			readonly IDictionary<ExcelFont, Tuple<IDisposable, System.Drawing.Font>> fontCache =
				new Dictionary<ExcelFont, Tuple<IDisposable, System.Drawing.Font>>();

			#region Constructor

			public TextMeasurerContext()
			{
				CreateMeasureGraphics(out graphics);
			}

			#endregion

			#region Measure

			/// <summary>
			/// The SizeF result is truncated to whole pixels by ToSize.
			/// </summary>
			public System.Drawing.Size Measure(string text, ExcelFont font, bool forceGdiPlus = false)
			{
				var gdiFont = GetGdiFont(font);
				return TextMeasurer.Measure(text, gdiFont, graphics).ToSize();
			}

			public System.Drawing.Size Measure(string text, ExcelFont font, System.Drawing.SizeF layoutArea, out int linesFilled)
			{
				var gdiFont = GetGdiFont(font);
				return TextMeasurer.Measure(text, gdiFont, graphics, layoutArea, out linesFilled).ToSize();
			}

			#endregion

			private System.Drawing.Font GetGdiFont(ExcelFont excelFont)
			{
				if(fontCache.TryGetValue(excelFont, out var cachedFont))
					return cachedFont.Item2;

				var font = CreateGdiFont(excelFont, out var gdiFont);
				// The disposer is stored next to the font so Dispose can free the family, font and
				// any memory font data together.
				fontCache[excelFont] = Tuple.Create(font, gdiFont);
				return gdiFont;
			}

			#region IDisposable Implementation

			/// <summary>
			/// Disposing cached entries releases every GDI+ font this context created; the fonts
			/// must not be used afterwards.
			/// </summary>
			public void Dispose()
			{
				graphics?.Dispose();
				foreach (var font in fontCache)
					font.Value?.Item1.Dispose();
			}

			#endregion
		}
	}
}
