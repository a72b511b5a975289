/*
 * Exposes five portfolio color settings, each stored as an array inside a Colors sub-dictionary of
 * the portfolio dictionary. The wrapper keeps only the portfolio, so every access looks Colors up
 * again. Colors is created by the first non-null assignment and removed when the last color in it
 * is cleared. Only DeviceRGB colors are accepted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	class PdfPortfolioColors : PdfObject
	{
		#region Constants

		#region Private

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo ColorsEntryInfo =
			new PdfDictionaryEntryInfo("Colors", PdfValueTypes.Dictionary, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo BackgroundEntryInfo =
			new PdfDictionaryEntryInfo("Background", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo CardBackgroundEntryInfo =
			new PdfDictionaryEntryInfo("CardBackground", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo CardBorderEntryInfo =
			new PdfDictionaryEntryInfo("CardBorder", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo PrimaryTextEntryInfo =
			new PdfDictionaryEntryInfo("PrimaryText", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo SecondaryTextEntryInfo =
			new PdfDictionaryEntryInfo("SecondaryText", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0);

		#endregion

		#endregion

		#region Fields

		#region Private

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfPortfolio portfolio;

		#endregion

		#endregion

		#region Properties

		#region Public

		public PdfColor? Background
		{
			get => GetColor(BackgroundEntryInfo);
			set => SetColor(BackgroundEntryInfo, value);
		}

		public PdfColor? CardBackground
		{
			get => GetColor(CardBackgroundEntryInfo);
			set => SetColor(CardBackgroundEntryInfo, value);
		}

		public PdfColor? CardBorder
		{
			get => GetColor(CardBorderEntryInfo);
			set => SetColor(CardBorderEntryInfo, value);
		}

		public PdfColor? PrimaryText
		{
			get => GetColor(PrimaryTextEntryInfo);
			set => SetColor(PrimaryTextEntryInfo, value);
		}

		public PdfColor? SecondaryText
		{
			get => GetColor(SecondaryTextEntryInfo);
			set => SetColor(SecondaryTextEntryInfo, value);
		}

		/// <summary>
		/// Source and Dictionary are null while no color is set, because they return the looked-up
		/// Colors entry.
		/// </summary>
		internal override PdfBasicCollection Source => Colors;

		internal override PdfDictionary Dictionary => Colors;

		#endregion

		#region Private

		/// <summary>
		/// Null until a color has been set.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDictionary Colors => (PdfDictionary)portfolio.Dictionary[ColorsEntryInfo];

		#endregion

		#endregion

		#region Constructors

		#region Internal

		internal PdfPortfolioColors(PdfPortfolio portfolio)
		{
			this.portfolio = portfolio;
		}

		#endregion

		#endregion

		#region Methods

		#region Private

		private PdfColor? GetColor(PdfDictionaryEntryInfo entryInfo)
		{
			// A missing Colors dictionary or entry passes a null array to PdfColor.FromArray.
			var arr = (PdfArray)Colors?[entryInfo];
			return PdfColor.FromArray(arr);
		}

		private void SetColor(PdfDictionaryEntryInfo entryInfo, PdfColor? value)
		{
			var colors = Colors;
			// Clearing removes one entry and drops Colors only if that left it empty. For example,
			// with Background and CardBorder set, clearing Background keeps Colors holding
			// CardBorder.
			if (value == null)
			{
				// Remove color entry.
				if (colors != null && colors.Remove(entryInfo.Key) && colors.Count == 0)
					portfolio.Dictionary.Remove(ColorsEntryInfo.Key);

				return;
			}

			// Set color entry.
			var colorSpace = value.GetValueOrDefault().Space;
			// Checked before Colors is created, so a color from any other family throws and leaves
			// the dictionary unchanged.
			if (colorSpace.Family != PdfColorSpaceFamily.DeviceRGB)
				throw new ArgumentException(Content.Messages.InvalidColorSpaceMustBe(colorSpace.Family, PdfColorSpaceFamily.DeviceRGB));

			if (colors == null)
				portfolio.Dictionary[ColorsEntryInfo] = colors = PdfDictionary.Create(1);

			// Stored in the array form produced by ToArray, which GetColor later hands back to
			// FromArray.
			colors[entryInfo] = value.GetValueOrDefault().ToArray();
		}

		#endregion

		#endregion
	}
}
