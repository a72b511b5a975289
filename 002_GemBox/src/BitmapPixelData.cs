/// <summary>
/// Turns a System.Drawing.Bitmap into one int array per color component and passes them to the
/// FrameSet base. The base also receives the width, height, component count, bits per component and
/// flags. FromObject is the entry point, and the private constructor derives every base argument
/// from the bitmap's PixelFormat and pixels. Formats outside the eight listed ones throw
/// ArgumentOutOfRangeException. C# evaluates arguments left to right, so that throw from
/// GetComponentCount comes before any pixel is read.
/// </summary>
internal sealed class BitmapPixelData : FrameSet {
	private BitmapPixelData(global::System.Drawing.Bitmap bitmap)
		: base(bitmap.Width, bitmap.Height, GetComponentCount(bitmap.PixelFormat), GetBitsPerComponent(bitmap.PixelFormat), GetComponentFlags(bitmap.PixelFormat), ReadComponents(bitmap)) {
	}

	/// <summary>
	/// Returns null for anything that is not a Bitmap, including a null value.
	/// </summary>
	internal static ArrayStorage FromObject(object value) {
		global::System.Drawing.Bitmap bitmap = value as global::System.Drawing.Bitmap;
		if ((object)bitmap != null) {
			return new BitmapPixelData(bitmap);
		}
		return null;
	}

	/// <summary>
	/// Alpha is not counted: the ARGB formats give 3 like the RGB ones, and every indexed or
	/// grayscale format gives 1.
	/// </summary>
	private static int GetComponentCount(global::System.Drawing.Imaging.PixelFormat format) {
		switch (format) {
		case global::System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
		case global::System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
		case global::System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
		case global::System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
			return 1;
		case global::System.Drawing.Imaging.PixelFormat.Format24bppRgb:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppRgb:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppArgb:
			return 3;
		default:
			throw new global::System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898367696));
		}
	}

	/// <summary>
	/// Every supported format yields 8, whatever the bitmap's own depth, matching the byte-sized
	/// Color channels that ReadComponents stores.
	/// </summary>
	private static int GetBitsPerComponent(global::System.Drawing.Imaging.PixelFormat format) {
		switch (format) {
		case global::System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
		case global::System.Drawing.Imaging.PixelFormat.Format24bppRgb:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppRgb:
		case global::System.Drawing.Imaging.PixelFormat.Format32bppArgb:
			return 8;
		case global::System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
			return 8;
		case global::System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
			return 8;
		case global::System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
			return 8;
		default:
			throw new global::System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898367691));
		}
	}

	private static bool[] GetComponentFlags(global::System.Drawing.Imaging.PixelFormat format) {
		// One false flag per component, e.g. three for Format24bppRgb.
		return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Repeat(element: false, GetComponentCount(format)));
	}

	private static int[][] ReadComponents(global::System.Drawing.Bitmap bitmap) {
		int width = bitmap.Width;
		int height = bitmap.Height;
		int componentCount = GetComponentCount(bitmap.PixelFormat);
		int[][] components = new int[componentCount][];
		// Planar layout: each component gets its own width*height array.
		for (int j = 0; j < componentCount; j++) {
			components[j] = new int[width * height];
		}
		int y = 0;
		int pixelIndex = 0;
		for (; y < height; y++) {
			int x = 0;
			while (x < width) {
				global::System.Drawing.Color pixel = bitmap.GetPixel(x, y);
				for (int i = 0; i < componentCount; i++) {
					// Component 0 takes red, 1 green and 2 blue, so a one-component format keeps
					// only red. Pixels are stored row by row, so in a bitmap 4 pixels wide, pixel
					// (1,2) lands at index 9.
					components[i][pixelIndex] = ((i != 0) ? ((i != 1) ? pixel.B : pixel.G) : pixel.R);
				}
				x++;
				pixelIndex++;
			}
		}
		return components;
	}
}
