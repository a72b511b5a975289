/*
 * Holds one raster frame and can swap it for a converted copy of a requested frame type. Buffers
 * come from a byte pool, which defaults to the shared pool and is passed on to clones and
 * conversions. Dispose releases the held frame and clears it.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class BitmapFrameHolder : BitmapFrame2, IDisposable
{
	[System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	
	private readonly ArrayPool<Byte> pool;
	[System.Diagnostics.DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
	private RasterImageFrame current;
	
	public BitmapFrameHolder(RasterImageFrame frame, ArrayPool<Byte> pool = null)
	{
		this.SetFrame(frame);
		this.pool = pool ?? ArrayPool<Byte>.Shared;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public RasterImageFrame Frame()
	{
		return this.current;
	}
	
	private void SetFrame(RasterImageFrame frame)
	{
		this.current = frame;
	}
	/// <summary>
	/// Returns the held frame directly when it already has the requested type. Otherwise a new
	/// instance copies from it through the pool; on success the old frame is disposed and replaced,
	/// so later calls get the converted frame. On failure the out value is the unfilled new
	/// instance.
	/// </summary>
	public Boolean TryGetFrame<TBitmapFrame>(out TBitmapFrame frame) where TBitmapFrame : ImageSourceBase, new()
	{
		if (this.Frame() is TBitmapFrame val)
		{
			frame = val;
			return true;
		}
		frame = Activator.CreateInstance<TBitmapFrame>();
		if (((ImageSourceBase)frame).CopyFrom(this.Frame(), this.pool))
		{
			if (this.Frame() is IDisposable disposable)
			{
				disposable.Dispose();
			}
			this.SetFrame((RasterImageFrame)(object)frame);
			return true;
		}
		return false;
	}
	
	public BitmapFrame2 Clone()
	{
		return new BitmapFrameHolder(this.Frame().WithTransform(true, PixelFormat3.Default, null, default(DecodeOptions), this.pool), this.pool);
	}
	
	public void Dispose()
	{
		if (this.Frame() is IDisposable disposable)
		{
			disposable.Dispose();
		}
		this.SetFrame(null);
	}
}
