/*
 * Maps an image source's data key to the key of a copy downsampled to a target DPI, building and
 * remembering that copy on first request. The indexer returns the original key when dpi is 0, when
 * the format is negative or vector, or when the image is already at or below the target DPI.
 * Otherwise it shrinks the data taken from maxSizeCache through the bitmap processor and lets a
 * subclass create the new key. GetResampled then turns that key into a stream through
 * GetDataStream.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace GemBox.Drawing.Imaging
{
	internal abstract class ImageSourceResampledCache<TDataKey> : ImageSourceResampledCache
	{
		readonly ImageSourceMaxSizeCache<TDataKey> maxSizeCache;
		readonly double dpi;

		/// <summary>
		/// Created on the first miss. It maps each original key to its result, including keys that
		/// map to themselves, so the shrink work runs at most once per key.
		/// </summary>
		Dictionary<TDataKey, TDataKey>? dictionary;

		public ImageSourceResampledCache(ImageSourceMaxSizeCache<TDataKey> maxSizeCache,
			double dpi, BitmapProcessor bitmapProcessor) : base(bitmapProcessor)
		{
			this.maxSizeCache = maxSizeCache;
			this.dpi = dpi;
		}

		public TDataKey this[IImageSource imageSource]
		{
			get
			{
				TDataKey dataKey = (TDataKey) imageSource.DataKey;

				if (dpi == 0)
					return dataKey;

				ImageFormat dataFormat = imageSource.DataFormat;
				// Negative formats, vector formats and images whose own DPI is at or below the target
				// are never resampled and are not cached.
				if ((int) dataFormat < 0 || dataFormat == ImageFormat.Wmf || dataFormat == ImageFormat.Emf ||
					dataFormat == ImageFormat.Svg || imageSource.Dpi <= dpi)
					return dataKey;

				TDataKey resampledDataKey;
				if (dictionary == null)
					dictionary = new Dictionary<TDataKey, TDataKey>();
				else if (dictionary.TryGetValue(dataKey, out resampledDataKey))
					return resampledDataKey;

				IImageSource maxSizeImageSource = maxSizeCache[dataKey];
				Stream dataStream = maxSizeImageSource.DataStream;

				Stream resampledDataStream;
				bool dataFormatIsRaw = BitmapDecoder.GetEncodingFormat(dataStream, out _) is 0 or
					BitmapEncodingFormat.TiffRaw or BitmapEncodingFormat.Jpeg2000 or BitmapEncodingFormat.Jbig2;

				if (dataFormatIsRaw)
				{
					resampledDataStream = dataStream;
				}
				else
				{
					resampledDataStream = bitmapProcessor.Shrink(dataStream,
						maxSizeImageSource.Width, maxSizeImageSource.Height, dpi);
				}

				// Raw encodings, or a Shrink that returns the same stream instance, keep the
				// original key, so CreateDataKey is not called.
				resampledDataKey = ReferenceEquals(resampledDataStream, dataStream) ? dataKey :
					CreateDataKey(dataKey, resampledDataStream, dpi);
				dictionary.Add(dataKey, resampledDataKey);
				return resampledDataKey;
			}
		}

		protected sealed override Stream GetResampled(IImageSource imageSource)
		{
			return GetDataStream(this[imageSource]);
		}

		protected abstract TDataKey CreateDataKey(TDataKey dataKey, Stream resampledDataStream, double dpi);

		protected abstract Stream GetDataStream(TDataKey dataKey);
	}
}
