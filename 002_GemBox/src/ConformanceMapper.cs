/*
 * Packs a PDF/A level into one integer, with the part number in the low byte and the conformance
 * letter in the next byte. The extension methods read the two fields back, and TryParse builds the
 * value from single-character strings.
 */
using System.Globalization;

internal static class ConformanceMapper
{
	public static bool IsSet(this PdfALevel level)
	{
		// Any nonzero packed value counts as set.
		return level != 0;
	}

	public static int GetCount(this PdfALevel level)
	{
		return (byte)(int)level;
	}

	public static char GetLetter(this PdfALevel level)
	{
		return (char)(byte)((int)level >> 8);
	}

	public static bool IsLetterA(this PdfALevel level)
	{
		return GetLetter(level) == 'A';
	}

	public static bool IsCountOne(this PdfALevel level)
	{
		return GetCount(level) == 1;
	}

	public static bool IsMultiA(this PdfALevel level)
	{
		return GetCount(level) > 1 && GetLetter(level) == 'A';
	}

	public static bool TryGetParts(this PdfALevel level, out string part, out string conformance)
	{
		if (IsSet(level))
		{
			part = GetCount(level).ToString(CultureInfo.InvariantCulture);
			conformance = GetLetter(level).ToString();
			return true;
		}
		part = null;
		conformance = null;
		return false;
	}

	public static bool TryParse(string part, string conformance, out PdfALevel level)
	{
		if (part.Length == 1 && conformance.Length == 1)
		{
			int number = part[0] - '0';
			int letter = conformance[0];
			if (number >= 1 && letter >= 'A')
			{
				// Part "2" with conformance "B" gives ('B' << 8) | 2 = 0x4202.
				level = (PdfALevel)(letter << 8 | number);
				return true;
			}
		}
		level = PdfALevel.None;
		return false;
	}
}
