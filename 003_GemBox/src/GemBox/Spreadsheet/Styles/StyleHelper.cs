/*
 * Decides whether a cascaded cell style must force its background color: it does only when the
 * default fill is a pattern fill of type None or Solid and some priority format supplies a
 * non-empty background color.
 */
using System.Linq;

namespace GemBox.Spreadsheet.Styles
{
	internal static class StyleHelper
	{
		public static bool ShouldBackgroundColorBeForced(CellStyle fullStyle)
		{
			// Styles without a cascading handler never force the color.
			var handler = fullStyle.Handler as CascadingFullStyleHandler;

			if (handler == null)
				return false;

			var defaultFormat = handler.DefaultHandler.Fill.Get();
			var priorityFormats = handler.PriorityFormats.Select(format => format?.Fill).ToList();

			var defaultFillData = defaultFormat?.Item as PatternFillData;
			if (defaultFillData == null || (defaultFillData.PatternType != FillPatternStyle.None && defaultFillData.PatternType != FillPatternStyle.Solid))
				return false;

			return priorityFormats.Any(fillData =>
			{
				var patternFillData = fillData?.Item as PatternFillData;
				return patternFillData != null && patternFillData.BackgroundColor.HasValue && !patternFillData.BackgroundColor.Value.IsEmpty;
			});
		}
	}
}
