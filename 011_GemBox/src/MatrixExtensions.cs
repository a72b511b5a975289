using System;
using System.Diagnostics;

internal static class MatrixExtensions {

	/// <summary>
	/// Gets the memory that backs the entire pixel data.
	/// </summary>
	/// <typeparam name="T">The type of pixels.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	public static PixelMemory<T> AsBuffer<T>(this ImageBuffer<T> pixelData) where T : struct {
		Guard.NotNull(pixelData, "pixelData");
		return pixelData.Backend.Memory;
	}

	/// <summary>
	/// Gets the rectangle that surrounds the entire pixel data.
	/// </summary>
	/// <typeparam name="T">The type of pixels.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	internal static BoxRect GetClipBounds<T>(this ImageBuffer<T> pixelData) where T : struct {
		return new BoxRect(0, 0, pixelData.GetWidth(), pixelData.GetHeight());
	}

	/// <summary>
	/// Gets the <see cref="PixelRegion{T}"/> for the given <paramref name="rectangle"/>.
	/// </summary>
	/// <typeparam name="T">The pixel type.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	/// <param name="rectangle">The <see cref="BoxRect"/> structure that
	/// specifies the portion of the bitmap object to retrieve.</param>
	internal static PixelRegion<T> GetRegion<T>(this ImageBuffer<T> pixelData, BoxRect rectangle) where T : unmanaged {
		return new PixelRegion<T>(pixelData, rectangle);
	}

	/// <summary>
	/// Gets the <see cref="PixelRegion{T}"/> for the given rectangular area.
	/// </summary>
	/// <typeparam name="T">The pixel type.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	/// <param name="x">The x-coordinate of the upper-left corner of the rectangular area to retrieve.</param>
	/// <param name="y">The y-coordinate of the upper-left corner of the rectangular area to retrieve.</param>
	/// <param name="width">The width of the rectangular area to retrieve.</param>
	/// <param name="height">The height of the rectangular area to retrieve.</param>
	internal static PixelRegion<T> GetRegion<T>(this ImageBuffer<T> pixelData, int x, int y, int width, int height) where T : unmanaged {
		return new PixelRegion<T>(pixelData, new BoxRect(x, y, width, height));
	}

	/// <summary>
	/// Gets the <see cref="PixelRegion{T}"/> for the entire pixel data.
	/// </summary>
	/// <typeparam name="T">The pixel type.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	internal static PixelRegion<T> GetRegion<T>(this ImageBuffer<T> pixelData) where T : unmanaged {
		return new PixelRegion<T>(pixelData);
	}

	/// <summary>
	/// Returns the dimensions of this instance as <see cref="BoxSize"/>.
	/// </summary>
	/// <typeparam name="T">The type of pixel.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	internal static BoxSize GetSize<T>(this ImageBuffer<T> pixelData) where T : struct {
		return new BoxSize(pixelData.GetWidth(), pixelData.GetHeight());
	}

	/// <summary>
	/// Returns the rectangle that surrounds the entire pixel data.
	/// </summary>
	/// <typeparam name="T">The type of pixel.</typeparam>
	/// <param name="pixelData">The pixel data.</param>
	internal static BoxRect GetFullBounds<T>(this ImageBuffer<T> pixelData) where T : struct {
		return new BoxRect(0, 0, pixelData.GetWidth(), pixelData.GetHeight());
	}

	/// <summary>
	/// This check is compiled only in DEBUG builds, and calls to it vanish otherwise. Example: x
	/// 10, destX 20, width 5 passes because 20 is not below 15.
	/// </summary>
	[Conditional("DEBUG")]
	private static void VerifyCopyArguments<T>(ImageBuffer<T> pixelData, int x, int destX, int width) where T : struct {
		int sourceX = Math.Min(x, destX);
		int destLast = Math.Max(x, destX);

		// The later start must lie past the earlier span and leave room for width pixels before
		// the row end.
		if (destLast < sourceX + width || destLast > pixelData.GetWidth() - width)
			throw new InvalidOperationException(StringTable.Get(-1060742247));
	}
}
