/*
 * Copies a rendered WPF bitmap into a new bitmap once the process's GDI object count reaches 9000,
 * then releases the original's private image through reflection. Below that count, the original
 * bitmap is returned unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;


static class RenderTargetBitmapExtensions
{
	[DllImport("User32", CharSet = CharSet.Unicode)]
	private static extern int GetGuiResources(IntPtr hProcess, int uiFlags);
	private static readonly Process s_process = Process.GetCurrentProcess();

	private static readonly FieldInfo s_imageField = typeof(RenderTargetBitmap).GetField("_image", BindingFlags.NonPublic | BindingFlags.Instance);

	public static BitmapSource ToStandaloneBitmap(this RenderTargetBitmap bitmap)
	{
		// A flag of 0 asks for the number of GDI objects this process holds.
		if (GetGuiResources(s_process.Handle, 0) >= 9000)
		{
			var format = bitmap.Format;

			int pixelWidth, bytesPerRow;
			pixelWidth = bitmap.PixelWidth;
			// The row stride comes from bits per pixel times width, so CopyPixels and Create agree
			// on row layout.
			bytesPerRow = PixelFormatExtensions.ComputeRowBytes(format.BitsPerPixel, pixelWidth);

			int pixelHeight = bitmap.PixelHeight;
			var pixels = new byte[bytesPerRow * pixelHeight];

			bitmap.CopyPixels(pixels, bytesPerRow, 0);

			var newBitmap = BitmapSource.Create(pixelWidth, pixelHeight, bitmap.DpiX, bitmap.DpiY, format, bitmap.Palette, pixels, bytesPerRow);

			// If the private field is missing or not disposable, the copy is still returned and
			// the source is left alive.
			if (s_imageField?.GetValue(bitmap) is not IDisposable imageField)
				return newBitmap;

			imageField.Dispose();
			return newBitmap;
		}

		return bitmap;
	}
}
