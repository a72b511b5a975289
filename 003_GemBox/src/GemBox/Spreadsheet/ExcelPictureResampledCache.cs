/*
 * Resamples the workbook's pictures at a given dpi using the default bitmap processor, with
 * streams serving both as cache keys and as image data. The first constructor gathers every image
 * source from the workbook and wraps them in a max-size cache before handing it to the base. The
 * gathering runs lazily, walking worksheets in order and descending from the header/footer set to
 * pages, headers and footers, and sections.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GemBox.Drawing.Imaging;

namespace GemBox.Spreadsheet
{
	internal sealed class ExcelPictureResampledCache : ImageSourceResampledCache<Stream>
	{
		/// <summary>
		/// Both constructors reach the base through the second one; this one only supplies a
		/// max-size cache seeded from the workbook.
		/// </summary>
		public ExcelPictureResampledCache(ExcelFile workbook, double dpi)
			: this(new ImageSourceMaxSizeCache<Stream>(GetImageSources(workbook)), dpi)
		{
		}

		public ExcelPictureResampledCache(ImageSourceMaxSizeCache<Stream> maxSizeCache, double dpi)
			: base(maxSizeCache, dpi, BitmapProcessor.Default)
		{ }

		/// <summary>
		/// For each worksheet, yields the background picture, then header and footer pictures, then
		/// each picture's embedded source. A missing background is skipped.
		/// </summary>
		private static IEnumerable<IImageSource> GetImageSources(ExcelFile workbook)
		{
			foreach (var worksheet in workbook.Worksheets)
			{
				var backgroundPictureImageSource = worksheet.BackgroundPictureImageSource;
				if (backgroundPictureImageSource != null)
					yield return backgroundPictureImageSource;

				// Short-circuiting keeps HeadersFooters from being read unless HasHeadersFooters
				// is true.
				if (worksheet.HasHeadersFooters && worksheet.HeadersFooters.HasPictures)
				{
					foreach (var imageSource in GetSheetHeaderFooterImageSources(worksheet.HeadersFooters))
						yield return imageSource;
				}

				foreach (var picture in worksheet.Pictures)
					yield return picture.EmbeddedImageSource;
			}
		}

		/// <summary>
		/// Visits the default, first and even pages in that order, each only when present and
		/// holding pictures.
		/// </summary>
		private static IEnumerable<IImageSource> GetSheetHeaderFooterImageSources(SheetHeaderFooter sheetHeaderFooter)
		{
			if (sheetHeaderFooter.HasDefaultPage && sheetHeaderFooter.DefaultPage.HasPictures)
			{
				foreach (var imageSource in GetHeaderFooterPageImageSources(sheetHeaderFooter.DefaultPage))
					yield return imageSource;
			}
			if (sheetHeaderFooter.HasFirstPage && sheetHeaderFooter.FirstPage.HasPictures)
			{
				foreach (var imageSource in GetHeaderFooterPageImageSources(sheetHeaderFooter.FirstPage))
					yield return imageSource;
			}
			if (sheetHeaderFooter.HasEvenPage && sheetHeaderFooter.EvenPage.HasPictures)
			{
				foreach (var imageSource in GetHeaderFooterPageImageSources(sheetHeaderFooter.EvenPage))
					yield return imageSource;
			}
		}

		private static IEnumerable<IImageSource> GetHeaderFooterPageImageSources(HeaderFooterPage headerFooterPage)
		{
			if (headerFooterPage.HasHeader && headerFooterPage.Header.HasPictures)
			{
				foreach (var imageSource in GetHeaderFooterPictureImageSources(headerFooterPage.Header))
					yield return imageSource;
			}
			if (headerFooterPage.HasFooter && headerFooterPage.Footer.HasPictures)
			{
				foreach (var imageSource in GetHeaderFooterPictureImageSources(headerFooterPage.Footer))
					yield return imageSource;
			}
		}

		/// <summary>
		/// A section is yielded only when it exists and its picture source is not null.
		/// </summary>
		private static IEnumerable<IImageSource> GetHeaderFooterPictureImageSources(HeaderFooter headerFooter)
		{
			if (headerFooter.HasLeftSection)
			{
				var leftPictureImageSource = headerFooter.LeftSection.PictureImageSource;
				if (leftPictureImageSource != null)
					yield return leftPictureImageSource;
			}
			if (headerFooter.HasCenterSection)
			{
				var centerPictureImageSource = headerFooter.CenterSection.PictureImageSource;
				if (centerPictureImageSource != null)
					yield return centerPictureImageSource;
			}
			if (headerFooter.HasRightSection)
			{
				var rightPictureImageSource = headerFooter.RightSection.PictureImageSource;
				if (rightPictureImageSource != null)
					yield return rightPictureImageSource;
			}
		}

		/// <summary>
		/// The resampled stream itself becomes the new key, so GetDataStream later returns the
		/// resampled data.
		/// </summary>
		protected override Stream CreateDataKey(Stream dataKey, Stream resampledDataStream, double dpi) => resampledDataStream;

		protected override Stream? GetDataStream([DisallowNull] Stream dataKey) => dataKey;
	}
}
