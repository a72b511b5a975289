/*
 * Maps one or more view types onto the portfolio dictionary. Details is stored as neither entry. A
 * single Tile or Hidden is stored as a plain View name. Anything else is stored as View C plus an
 * indirect Navigator dictionary whose Layout holds one name or an array. ViewType reads the first
 * element and writes a one-element array through ViewTypes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Portfolios
{
	sealed partial class PdfPortfolio
	{
		#region Methods

		#region Public

		public PdfPortfolioViewType ViewType
		{
			get => ViewTypes[0];
			set => ViewTypes = new[] { value };
		}

		#endregion

		#region Internal

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfPortfolioViewType[] ViewTypes
		{
			get {
				// A Navigator entry takes precedence over View, and any Layout name not known to
				// the enum reads as the enum default.
				if (dictionary.TryGetValue(NavigatorEntryInfo.Key, out var navigatorObj) &&
				    navigatorObj.Direct is PdfDictionary navigator)
				{
					var layoutObj = navigator[NavigatorLayoutEntryInfo.Key].Direct;
					switch (layoutObj)
					{
						case PdfName viewTypeName:
							return new[] { PdfEnum.GetEnum<PdfPortfolioViewType>(viewTypeName).GetValueOrDefault() };
						case PdfArray viewTypesArray:
							var viewTypes = new PdfPortfolioViewType[viewTypesArray.Count];
								for (var i = 0; i < viewTypesArray.Count; i++)
									viewTypes[i] = PdfEnum.GetEnum<PdfPortfolioViewType>(viewTypesArray[i].Direct as PdfName).GetValueOrDefault();
								return viewTypes;
					}

					// A Layout that is neither a name nor an array reads as the default view type.
					return new[] { default(PdfPortfolioViewType) };
				}

				return new[] { PdfEnum.GetEnum<PdfPortfolioViewType>((PdfName)dictionary[ViewEntryInfo]) ?? PdfPortfolioViewType.Details };
			}
			set {
				// Default values and duplicates are dropped first. For example, { Tile, Tile }
				// collapses to { Tile } and takes the View-only branch. { Details, Tile } keeps
				// both and is written as a Layout array.
				var tmp = value?.Where(item => item != default).Distinct().ToArray();
				if (tmp == null || tmp.Length == 0 || (tmp.Length == 1 && tmp[0] == PdfPortfolioViewType.Details))
				{
					// Details.
					dictionary.Remove(ViewEntryInfo.Key);
					dictionary.Remove(NavigatorEntryInfo.Key);
					return;
				}
				if (tmp.Length == 1 && (tmp[0] == PdfPortfolioViewType.Tile || tmp[0] == PdfPortfolioViewType.Hidden))
				{
					dictionary[ViewEntryInfo] = PdfEnum.GetName(tmp[0]);
					dictionary.Remove(NavigatorEntryInfo.Key);
					return;
				}

				dictionary[ViewEntryInfo] = CName;
				var navigator = PdfDictionary.Create(1);
				if (tmp.Length == 1)
				{
					navigator.Add(NavigatorLayoutEntryInfo.Key, PdfEnum.GetName(tmp[0]));
				}
				else
				{
					var layout = PdfArray.Create(tmp.Length);
					for (var i = 0; i < tmp.Length; i++)
						layout.Add(PdfEnum.GetName(tmp[i]));
					navigator.Add(NavigatorLayoutEntryInfo.Key, layout);
				}

				dictionary[NavigatorEntryInfo] = PdfIndirectObject.Create(navigator);
			}
		}

		#endregion

		#endregion
	}
}
