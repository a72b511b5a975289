/*
 * Maps Open XML attribute strings to and from the library's enums for sheet views, pivot tables,
 * tables and workbook calculation mode, and converts relationship targets to and from file paths.
 * Readers call the To* methods and writers call the From* methods. Unknown input is handled in two
 * ways: view type, pivot field display format and totals-row function fall back to a default
 * value, while the other mappings throw. The NotSupported helpers only build a
 * SpreadsheetException, and callers throw it.
 */
using GemBox.OpenXml;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.PivotTables;
using System;
using System.Globalization;
using System.IO;
using GemBox.Spreadsheet.CalculationEngine;

using T = GemBox.Spreadsheet.Tables;

namespace GemBox.Spreadsheet.OpenXml
{
	internal static class OpenXmlConvert
	{
		#region Main.xml

		/// <summary>
		/// Matching is exact and case-sensitive; any other string, null included, gives Normal, so
		/// "Normal" or "PageLayout" would read as a normal view.
		/// </summary>
		public static ViewType ToViewType(string viewType)
		{
			switch (viewType)
			{
				case "pageBreakPreview":
					return ViewType.PageBreakPreview;
				case "pageLayout":
					return ViewType.PageLayout;
				default: // "normal"
					return ViewType.Normal;
			}
		}

		/// <summary>
		/// The inverse of ToViewType, so each of the three values survives a write and a read
		/// unchanged.
		/// </summary>
		public static string FromViewType(ViewType viewType)
		{
			switch (viewType)
			{
				case ViewType.PageBreakPreview:
					return "pageBreakPreview";
				case ViewType.PageLayout:
					return "pageLayout";
				default: // ViewType.Normal
					return "normal";
			}
		}

		#endregion

		#region PivotTable.xml

		/// <summary>
		/// Used only on write, with no matching To method here; an unlisted value throws, for
		/// example "Open XML 'PivotCacheSourceType' with value '99' is not supported." for an
		/// undefined value 99.
		/// </summary>
		public static string FromPivotCacheSourceType(
			PivotCacheSourceType value)
		{
			switch (value)
			{
				case PivotCacheSourceType.Consolidation:
					return "consolidation";

				case PivotCacheSourceType.External:
					return "external";

				case PivotCacheSourceType.Scenario:
					return "scenario";

				case PivotCacheSourceType.Worksheet:
					return "worksheet";

				default:
					throw NotSupported(value);
			}
		}

		/// <summary>
		/// The spellings must match exactly, such as "countNums" and "stdDevp" with a lowercase p,
		/// which differs from the "stdDevP" spelling in FromPivotItemType.
		/// </summary>
		public static string FromPivotFieldCalculationType(
			PivotFieldCalculationType value)
		{
			switch (value)
			{
				case PivotFieldCalculationType.Sum:
					return "sum";
				case PivotFieldCalculationType.Count:
					return "count";
				case PivotFieldCalculationType.Average:
					return "average";
				case PivotFieldCalculationType.Max:
					return "max";
				case PivotFieldCalculationType.Min:
					return "min";
				case PivotFieldCalculationType.Product:
					return "product";
				case PivotFieldCalculationType.CountNums:
					return "countNums";
				case PivotFieldCalculationType.StdDev:
					return "stdDev";
				case PivotFieldCalculationType.StdDevp:
					return "stdDevp";
				case PivotFieldCalculationType.Var:
					return "var";
				case PivotFieldCalculationType.Varp:
					return "varp";

				default:
					throw NotSupported(value);
			}
		}

