/*
 * A list of LabelSets, one per indent level, with lightweight cursors for reading the weight and
 * label pairs inside a set.
 */
using System.Diagnostics;
using System.Linq;
using System.Reflection;

internal sealed class ValueSeries : ListBase<LabelSet>
{
	internal ValueSeries(Chart3 chart)
		: base((ChartComponent)chart)
	{
	}

	public Chart3 ToBaseSeries()
	{
		return (Chart3)ccsc();
	}

	public LabelSet AddValue(int? indentLevel)
	{
		// Creates the set, appends it through caqa and returns it so the caller can fill it.
		LabelSet listProps = new LabelSet(indentLevel);
		caqa(listProps);
		return listProps;
	}

	public ValueCursor FindRow(int indentLevel)
	{
		// Looks first for a set whose abfd() equals the level, then falls back to the set at that
		// position when capy() exceeds it; otherwise the cursor wraps null.
		LabelSet levelListProps =
			this.FirstOrDefault(f_dhw => f_dhw.abfd() == indentLevel) ??
			(capy() > indentLevel ? this[indentLevel] : null);

		return new ValueCursor(levelListProps);
	}

	[DefaultMember("Item")]
	internal readonly ref struct ValueCursor
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly LabelSet levelListProps;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public readonly int Count;

		public ValueCursor(LabelSet levelListProps)
		{
			this = default;

			this.levelListProps = levelListProps;
			// A null set gives Count 0.
			Count = levelListProps?.abfg() ?? 0;
		}

		public ValueCell GetCell(int indentLevel)
		{
			// A negative or out-of-range index yields a cell whose value is the index itself and
			// whose text is empty, e.g. GetCell(7) on three entries gives value 7 and text "7".
			if (indentLevel < 0 || !(levelListProps?.abfg() > indentLevel))
				return new ValueCell(indentLevel, null);

			return new ValueCell(levelListProps[indentLevel]);
		}

		public string FindText(double metricNumber)
		{
			LabelSet labels = levelListProps;
			if (labels == null)
				return null;

			// Exact double equality picks the first matching weight; no match returns null.
			var numFmtSymbol = labels.FirstOrDefault(f_dhw => f_dhw.GetWeight() == metricNumber)?.GetLabel();
			return numFmtSymbol;
		}
	}

	internal ref struct ValueCell
	{
		public ValueCell(double value, string text)
		{
			this.value = value;
			this.text = text;
		}

		public ValueCell(LabeledValue indent)
		{
			value = indent.GetWeight();
			text = indent.GetLabel();
		}

		public readonly double GetValue()
		{
			return value;
		}

		public string GetText()
		{
			// Formats the value with the current culture on first use and caches it; copies of
			// this ref struct do not share the cache.
			return text ?? (text = GetValue().ToString());
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double value;
	}
}
