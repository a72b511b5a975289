/*
 * Holds image bytes read from a stream at construction, along with an optional file name and
 * content type, and is marked ready right away. GetImageSource decodes the bytes into a frozen WPF
 * BitmapSource on first use and stores the result in cachedSource for later calls. Desired width
 * and height are not supported and throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class ImageResource : ImageSourceBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string? fileName;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string? contentType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isReady;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LazyValue<object> cachedSource;

	public ImageResource(Stream stream, string? source, string? alternate)
	{
		// The stream is read once, here. Later decoding works only from this byte array.
		data = StreamHelper.amda(stream);
		fileName = source;
		contentType = alternate;
		SetReady(true);
	}

	public byte[] GetData()
	{
		return data;
	}

	public string? GetFileName()
	{
		return fileName;
	}

	public string? GetContentType()
	{
		return contentType;
	}

	public bool IsReady()
	{
		return isReady;
	}

	public void SetReady(bool manage)
	{
		isReady = manage;
	}

	[SpecialName]
	public override double GetDesiredWidth()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	public override double GetDesiredHeight()
	{
		throw new NotSupportedException();
	}

	public ImageSource? GetImageSource()
	{
		if (cachedSource.aenb())
		{
			return (BitmapSource)cachedSource.aenc();
		}
		BitmapSource bitmapSource = CreateBitmap(GetData());
		// Assigned even when decoding failed and bitmapSource is null.
		cachedSource = bitmapSource;
		return bitmapSource;
	}

	private static BitmapSource? CreateBitmap(byte[] image)
	{
		try
		{
			BitmapSource bitmap;
			MemoryStream memoryStream = new MemoryStream(image);
			try
			{
				BitmapFrame source = BitmapFrame.Create(memoryStream);
				// OnLoad decodes all pixels right away, so the memory stream can be disposed
				// straight after. IgnoreImageCache bypasses WPF's shared image cache.
				bitmap = new CachedBitmap(source, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
			}
			finally
			{
				memoryStream.Dispose();
			}
			// A frozen bitmap is immutable and can be used from other threads.
			bitmap.Freeze();
			return bitmap;
		}
		catch
		{
			// Any decoding error is swallowed and turned into a null result.
			return null;
		}
	}
}
