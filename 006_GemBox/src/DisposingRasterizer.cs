/*
 * Passes its setup to cuo and disposes the inherited awht when disposal runs.
 */
using System;

internal abstract partial class DisposingRasterizer<TSourcePixel> : cuo<TSourcePixel> where TSourcePixel : unmanaged, IItemKey<TSourcePixel>
{
	protected DisposingRasterizer(cqe<TSourcePixel> source, iqy imageInfo, fex pixelFormat, yf options) : base(source, imageInfo, pixelFormat, options)
	{
	}

	/// <summary>
	/// When awht is null, the null-conditional call skips disposal.
	/// </summary>
	protected override void DisposeManaged(bool disposing)
	{
		((IDisposable)awht)?.Dispose();
	}
}
