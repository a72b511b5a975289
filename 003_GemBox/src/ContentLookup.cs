/*
 * Maps numeric keys to numbering entries and turns a zero-based index into display text: the entry
 * at or before the index supplies a style, start value and prefix, and with no usable entry the
 * text is just the index plus one.
 */
using System;
using GemBox.Spreadsheet;

internal sealed class ContentLookup : NodeBackedDictionary<CachedNumber, PageNumberField>
{
	internal ContentLookup(IEditable parent) : base(parent)
	{
		PdfObjectExtensions.AttachDictionary(this, parent.GetContext());
	}

	private protected override Value2 GetSource(PageNumberField i) => i.GetContext();

	internal string ResolveText(CachedNumber column)
	{
		if (this.Count == 0)
		{
			return (column.GetInt() + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		// When the exact key is missing, the loop keeps the last pair whose key is below the index
		// and stops at the first key at or above it, so the result depends on the enumeration
		// order.
		var key = column;
		if (!this.TryGetValue(column, out var value))
		{
			using (var enumerator = this.EnumeratePairs())
			{
				while (enumerator.MoveNext())
				{
					var pair = enumerator.Current;
					if (pair.Key.GetInt() >= column.GetInt())
					{
						break;
					}

					value = pair.Value;
					key = pair.Key;
				}
			}
		}

		if (value == null)
		{
			return (column.GetInt() + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		if (value.GetNumberingStyle() == 0)
		{
			return value.Prefix ?? String.Empty;
		}

		// The number counts on from the entry's key: key 3 with start value 10 gives 12 for index
		// 5.
		var suffix = NumberFormatter.FormatNumber(value.GetStartValue() + (column.GetInt() - key.GetInt()), value.GetNumberingStyle(), StringTable.GetLabel(-535600422));
		return value.Prefix + suffix;
	}
}
