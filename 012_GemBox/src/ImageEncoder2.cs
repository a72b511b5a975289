/*
 * Abstract encoder tied to one EncodeOptions. Subclasses implement Write for a raster image, while
 * the stream and format descriptor are read from the options on each call. An active flag starts
 * true and is changed through SetActive, and Dispose does nothing unless overridden.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal abstract class ImageEncoder2 : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EncodeOptions options;

	public abstract void Write(RasterImage image, Action<ArraySegment<byte>> output, PixelFormat2 format, PixelConverter converter, ArrayPool<byte> pool);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool active = true;

	private protected ImageEncoder2(EncodeOptions options)
	{
		this.options = options;
	}

	public EncodeOptions GetSource()
	{
		return this.options;
	}

	public Stream OpenStream()
	{
		return this.GetSource().GetStream();
	}

	public ImageFormat2 GetDescriptor()
	{
		return this.GetSource().GetSettings();
	}

	internal bool IsActive()
	{
		return this.active;
	}

	internal void SetActive(bool value)
	{
		this.active = value;
	}

	public virtual void Dispose()
	{
	}
}
