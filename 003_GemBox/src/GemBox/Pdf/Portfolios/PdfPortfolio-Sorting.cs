/*
 * Exposes the portfolio's colors and sort levels as wrappers created on first access, and its
 * top-level files and folders through the root folder. Split direction and split position share
 * one Split dictionary. It is created by the first non-null assignment of either and removed once
 * clearing leaves it empty.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	sealed partial class PdfPortfolio
	{
		#region Properties

		#region Public

		public PdfPortfolioColors Colors =>
			colors ?? (colors = new PdfPortfolioColors(this));
		public PdfPortfolioSortLevelCollection SortLevels =>
			sortLevels ?? (sortLevels = new PdfPortfolioSortLevelCollection(this));
		public PdfPortfolioFileCollection Files => RootFolder.Files;
		public PdfPortfolioFolderCollection Folders => RootFolder.Folders;
		public PdfPortfolioSplitDirection? SplitDirection
		{
			// Reads null when either the Split dictionary or its Direction entry is absent.
			get => PdfEnum.GetEnum<PdfPortfolioSplitDirection>((PdfName)((PdfDictionary)dictionary[SplitEntryInfo])?[SplitDirectionEntryInfo]);
			set {
				var splitDict = (PdfDictionary)dictionary[SplitEntryInfo];
				if (value == null)
				{
					// Remove Split entry.
					if (splitDict == null)
						return;

					// Split is dropped only if this removal emptied it, so a Position still set
					// keeps it.
					if (splitDict.Remove(SplitDirectionEntryInfo.Key) && splitDict.Count == 0)
						dictionary.Remove(SplitEntryInfo.Key);
				}
				else
				{
					// Set Split entry or it's SplitDirectionEntryInfo entry.
					if (splitDict == null)
						dictionary[SplitEntryInfo] = splitDict = PdfDictionary.Create(1);

					// GetValueOrDefault is safe here because the null case returned above.
					splitDict[SplitDirectionEntryInfo] = PdfEnum.GetName(value.GetValueOrDefault());
				}
			}
		}

		public double? SplitPosition
		{
			get => ((PdfNumber)((PdfDictionary)dictionary[SplitEntryInfo])?[SplitPositionEntryInfo])?.Value;
			set {
				var splitDict = (PdfDictionary)dictionary[SplitEntryInfo];
				if (value == null)
				{
					// Remove Split entry.
					if (splitDict == null)
						return;

					// Clearing Position while Direction remains leaves Split holding only
					// Direction.
					if (splitDict.Remove(SplitPositionEntryInfo.Key) && splitDict.Count == 0)
						dictionary.Remove(SplitEntryInfo.Key);
				}
				else
				{
					// Set Split entry or it's SplitPositionEntryInfo entry.
					if (value < 0 || value > 100)
						throw new ArgumentOutOfRangeException(nameof(value), Messages.ArgumentOutOfRange(0, 100));

					// Reached only after the 0 to 100 range check, so 0 and 100 pass, while 100.5
					// throws before any Split dictionary is created.
					if (splitDict == null)
						dictionary[SplitEntryInfo] = splitDict = PdfDictionary.Create(1);

					splitDict[SplitPositionEntryInfo] = PdfNumber.Create(value.GetValueOrDefault());
				}
			}
		}
		#endregion

		#endregion
	}
}