		/// <summary>
		/// True for exactly six formats: the three parent percentages, running-total percentage and
		/// both ranks. False for every other value, Normal included.
		/// </summary>
		public static bool IsExtPivotFieldDisplayFormat(
			PivotFieldDisplayFormat value)
		{
			switch (value)
			{
				case PivotFieldDisplayFormat.PercentageOfParent:
				case PivotFieldDisplayFormat.PercentageOfParentColumn:
				case PivotFieldDisplayFormat.PercentageOfParentRow:
				case PivotFieldDisplayFormat.PercentageOfRunningTotal:
				case PivotFieldDisplayFormat.RankAscending:
				case PivotFieldDisplayFormat.RankDecending:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// An unrecognized or null string becomes Normal instead of throwing, so a file with an
		/// unknown display format still loads. "percentDiff" maps to PercentageOfDifference.
		/// </summary>
		public static PivotFieldDisplayFormat ToPivotFieldDisplayFormat(string value)
		{
			switch (value)
			{
				case "normal":
					return PivotFieldDisplayFormat.Normal;
				case "difference":
					return PivotFieldDisplayFormat.Difference;
				case "index":
					return PivotFieldDisplayFormat.Index;
				case "percent":
					return PivotFieldDisplayFormat.Percent;
				case "percentDiff":
					return PivotFieldDisplayFormat.PercentageOfDifference;
				case "percentOfCol":
					return PivotFieldDisplayFormat.PercentageOfColumn;
				case "percentOfRow":
					return PivotFieldDisplayFormat.PercentageOfRow;
				case "percentOfTotal":
					return PivotFieldDisplayFormat.PercentageOfTotal;
				case "runTotal":
					return PivotFieldDisplayFormat.RunTotal;
				case "percentOfParent":
					return PivotFieldDisplayFormat.PercentageOfParent;
				case "percentOfParentCol":
					return PivotFieldDisplayFormat.PercentageOfParentColumn;
				case "percentOfParentRow":
					return PivotFieldDisplayFormat.PercentageOfParentRow;
				case "percentOfRunningTotal":
					return PivotFieldDisplayFormat.PercentageOfRunningTotal;
				case "rankAscending":
					return PivotFieldDisplayFormat.RankAscending;
				case "rankDescending":
					return PivotFieldDisplayFormat.RankDecending;
				default:
					return PivotFieldDisplayFormat.Normal;
			}
		}

		/// <summary>
		/// The inverse of ToPivotFieldDisplayFormat, so each of the fifteen listed values
		/// round-trips; an unlisted value is written as "normal".
		/// </summary>
		public static string FromPivotFieldDisplayFormat(
			PivotFieldDisplayFormat value)
		{
			switch (value)
			{
				case PivotFieldDisplayFormat.Normal:
					return "normal";

				case PivotFieldDisplayFormat.Difference:
					return "difference";

				case PivotFieldDisplayFormat.Index:
					return "index";

				case PivotFieldDisplayFormat.Percent:
					return "percent";

				case PivotFieldDisplayFormat.PercentageOfDifference:
					return "percentDiff";

				case PivotFieldDisplayFormat.PercentageOfColumn:
					return "percentOfCol";

				case PivotFieldDisplayFormat.PercentageOfRow:
					return "percentOfRow";

				case PivotFieldDisplayFormat.PercentageOfTotal:
					return "percentOfTotal";

				case PivotFieldDisplayFormat.RunTotal:
					return "runTotal";

				case PivotFieldDisplayFormat.PercentageOfParent:
					return "percentOfParent";

				case PivotFieldDisplayFormat.PercentageOfParentColumn:
					return "percentOfParentCol";

				case PivotFieldDisplayFormat.PercentageOfParentRow:
					return "percentOfParentRow";

				case PivotFieldDisplayFormat.PercentageOfRunningTotal:
					return "percentOfRunningTotal";

				case PivotFieldDisplayFormat.RankAscending:
					return "rankAscending";

				case PivotFieldDisplayFormat.RankDecending:
					return "rankDescending";

				default:
					return "normal";
			}
		}

		#endregion

		#region Table.xml

		/// <summary>
		/// An unknown or null string becomes Custom, the same result as "custom", so reading never
		/// fails here.
		/// </summary>
		public static T.TotalsRowFunction ToTotalsRowFunction(string value)
		{
			switch (value)
			{
				case "average":
					return T.TotalsRowFunction.Average;
				case "count":
					return T.TotalsRowFunction.Count;
				case "countNums":
					return T.TotalsRowFunction.CountNumber;
				case "custom":
					return T.TotalsRowFunction.Custom;
				case "max":
					return T.TotalsRowFunction.Max;
				case "min":
					return T.TotalsRowFunction.Min;
				case "none":
					return T.TotalsRowFunction.None;
				case "stdDev":
					return T.TotalsRowFunction.StdDev;
				case "sum":
					return T.TotalsRowFunction.Sum;
				case "var":
					return T.TotalsRowFunction.Var;

				default:
					return T.TotalsRowFunction.Custom;
			}
		}

		/// <summary>
		/// The inverse of ToTotalsRowFunction; any value outside the ten listed is written as
		/// "custom".
		/// </summary>
		public static string FromTotalsRowFunction(T.TotalsRowFunction value)
		{
			switch (value)
			{
				case T.TotalsRowFunction.Average:
					return "average";
				case T.TotalsRowFunction.Count:
					return "count";
				case T.TotalsRowFunction.CountNumber:
					return "countNums";
				case T.TotalsRowFunction.Custom:
					return "custom";
				case T.TotalsRowFunction.Max:
					return "max";
				case T.TotalsRowFunction.Min:
					return "min";
				case T.TotalsRowFunction.None:
					return "none";
				case T.TotalsRowFunction.StdDev:
					return "stdDev";
				case T.TotalsRowFunction.Sum:
					return "sum";
				case T.TotalsRowFunction.Var:
					return "var";

				default:
					return "custom";
			}
		}

		/// <summary>
		/// Unlike the display-format mapping, an unknown string throws here. The abbreviated "avg"
		/// maps to Average, and "stdDevP" and "varP" use an uppercase P.
		/// </summary>
		public static PivotItemType ToPivotItemType(string value)
		{
			switch (value)
			{
				case "avg":
					return PivotItemType.Average;
				case "blank":
					return PivotItemType.Blank;
				case "count":
					return PivotItemType.Count;
				case "countA":
					return PivotItemType.CountA;
				case "data":
					return PivotItemType.Data;
				case "default":
					return PivotItemType.Default;
				case "grand":
					return PivotItemType.Grand;
				case "max":
					return PivotItemType.Max;
				case "min":
					return PivotItemType.Min;
				case "product":
					return PivotItemType.Product;
				case "stdDev":
					return PivotItemType.StdDev;
				case "stdDevP":
					return PivotItemType.StdDevP;
				case "sum":
					return PivotItemType.Sum;
				case "var":
					return PivotItemType.Var;
				case "varP":
					return PivotItemType.VarP;
				default:
					throw new ArgumentOutOfRangeException("Unrecognized pivot item type: " + value);
			}

		}

		/// <summary>
		/// The exact inverse of ToPivotItemType for its fifteen values; any other value throws.
		/// </summary>
		public static string FromPivotItemType(PivotItemType value)
		{
			switch (value)
			{
				case PivotItemType.Average:
					return "avg";
				case PivotItemType.Blank:
					return "blank";
				case PivotItemType.Count:
					return "count";
				case PivotItemType.CountA:
					return "countA";
				case PivotItemType.Data:
					return "data";
				case PivotItemType.Default:
					return "default";
				case PivotItemType.Grand:
					return "grand";
				case PivotItemType.Max:
					return "max";
				case PivotItemType.Min:
					return "min";
				case PivotItemType.Product:
					return "product";
				case PivotItemType.StdDev:
					return "stdDev";
				case PivotItemType.StdDevP:
					return "stdDevP";
				case PivotItemType.Sum:
					return "sum";
				case PivotItemType.Var:
					return "var";
				case PivotItemType.VarP:
					return "varP";
				default:
					throw new ArgumentOutOfRangeException("Unrecognized pivot item type: " + value.ToString());
			}
		}

		#endregion

		#region Workbook.xml

		/// <summary>
		/// Only the three listed strings are accepted; anything else, null included, throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static CalculationMode ToCalculationMode(string value)
		{
			switch (value)
			{
				case "auto":
					return CalculationMode.Automatic;
				case "autoNoTable":
					return CalculationMode.AutomaticNoTable;
				case "manual":
					return CalculationMode.Manual;

				default:
					throw new ArgumentOutOfRangeException("Unrecognized calculation mode: " + value);
			}
		}

		/// <summary>
		/// The inverse of ToCalculationMode; an undefined enum value throws instead of falling back
		/// to a default.
		/// </summary>
		public static string FromCalculationMode(CalculationMode value)
		{
			switch (value)
			{
				case CalculationMode.Automatic:
					return "auto";
				case CalculationMode.AutomaticNoTable:
					return "autoNoTable";
				case CalculationMode.Manual:
					return "manual";

				default:
					throw new ArgumentOutOfRangeException("Unrecognized calculation mode: " + value.ToString());
			}
		}

		#endregion

		#region Path in relationship

		/// <summary>
		/// Converts OpenXml relationship 'Target' to path.
		/// </summary>
		public static string ToPath(string relationshipTarget)
		{
			// Check if relationshipTarget is an URI to file.
			if (!Uri.TryCreate(relationshipTarget, UriKind.Absolute, out Uri uri) || !uri.IsFile)
				return relationshipTarget;
			return uri.LocalPath;
		}

		/// <summary>
		/// Converts path to OpenXml relationship 'Target'.
		/// </summary>
		public static string FromPath(string path)
		{
			// Check if path is an URI to file.
			if (!Uri.TryCreate(path, UriKind.Absolute, out Uri uri))
				return $"file:///{Path.GetFullPath(path)}";

			if (uri.IsFile && !path.StartsWith("file:///", StringComparison.Ordinal))
				return $"file:///{path}";

			return path;
		}

		#endregion

		#region Exceptions

		/// <summary>
		/// Formats the value with the invariant culture, so the message does not depend on the
		/// current culture, and uses T's simple type name, without its namespace, as the Open XML
		/// type.
		/// </summary>
		public static SpreadsheetException NotSupported<T>(T value)
			=> NotSupported<T>(Convert.ToString(value, CultureInfo.InvariantCulture));

		public static SpreadsheetException NotSupported<T>(string value)
			=> NotSupported(typeof(T).Name, value);

		/// <summary>
		/// Builds the exception the other two overloads lead to, with both values quoted in the
		/// invariant-culture message.
		/// </summary>
		public static SpreadsheetException NotSupported(string valueType, string value)
			=> new SpreadsheetException(string.Format(CultureInfo.InvariantCulture, "Open XML '{0}' with value '{1}' is not supported.", valueType, value));

		#endregion

		#region Encodings

		public const string ConditionalFormattingsExtensionUri = "{78C0D931-6437-407d-A8EE-F0AAD7539E65}";
		public const string ConditionalFormattingRuleExtensionUri = "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}";

		#endregion
	}
}
