/*
 * Renders pictures into ImageSource2 objects and caches them by value. The indexer looks pictures
 * up with PictureKeyComparer, so pictures with equal source, crop, effects, transparency, title
 * and description share one render. Rendering opens the picture stream and converts unknown
 * formats to PNG. It then applies crop, effects and transparency when any is present. A failed
 * render is stored in the cache as null and is returned for later equal pictures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

// Caches rendered pictures, so that equal pictures are rendered only once.
internal sealed class PictureCache
{
	private readonly PictureStreamProvider streamProvider;
	private readonly ImageDimensions converter;
	private Dictionary<Series, ImageSource2> images;

	public PictureCache(PictureStreamProvider streamProvider, ImageDimensions converter)
	{
		this.streamProvider = streamProvider;
		this.converter = converter;
	}

	internal ImageDimensions GetConverter()
	{
		return converter;
	}

	public ImageSource2 this[Series picture]
	{
		get
		{
			ImageSource2 image;
			// The dictionary is created on first access, and the lookup is skipped then because
			// the dictionary is empty.
			if (images == null)
				images = new Dictionary<Series, ImageSource2>(PictureKeyComparer.Instance);
			else if (images.TryGetValue(picture, out image))
				return image;

			image = RenderPicture(picture, streamProvider, converter);
			images.Add(picture, image);
			return image;
		}
	}

	public static ImageSource2 RenderPicture(Series picture, PictureStreamProvider streamProvider, ImageDimensions converter)
	{
		// A stream provider, when one is given, supplies the stream; otherwise the picture opens
		// its own.
		Stream stream = streamProvider != null ? streamProvider[picture] : picture.OpenStream();

		if (ChartModel.DetectImageFormat(stream, out _) == ImageFormat.Unknown)
		{
			try
			{
				stream = converter.ConvertImage(stream, ImageFormat.Png);
			}
			catch
			{
				// Any failure to convert an unrecognised format makes the picture unrenderable.
				return null;
			}
		}

		if (picture.Crop != default(ClipPath) || picture.GetEffects().HasEffects || picture.GetTransparency().HasValue)
		{
			try
			{
				// On out-of-memory, external or argument exceptions, stream keeps its previous
				// value, so the untransformed image is used; only a null result from
				// TransformImage leads to null.
				stream = converter.TransformImage(stream, picture.Crop, picture.GetEffects(), picture.GetTransparency(), null);
			}
			catch (Exception e) when (e is OutOfMemoryException || e is ExternalException || e is ArgumentException)
			{
			}

			if (stream == null)
				return null;
		}

		return new ImageSource2(stream, picture.Title, picture.Description);
	}

	internal sealed class PictureKeyComparer : IEqualityComparer<Series>
	{
		private PictureKeyComparer()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static readonly PictureKeyComparer Instance = new PictureKeyComparer();

		public bool Equals(Series x, Series y)
		{
			if (ReferenceEquals(x, y))
				return true;

			if (x == null || y == null)
				return false;

			// Null and empty titles or descriptions count as equal here, matching GetHashCode,
			// which hashes both as 0.
			return x.GetTransparency() == y.GetTransparency() &&
				x.Crop == y.Crop &&
				object.Equals(x.GetEffects(), y.GetEffects()) &&
				(string.IsNullOrEmpty(x.Title) ? string.IsNullOrEmpty(y.Title) : x.Title == y.Title) &&
				(string.IsNullOrEmpty(x.Description) ? string.IsNullOrEmpty(y.Description) : x.Description == y.Description) &&
				object.Equals(x.GetSource(), y.GetSource());
		}

		public int GetHashCode(Series picture)
		{
			HashBuilder hash = default(HashBuilder);
			hash.Add(HashCodeExtensions.SafeHashCode<object>(picture.GetSource()));
			hash.Add(picture.Crop);
			hash.Add(picture.GetEffects().GetHashCode());
			hash.Add(!string.IsNullOrEmpty(picture.Title) ? picture.Title.GetHashCode() : 0);
			hash.Add(!string.IsNullOrEmpty(picture.Description) ? picture.Description.GetHashCode() : 0);
			hash.Add(picture.GetTransparency().GetValueOrDefault(0));
			return hash.ToHashCode();
		}
	}
}
