/*
 * Builds strings from format patterns held in StringTable, with one small wrapper per pattern.
 * Every wrapper goes through FormatText and so formats with the invariant culture. JoinItems
 * flattens a sequence into one string, either with a plain separator or with a distinct connector
 * before the last item. FormatList and FormatTypeList use JoinItems for the lists they embed.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;

internal abstract class FormatHelper {

	protected FormatHelper() {}

	/// <summary>
	/// Invariant culture makes numbers and dates format the same way whatever the machine's
	/// regional settings.
	/// </summary>
	public static readonly IFormatProvider InvariantProvider = CultureInfo.InvariantCulture;

	/// <summary>
	/// Zero items give an empty string, and one item is returned unchanged. With useConjunction
	/// null the items are joined by separator alone. Otherwise the items before the last are
	/// separated by separator, and the last is preceded by one of two StringTable labels chosen by
	/// the flag. For example, a, b and c become a, separator, b, label, c.
	/// </summary>
	public static string JoinItems(IEnumerable items, string separator, bool? useConjunction) {

		// Calls ToString on each element, so a null element throws. The sequence is enumerated
		// once into an array.
		var strs = items.Cast<object>().Select(obj => obj.ToString()).ToArray();
		var strsLen = strs.Length;
		switch (strsLen) {
			case 0:
				return string.Empty;
			case 1:
				return strs[0];
			default:
				if (useConjunction == null) {
					return string.Join(separator, strs);
				} else {
					var resultSB = StringBuilderPool.clfk(0x10);
					resultSB.Append(strs[0]);
					// Covers only the middle items. With two items the loop does nothing and the
					// result is the first item, the label and the last item, with no separator.
					for (int i = 1; i < strs.Length - 1; i++) {
						resultSB.Append(separator).Append(strs[i]);
					}
					resultSB.Append(((bool)useConjunction) ? StringTable.GetLabel(-535572382) : StringTable.GetLabel(-535490703));
					resultSB.Append(strs[strs.Length - 1]);

					return StringBuilderPool.clfm(resultSB);
				}
		}
	}


	public static string FormatText(string format, object[] args) {

		return string.Format(FormatHelper.InvariantProvider, format, args);
	}

	public static string FormatPairValue(object first, object second) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490708), new object[] { first, second });
	}

	public static string FormatValue(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490912), new object[] { value });
	}

	public static string FormatOperand(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490822), new object[] { value });
	}

	public static string FormatArgument(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535491045), new object[] { value });
	}

	public static string FormatItem(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535491020), new object[] { value });
	}

	public static string FormatList(object[] items) {

		// Joins the items with the same separator label as FormatTypeList, but with the
		// conjunction flag false, then wraps the result in its own pattern.
		return FormatHelper.FormatText(StringTable.GetLabel(-535490951), new object[] { FormatHelper.JoinItems(items, StringTable.GetLabel(-535621664), false) });
	}

	public static string FormatQuoted(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490174), new object[] { value });
	}

	public static string FormatTitled(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490130), new object[] { value });
	}

	public static string FormatRange(object first, object second) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490100), new object[] { first, second });
	}

	public static string FormatIndex(int index) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490284), new object[] { index });
	}

	public static string FormatCount(object count) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490250), new object[] { count });
	}

	public static string FormatName(string name) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490184), new object[] { name });
	}

	public static string FormatPath(string path) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490380), new object[] { path });
	}

	public static string FormatKey(string key) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490510), new object[] { key });
	}

	public static string FormatTag(string tag) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489583), new object[] { tag });
	}

	public static string FormatPairNames(string first, string second) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489773), new object[] { first, second });
	}

	public static string FormatHeader(string text) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489721), new object[] { text });
	}

	public static string FormatCaption(string text) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489907), new object[] { text });
	}

	public static string FormatBinary(object left, object right) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489881), new object[] { left, right });
	}

	public static string FormatTriple(object first, object second, object third) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535489821), new object[] { first, second, third });
	}

	public static string FormatWrapped(object value) {

		return FormatHelper.FormatText(StringTable.GetLabel(-535490014), new object[] { value });
	}

	public static string FormatTypeList(Type type, string[] names) {

		// The conjunction flag is true here, so the last type name gets the other connector label
		// from the one FormatList uses.
		return FormatHelper.FormatText(StringTable.GetLabel(-535489151), new object[] { type, FormatHelper.JoinItems(names, StringTable.GetLabel(-535621664), true) });
	}
}
