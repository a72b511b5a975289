/// <summary>
/// Builds a fixed table once from fifteen pairs of string-table entries and resolves a kind, a key
/// and, for one kind, a value to one of those pairs' first strings, or to null when nothing
/// matches.
/// </summary>
internal static class LabelResolver
{
	/// <summary>
	/// Assigned only in the static constructor, since it is readonly.
	/// </summary>
	public static readonly SettingsBuilder Table;
	static LabelResolver()
	{
		// Each sxk call receives two string-table entries, and the builder's sxm() result becomes
		// Table. The first entries of these fifteen calls are exactly the values Resolve can
		// return, and each of them comes from one branch.
		SettingsBuilder builder = new SettingsBuilder();
		builder.sxk((string)StringTable.bvwc(-1060771528),(string)StringTable.bvwc(-1060769879));
		builder.sxk((string)StringTable.bvwc(-1060771579),(string)StringTable.bvwc(-1060769872));
		builder.sxk((string)StringTable.bvwc(-1060769895),(string)StringTable.bvwc(-1060769796));
		builder.sxk((string)StringTable.bvwc(-1060770691),(string)StringTable.bvwc(-1060769842));
		builder.sxk((string)StringTable.bvwc(-1060769825),(string)StringTable.bvwc(-1060770013));
		builder.sxk((string)StringTable.bvwc(-1060770033),(string)StringTable.bvwc(-1060770029));
		builder.sxk((string)StringTable.bvwc(-1060769921),(string)StringTable.bvwc(-1060769981));
		builder.sxk((string)StringTable.bvwc(-1060773713),(string)StringTable.bvwc(-1060773705));
		builder.sxk((string)StringTable.bvwc(-1060773757),(string)StringTable.bvwc(-1060773659));
		builder.sxk((string)StringTable.bvwc(-1060773645),(string)StringTable.bvwc(-1060773675));
		builder.sxk((string)StringTable.bvwc(-1060773853),(string)StringTable.bvwc(-1060773883));
		builder.sxk((string)StringTable.bvwc(-1060773869),(string)StringTable.bvwc(-1060773765));
		builder.sxk((string)StringTable.bvwc(-1060773819),(string)StringTable.bvwc(-1060773462));
		builder.sxk((string)StringTable.bvwc(-1060773450),(string)StringTable.bvwc(-1060773477));
		builder.sxk((string)StringTable.bvwc(-1060773401),(string)StringTable.bvwc(-1060773436));
		Table = builder.sxm();
	}
	/// <summary>
	/// Checks kind against three string-table entries in turn, and an unmatched kind yields null.
	/// String == compares ordinally and accepts null on either side.
	/// </summary>
	public static string Resolve(string kind, string key, object value)
	{
		if (kind == StringTable.bvwc(-1060891403))
		{
			// The value is reduced to its ToString() text, and a null value becomes a null text
			// without throwing.
			string text = value != null ? value.ToString() : null;
			// One particular text returns the same result whatever the key.
			if (text == StringTable.bvwc(-1060891242))
			{
				return StringTable.bvwc(-1060770691);
			}
			// A second text, or a null value, falls through to a lookup on key; any other text
			// yields null.
			if (text == StringTable.bvwc(-1060773424) || text == null)
			{
				if (key == StringTable.bvwc(-1060771660))
				{
					return StringTable.bvwc(-1060771528);
				}
				if (key == StringTable.bvwc(-1060771705))
				{
					return StringTable.bvwc(-1060769895);
				}
				if (key == StringTable.bvwc(-1060771693))
				{
					return StringTable.bvwc(-1060769825);
				}
				if (key == StringTable.bvwc(-1060771600))
				{
					return StringTable.bvwc(-1060770033);
				}
				if (key == StringTable.bvwc(-1060771627))
				{
					return StringTable.bvwc(-1060769921);
				}
				return null;
			}
			return null;
		}
		// This kind has no case for the key that the other two kinds test first, so that key
		// yields null here.
		if (kind == StringTable.bvwc(-1060891438))
		{
			if (key == StringTable.bvwc(-1060771705))
			{
				return StringTable.bvwc(-1060773869);
			}
			if (key == StringTable.bvwc(-1060771693))
			{
				return StringTable.bvwc(-1060773819);
			}
			if (key == StringTable.bvwc(-1060771600))
			{
				return StringTable.bvwc(-1060773450);
			}
			if (key == StringTable.bvwc(-1060771627))
			{
				return StringTable.bvwc(-1060773401);
			}
			return null;
		}
		// This kind ignores value and maps the same five keys as the first kind to five different
		// results.
		if (kind == StringTable.bvwc(-1060891636))
		{
			if (key == StringTable.bvwc(-1060771660))
			{
				return StringTable.bvwc(-1060771579);
			}
			if (key == StringTable.bvwc(-1060771705))
			{
				return StringTable.bvwc(-1060773713);
			}
			if (key == StringTable.bvwc(-1060771693))
			{
				return StringTable.bvwc(-1060773757);
			}
			if (key == StringTable.bvwc(-1060771600))
			{
				return StringTable.bvwc(-1060773645);
			}
			if (key == StringTable.bvwc(-1060771627))
			{
				return StringTable.bvwc(-1060773853);
			}
			return null;
		}
		return null;
	}
}
