/*
 * Keeps, for each data key, the image source with the largest pixel area (width × height). On
 * equal area, the first one added is kept. The dictionary is created on the first Add, and Clone
 * copies the dictionary itself while sharing the image-source instances.
 */
using System.Collections.Generic;

namespace GemBox.Drawing.Imaging
{
	internal abstract class ImageSourceMaxSizeCache
	{
		public abstract void Add(IImageSource imageSource);
	}

	internal sealed class ImageSourceMaxSizeCache<TDataKey> : ImageSourceMaxSizeCache
	{
		private Dictionary<TDataKey, IImageSource> dictionary;

		public ImageSourceMaxSizeCache(IEnumerable<IImageSource> imageSources = null)
		{
			if (imageSources != null)
			{
				foreach (var imageSource in imageSources)
					Add(imageSource);
			}
		}

		public IImageSource this[TDataKey dataKey] => dictionary[dataKey];

		public override void Add(IImageSource imageSource)
		{
			// DataKey must actually be a TDataKey; otherwise the cast throws InvalidCastException.
			var dataKey = (TDataKey)imageSource.DataKey;

			if (dictionary == null)
			{
				dictionary = new Dictionary<TDataKey, IImageSource>() { { dataKey, imageSource } };
				return;
			}

			if (!dictionary.TryGetValue(dataKey, out var existing))
			{
				dictionary.Add(dataKey, imageSource);
				return;
			}

			if (imageSource.Width * imageSource.Height > existing.Width * existing.Height)
				dictionary[dataKey] = imageSource;
		}

		public ImageSourceMaxSizeCache<TDataKey> Clone()
		{
			return new ImageSourceMaxSizeCache<TDataKey>(null) { dictionary = dictionary != null ? new Dictionary<TDataKey, IImageSource>(dictionary) : null };
		}
	}
}
