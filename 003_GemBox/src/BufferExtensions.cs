/// <summary>
/// Extension helpers on PixelBuffer2&lt;T&gt;: return its storage, build its size or a rectangle at
/// 0, 0 from cfjy() and cfka(), and wrap the whole buffer or a given rectangle in a
/// MatrixView&lt;T&gt;.
/// </summary>
internal static class BufferExtensions
{
	public static amw<T> GetStorage<T>(this PixelBuffer2<T> matrix) where T : struct
	{
		Guard.NotNull(matrix, StringTable.GetLabel(-535581164));
		return matrix.delb.deen;
	}

	internal static RenderOptions GetBounds<T>(this PixelBuffer2<T> matrix) where T : struct
	{
		return new RenderOptions(0, 0, matrix.cfjy(), matrix.cfka());
	}

	internal static MatrixView<T> Wrap<T>(this PixelBuffer2<T> matrix, RenderOptions rect) where T : unmanaged
	{
		return new MatrixView<T>(matrix, rect);
	}

	/// <summary>
	/// The four edges go into RenderOptions in the order left, top, right, bottom.
	/// </summary>
	internal static MatrixView<T> Wrap<T>(this PixelBuffer2<T> matrix, int left, int top, int right, int bottom) where T : unmanaged
	{
		return new MatrixView<T>(matrix, new RenderOptions(left, top, right, bottom));
	}

	internal static MatrixView<T> Wrap<T>(this PixelBuffer2<T> matrix) where T : unmanaged
	{
		return new MatrixView<T>(matrix);
	}

	internal static Header GetSize<T>(this PixelBuffer2<T> matrix) where T : struct
	{
		return new Header(matrix.cfjy(), matrix.cfka());
	}

	/// <summary>
	/// Builds the same rectangle as GetBounds.
	/// </summary>
	internal static RenderOptions GetRectangle<T>(this PixelBuffer2<T> matrix) where T : struct
	{
		return new RenderOptions(0, 0, matrix.cfjy(), matrix.cfka());
	}
}
