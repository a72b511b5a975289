/*
 * Maps ByteSequence keys to CacheEntry2 parts. Keys come from MakeKey, which may add an index
 * prefix; GetKeyIndex and StripIndexPrefix parse that prefix back out. MakeUniqueName appends a
 * counter until no key matches, and TryGetKey finds a stored part's key by scanning.
 */
using System;
using System.Collections.Generic;

internal sealed class EntryMap : EntryDictionary<ByteSequence, CacheEntry2>
{
	internal EntryMap(ElementNode node) : base(node)
	{
	}

	private protected override Operand CreatePartAcl(CacheEntry2 range)
	{
		return range.__n40a31f4507e2f97af99c23f0();
	}

	public KeyValuePair<ByteSequence, CacheEntry2> RegisterNewPart(string text)
	{
		// A new part is keyed by its text alone, with no index prefix.
		CacheEntry2 range = CacheEntry2.aidb(text);
		range.aidn();

		ByteSequence name = MakeKey(text, 0);

		ayyx(name, range);
		return new KeyValuePair<ByteSequence, CacheEntry2>(name, range);
	}

	public KeyValuePair<ByteSequence, CacheEntry2> RegisterExistingPart(string text)
	{
		ByteSequence name;
		CacheEntry2 range = CacheEntry2.aidd(text, this, false, 0, out name);

		ayyx(name, range);
		return new KeyValuePair<ByteSequence, CacheEntry2>(name, range);
	}

	private protected override void ValidatePart(CacheEntry2 range)
	{
		base.ValidatePart(range);

		// Beyond the base checks, a part whose cykc is null is rejected.
		if (range.cykc == null)
			throw new ArgumentException(ResourceStrings.GetString(-1864736940), ResourceStrings.GetString(-1864736854));
	}

	internal bool TryGetKey(CacheEntry2 range, out ByteSequence name)
	{
		// Linear scan comparing values with ==; the first match wins, and null with false means
		// not found.
		using (var enumerator = ayzb())
		{
			while (enumerator.MoveNext())
			{
				var item = enumerator.Current;
				if (item.Value == range)
				{
					name = item.Key;
					return true;
				}
			}
		}

		name = null;
		return false;
	}

	internal static ByteSequence MakeKey(string text, int includedCount)
	{
		// With includedCount 0 the key is the plain text; otherwise the count is placed between
		// two resource strings in front of it.
		return ByteSequence.ParseWithEncoding(includedCount == 0 ? text : ResourceStrings.GetString(-1865223523) + includedCount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1865223481) + text, (EncodingKind2)ByteReaderFactory.GetEmpty(), StringEncodingKind.Literal);
	}

	internal string MakeUniqueName(string name, bool addNumberAtBeginning, int includedCount, out ByteSequence footnoteName)
	{
		footnoteName = MakeKey(name, includedCount);

		// While the key is taken, tries the counters 1, 2 and so on after a separator until one is
		// free. With addNumberAtBeginning false, the counter goes before the extension ("a.png"
		// gives a, separator, 1, ".png"); with it true, the counter follows the whole name.
		while (ayyu(footnoteName))
		{
			string baseName;
			string ext;
			
			if (addNumberAtBeginning)
			{
				baseName = name;
				ext = string.Empty;
			}
			else
			{
				baseName = System.IO.Path.GetFileNameWithoutExtension(name);
				ext = System.IO.Path.GetExtension(name) ?? string.Empty;
			}

			int fileCounter = 0;

			do
			{
				fileCounter++;
				name = baseName + ResourceStrings.GetString(-1865222804) + fileCounter.ToString(System.Globalization.CultureInfo.InvariantCulture) + ext;
				footnoteName = MakeKey(name, includedCount);
			}
			while (ayyu(footnoteName));
		}

		return name;
	}

	internal static int GetKeyIndex(ByteSequence name)
	{
		string nameStr = name.ToString();

		// Reads digits right to left and stops before the leading '<': "<12>name" has
		// lastDigitIndex 2, so num = 2*1 + 1*10 = 12. A key without the prefix gives 0.
		if (TryFindIndexEnd(nameStr, out int lastDigitIndex))
		{
			int num = 0;
			int index = lastDigitIndex;
			int pow = 1;

			while (index > 0)
			{
				num += ((nameStr[index] - '0') * pow);
				index--;
				pow *= 10;
			}

			return num;
		}
		else
			return 0;
	}

	internal static ByteSequence StripIndexPrefix(ByteSequence name)
	{
		string nameStr = name.ToString();

		if (!TryFindIndexEnd(nameStr, out int lastDigitIndex))
			return name;

		// Skips the last digit and the '>', so "<12>name" becomes "name".
		return MakeKey(nameStr.Substring(lastDigitIndex + 2), 0);
	}

	/// <summary>
	/// Succeeds only for '&lt;', then one or more digits, then '&gt;' before the end; "&lt;&gt;x",
	/// "&lt;12" and "&lt;1a&gt;" all fail.
	/// </summary>
	private static bool TryFindIndexEnd(string str, out int lastDigitIndex)
	{
		int length = str.Length;

		if (length == 0 || str[0] != '<')
		{
			lastDigitIndex = -1;
			return false;
		}

		int i = 1;

		while (i < length)
		{
			var chr = str[i];

			if (chr == '>')
				break;
		
			if (chr < '0' || chr > '9')
			{
				lastDigitIndex = -1;
				return false;
			}

			i++;
		}

		if (i == 1 || i == length)
		{
			lastDigitIndex = -1;
			return false;
		}

		lastDigitIndex = i - 1;
		return true;
	}
}
