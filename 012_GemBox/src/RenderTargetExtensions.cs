using System;
using System.Linq.Expressions;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;

static class RenderTargetExtensions
{
	[DllImport("User32", EntryPoint = "GetGuiResources", SetLastError = false)]
	private static extern int GetGuiResources(IntPtr process, int flags);

	static readonly Process CurrentProcess = Process.GetCurrentProcess();
	static readonly System.Reflection.FieldInfo? DisposableField = typeof(RenderTargetBitmap).GetField(StringResources.GetString(1104276369), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	public static BitmapSource ToBitmapSource(this RenderTargetBitmap bitmap)
    {
		// Flag 0 asks for the process's GDI object count. Below 9000, the bitmap is returned
		// unchanged.
		if (GetGuiResources(CurrentProcess.Handle, 0) < 9000)
			return bitmap;

		PixelFormat format = bitmap.Format;
		int width = bitmap.PixelWidth;
		int stride = ImageMath.GetStride(format.BitsPerPixel, width);
		int height = bitmap.PixelHeight;

		// The whole image is copied at the computed stride, so the new BitmapSource no longer
		// reads from the original.
		byte[] pixels = new byte[stride * height];
		bitmap.CopyPixels(pixels, stride, 0);
		BitmapSource copy = BitmapSource.Create(width, height, bitmap.DpiX, bitmap.DpiY, format, bitmap.Palette, pixels, stride);

		// If the nonpublic field was not found or holds no IDisposable, the copy is returned
		// without disposing anything.
		if (DisposableField?.GetValue(bitmap) is not IDisposable disposable)
			return copy;

		disposable.Dispose();
		return copy;
	}
}
