/// <summary>
/// Extension that hands back a standalone copy of a rendered bitmap so the render target's graphics
/// handle can be freed early.
/// </summary>
internal static class BitmapSourceExtensions {
	#region P/Invoke

	[System.Runtime.InteropServices.DllImport("User32", EntryPoint = "GetGuiResources")]
	private static extern int GetGuiResources(nint process, int flags);
	#endregion
	private static readonly System.Diagnostics.Process CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
	private static readonly System.Reflection.FieldInfo RenderTargetHandleField = typeof(System.Windows.Media.Imaging.RenderTargetBitmap).GetField(ResourceStrings.ResolveString(1898191089), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

	public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(this System.Windows.Media.Imaging.RenderTargetBitmap bitmap) {
		#region Dispose
		// Copies content from the RenderTargetBitmap into a new bitmap, so that the resources held by the RenderTargetBitmap can be released immediately.
		if (GetGuiResources(CurrentProcess.Handle, 0) < 9000) {
			return bitmap;
		}

		// Copy pixels.
		var pixelFormat = bitmap.Format;
		var pixelWidth = bitmap.PixelWidth;
		var stride = PixelFormatExtensions.ComputeStride(pixelFormat.BitsPerPixel, pixelWidth);
		var pixelHeight = bitmap.PixelHeight;
		// Buffer size is stride times height; for example 100 pixels at 32 bits per pixel gives a
		// 400 byte stride and 40000 bytes for 100 rows.
		var pixels = new byte[stride * pixelHeight];
		bitmap.CopyPixels(pixels, stride, 0);

		// Create a bitmap with the copied pixels.
		var copy = System.Windows.Media.Imaging.BitmapSource.Create(pixelWidth, pixelHeight, bitmap.DpiX, bitmap.DpiY,
			pixelFormat, bitmap.Palette, pixels, stride);

		// Dispose RenderTargetBitmap resources.
		var disposable = RenderTargetHandleField?.GetValue(bitmap) as System.IDisposable;
		// If the private handle field is not found or holds no disposable, the copy is still
		// returned and the original keeps its resources.
		if (disposable == null) {
			return copy;
		}

		disposable.Dispose();

		#endregion

		return copy;
	}
}
