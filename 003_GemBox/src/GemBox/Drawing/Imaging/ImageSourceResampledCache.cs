/*
 * Abstract indexer mapping an image source to a resampled stream, which subclasses produce through
 * the shared bitmap processor.
 */
using System.IO;

namespace GemBox.Drawing.Imaging
{
	internal abstract class ImageSourceResampledCache
	{
		private protected readonly BitmapProcessor bitmapProcessor;

		protected ImageSourceResampledCache(BitmapProcessor bitmapProcessor)
		{
			this.bitmapProcessor = bitmapProcessor;
		}

		public Stream this[IImageSource imageSource] => GetResampled(imageSource);

		protected abstract Stream GetResampled(IImageSource imageSource);
	}
}
