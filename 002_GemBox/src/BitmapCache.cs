/*
 * Turns image sources into CachedImage results and keeps one result per source. The indexer looks
 * a key up in a lazily built dictionary and otherwise runs Process. Process opens the stream,
 * converts formats for which DetectFormat returns 0 to PNG, and applies crop, effects and level
 * when any of them is set. Keys compare through Comparers, so separate source objects with equal
 * settings share one entry.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class BitmapCache
{
	private readonly StreamSource2 streamSource;
	private readonly EncoderChain encoderChain;
	/// <summary>
	/// Created on the first indexer read; it holds null results too, so a source that failed once
	/// is not processed again.
	/// </summary>
	private Dictionary<BitmapImageSource, CachedImage?>? cache;

	public BitmapCache(StreamSource2 fileSystemResourceManager, EncoderChain defaultImageProcessor)
	{
		this.streamSource = fileSystemResourceManager;
		this.encoderChain = defaultImageProcessor;
	}

	internal EncoderChain GetProcessor()
	{
		return encoderChain;
	}

	public CachedImage? this[BitmapImageSource imageKey]
	{
		get
		{
			CachedImage? value;
			if (this.cache is null)
			{
				this.cache = new Dictionary<BitmapImageSource, CachedImage>(Comparers.DefaultComparer);
			}
			else if (this.cache.TryGetValue(imageKey, out value))
			{
				return value;
			}

			// Reached on the first read, when the new dictionary is empty, and on any miss, so Add
			// never meets an existing key.
			value = Process(imageKey, streamSource, encoderChain);
			this.cache.Add(imageKey, value);
			return value;
		}
	}

	public static CachedImage? Process(BitmapImageSource imageKey, StreamSource2 fileSystemResourceManager, EncoderChain defaultImageProcessor)
	{
		Stream image = fileSystemResourceManager is not null
			? fileSystemResourceManager[imageKey]
			: imageKey.OpenStream();

		if (ImageDecoder3.DetectFormat(image, out _) == 0)
		{
			try
			{
				image = defaultImageProcessor.baen(image, ImageFormat3.Png);
			}
			catch
			{
				// Do not throw, consider as unsupported.
				return null;
			}
		}
		if (imageKey.Crop != default || imageKey.__nfad6ad5379b30a835b4183d0().HasEffects || imageKey.GetLevel() is not null)
		{
			try
			{
				image = defaultImageProcessor.ConvertFrame(image, imageKey.Crop, imageKey.__nfad6ad5379b30a835b4183d0(), imageKey.GetLevel(), (ArrayPool<byte>)null);
			}
			catch (Exception ex) when (ex is OutOfMemoryException or ExternalException or ArgumentException)
			{
			}
			if (image is null)
				return null;
			else
				return new CachedImage(image, imageKey.bqyk, imageKey.bqyl);
		}
		else
		{
			return new CachedImage(image, imageKey.bqyk, imageKey.bqyl);
		}

	}

	internal sealed class Comparers : IEqualityComparer<BitmapImageSource>
	{
		private Comparers()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly Comparers DefaultComparer = new Comparers();

		public bool Equals(BitmapImageSource? x, BitmapImageSource? y)
		{
			if (ReferenceEquals(x, y))
				return true;

			if (x is null || y is null)
				return false;

			// Null and empty strings count as equal for bqyk and bqyl, and GetHashCode hashes both
			// as 0, so equal keys always hash alike.
			return (x.GetLevel() == y.GetLevel()
				&& x.Crop == y.Crop
				&& object.Equals(x.__nfad6ad5379b30a835b4183d0(), y.__nfad6ad5379b30a835b4183d0())
				&& (string.IsNullOrEmpty(x.bqyk) ? string.IsNullOrEmpty(y.bqyk) : x.bqyk == y.bqyk)
				&& (string.IsNullOrEmpty(x.bqyl) ? string.IsNullOrEmpty(y.bqyl) : x.bqyl == y.bqyl)
				&& object.Equals(x.GetTag(), y.GetTag()));
		}

		public int GetHashCode(BitmapImageSource obj)
		{
			var hash = new HashCode();
			hash.Add(EqualityExtensions.GetSafeHashCode<object>(obj.GetTag()));
			hash.Add(obj.Crop);
			hash.Add(obj.__nfad6ad5379b30a835b4183d0().GetHashCode());
			hash.Add(!string.IsNullOrEmpty(obj.bqyk) ? obj.bqyk.GetHashCode() : 0);
			hash.Add(!string.IsNullOrEmpty(obj.bqyl) ? obj.bqyl.GetHashCode() : 0);
			hash.Add(obj.GetLevel() ?? 0);

			return hash.ToHashCode();
		}
	}
}
