/*
 * Turns image references into CachedData and remembers the result per key. The indexer looks the
 * image up with CacheKeyComparer and, on a miss, calls RenderImage. RenderImage opens the image
 * stream, converts unrecognized formats to PNG, and applies crop, alpha and effects through the
 * encoder only when at least one of them is set.
 */
using System;
using System.Collections.Generic;

internal sealed class ImageCache
{
	private readonly StreamProvider provider;

	private readonly ImageEncoder2 encoder;

	private Dictionary<IImageCropping, CachedData> cache;

	public CachedData this[IImageCropping image]
	{
		get
		{
			Dictionary<IImageCropping, CachedData> dictionary = this.cache;
			if (dictionary == null)
			{
				// The dictionary is created lazily. A fresh one is empty, so the lookup is skipped
				// and the image is rendered straight away.
				dictionary = (this.cache = new Dictionary<IImageCropping, CachedData>(CacheKeyComparer.Instance));
			}
			else if (dictionary.TryGetValue(image, out var value))
			{
				return value;
			}

			CachedData data = ImageCache.RenderImage(image, this.provider, this.encoder);
			// A null render result is stored as well, so a later equal key returns null without
			// rendering again.
			this.cache.Add(image, data);
			return data;
		}
	}

	public ImageCache(StreamProvider provider, ImageEncoder2 encoder)
	{
		this.provider = provider;
		this.encoder = encoder;
	}

	internal ImageEncoder2 GetEncoder()
	{
		return this.encoder;
	}

	public static CachedData RenderImage(IImageCropping image, StreamProvider provider, ImageEncoder2 encoder)
	{
		System.IO.Stream stream = ((provider != null) ? provider[image] : image.OpenStream());
		if (ImageReaderBase.DetectFormat(stream, out var _) == default)
		{
			try
			{
				// Any failure during conversion ends the render with null.
				stream = encoder.ConvertFormat(stream, ImageFormat2.Png);
			}
			catch
			{
				return null;
			}
		}

		if (!(image.Crop != default))
		{
			int? alpha = image.GetAlpha();
			if (!alpha.HasValue && !image.GetEffects().HasEffects)
			{
				return new CachedData(stream, image.FileName, image.ContentType);
			}
		}

		try
		{
			// If one of the three caught exception types is thrown, stream keeps its previous
			// value and the image is returned without crop or effects.
			stream = encoder.ApplyEffects(stream, image.Crop, image.GetEffects(), image.GetAlpha(), null);
		}
		catch (Exception ex) when (ex is OutOfMemoryException || ex is System.Runtime.InteropServices.ExternalException || ex is ArgumentException)
		{
		}

		if (stream == null)
		{
			return null;
		}

		return new CachedData(stream, image.FileName, image.ContentType);
	}

	internal sealed class CacheKeyComparer : IEqualityComparer<IImageCropping>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public static readonly CacheKeyComparer Instance = new CacheKeyComparer();

		private CacheKeyComparer()
		{
		}

		/// <summary>
		/// Two keys match only when alpha, crop, effects, file name, content type and snapshot all
		/// agree. A null and an empty file name or content type count as equal.
		/// </summary>
		public bool Equals(IImageCropping x, IImageCropping y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x == null || y == null)
			{
				return false;
			}

			return x.GetAlpha() == y.GetAlpha()
				&& x.Crop == y.Crop
				&& object.Equals(x.GetEffects(), y.GetEffects())
				&& (string.IsNullOrEmpty(x.FileName) ? string.IsNullOrEmpty(y.FileName) : x.FileName == y.FileName)
				&& (string.IsNullOrEmpty(x.ContentType) ? string.IsNullOrEmpty(y.ContentType) : x.ContentType == y.ContentType)
				&& object.Equals(x.Snapshot(), y.Snapshot());
		}

		public int GetHashCode(IImageCropping obj)
		{
			HashCombiner combiner = default(HashCombiner);
			combiner.Add(HashExtensions.SafeHashCode<object>(obj.Snapshot()));
			combiner.Add(obj.Crop);
			combiner.Add(obj.GetEffects().GetHashCode());
			// Null and empty strings both hash to 0, matching how Equals treats them.
			combiner.Add(!string.IsNullOrEmpty(obj.FileName) ? obj.FileName.GetHashCode() : 0);
			combiner.Add(!string.IsNullOrEmpty(obj.ContentType) ? obj.ContentType.GetHashCode() : 0);
			combiner.Add(obj.GetAlpha().GetValueOrDefault(0));
			return combiner.ToHashCode();
		}
	}
}
