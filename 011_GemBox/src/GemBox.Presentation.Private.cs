/*
 * Stores a processing-instruction node with a required name and a trimmed label, and parses a
 * property string into up to four named values. ParseDeclaration first lets TokenParser handle a
 * keyword-only value. Otherwise it walks the string token by token. A list of one or two
 * unit-bearing numbers fills the first two slots, and other tokens are matched against fixed
 * string tables to fill the third or fourth slot. An unrecognised token or a refused slot ends
 * parsing without calling SetValues.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Win32;

internal sealed class ProcessingInstructionNode : INode2
{
	private string label;
	private readonly string name;

	public ProcessingInstructionNode(string name, string value)
	{
		// A null or empty name is rejected, but the value may be null.
		if (string.IsNullOrEmpty(name))
			throw new ArgumentException(StringTable.GetString(-1060905054), StringTable.GetString(-1060908929));

		this.name = name;
		this.SetLabel(value);
	}

	public string GetName()
	{
		return this.name;
	}

	public override NodeKind2 NodeKind
	{
		get { return NodeKind2.ProcessingInstruction; }
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		// Null stays null; any other value loses its leading and trailing whitespace, so GetLabel
		// never returns padded text.
		this.label = value?.Trim();
	}
}

internal static class XmlDeclarationParser
{
	/// <summary>
	/// Serves as the per-item check for ReadTokenList: an item is accepted when TokenParser can
	/// read it as a number with a unit, and the parsed parts are discarded.
	/// </summary>
	private static bool IsEmu(string parts)
	{
		double num;
		string text;
		return TokenParser.TryParseDoubleWithUnit(parts, out num, out text);
	}

	private static bool IsColorName(string str)
	{
		if (str == null)
			return false;

		// Matching checks the length first, then one character, before the exact comparisons, so
		// only lengths 2, 5 and 6 can match; null and every other length give false.
		switch (str.Length)
		{
			case 2:
				switch (str[0])
				{
					case 'A':
						return str == StringTable.GetString(-1060916205) || str == StringTable.GetString(-1060871389) || str == StringTable.GetString(-1060916124);
					case 'B':
						return str == StringTable.GetString(-1060916160) || str == StringTable.GetString(-1060916135);
					case 'a':
						return str == StringTable.GetString(-1060916099) || str == StringTable.GetString(-1060916106) || str == StringTable.GetString(-1060916145);
					case 'b':
						return str == StringTable.GetString(-1060916142) || str == StringTable.GetString(-1060915797);
				}
				return false;
			case 5:
				return str == StringTable.GetString(-1060915715);
			case 6:
				switch (str[2])
				{
					case 'S':
						return str == StringTable.GetString(-1060915780) || str == StringTable.GetString(-1060915791);
					case 'd':
						return str == StringTable.GetString(-1060915736);
					case 's':
						return str == StringTable.GetString(-1060915834) || str == StringTable.GetString(-1060915813);
					case 't':
						return str == StringTable.GetString(-1060871415);
				}
				return false;
		}

		return false;
	}

	private static bool IsHexColor(string str)
	{
		if (!(str == StringTable.GetString(-1060915727) || str == StringTable.GetString(-1060915776)))
			return false;
		
		return true;
	}

	public static void ParseDeclaration(string propertyName, PropertySet2 value, ConfigContext context)
	{
		// All four keys start out null; a key still null at the end is left out of SetValues.
		var colorKeyWords = new NameTable2 { { StringTable.GetString(-1060915760), null }, { StringTable.GetString(-1060915935), null }, { StringTable.GetString(-1060915917), null }, { StringTable.GetString(-1060915942), null } };

		if (TokenParser.TryDispatchKeyword(propertyName, value, colorKeyWords.Keys, context))
			return;

		int index = 0;

		while (TokenParser.SkipWhitespace(propertyName, ref index))
		{
			string parts;
			if (TokenParser.ReadTokenList(propertyName, ref index, out parts, 2, IsEmu, false))
			{
				var colorParts = TokenParser.SplitBySpace(parts);

				if (colorKeyWords.TrySetValue(StringTable.GetString(-1060915760), colorParts[0]))
				{
					// With a single number, the same text fills both the first and the second
					// slot.
					if (colorKeyWords.TrySetValue(StringTable.GetString(-1060915935), colorParts.Length == 2 ? colorParts[1] : colorParts[0]))
						continue;
				}

				// A slot was refused here, so nothing is applied.
				return;
			}

			if (!TokenParser.ReadToken(propertyName, ref index, out string name, false))
				break;

			if (IsHexColor(name))
			{
				if (!colorKeyWords.TrySetValue(StringTable.GetString(-1060915917), name))
					return;

				continue;
			}

			if (IsColorName(name))
			{
				if (!colorKeyWords.TrySetValue(StringTable.GetString(-1060915942), name))
					return;

				continue;
			}

			// A token that is neither a number list, a hex color nor a color name stops parsing,
			// and nothing is applied.
			return;
		}

		// Only the slots that received a value are passed on.
		value.SetValues(colorKeyWords.Where(x => x.Value != null), context);
	}
}
