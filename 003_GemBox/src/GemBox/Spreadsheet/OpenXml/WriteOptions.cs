/*
 * Carries the settings for one XLSX write: an optional package type, a resampled-picture cache and
 * a signature flag. A single set of format size limits is shared by all instances.
 */
using GemBox.Spreadsheet.Charts;
using System;

namespace GemBox.Spreadsheet.OpenXml
{
	sealed class WriteOptions
	{
		/// <summary>
		/// The grid limit is 1048576 rows by 16384 columns; it is read through LimitationsInternal.
		/// </summary>
		static readonly FileFormatLimitations limitations = new FileFormatLimitations(
			rows: 1048576,
			columns: 16384,
			totalPictureSize: 16000000,
			totalCellCommentHeight: 64000
		);

		public WriteOptions(XlsxType? type, ExcelPictureResampledCache resampledPicturesCache, bool hasSignature = false)
		{
			this.Type = type;
			this.ResampledPicturesCache = resampledPicturesCache;
			this.HasSignature = hasSignature;
		}

		public XlsxType? Type { get; }

		public ExcelPictureResampledCache ResampledPicturesCache { get; }

		public bool HasSignature { get; }

		internal static FileFormatLimitations LimitationsInternal => limitations;
	}
}
