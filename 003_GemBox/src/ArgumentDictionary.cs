/*
 * Parses command-line style tokens into name/value pairs and reads them back as strings, booleans,
 * ints or floats, falling back to one parent dictionary for names it lacks. Parse must run before
 * the getters. It stores each option name without its leading '-' or '+', so lookups and the key
 * validators work on the bare name. Options starting with '-' may take a value made of one or more
 * following tokens, while '+' options take none. An option with no value stores the label GetBool
 * reads as true for '-' and as false for '+'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal sealed class ArgumentDictionary : Dictionary<string, string>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ArgumentDictionary parent;

	public ArgumentDictionary()
	{
	}

	public ArgumentDictionary(ArgumentDictionary parent)
	{
		this.parent = parent;
	}

	public ArgumentDictionary GetParent()
	{
		return parent;
	}

	public void Parse(string[] args)
	{
		const char noseqstartchar1 = '-';
		const char seqstartchar1 = '+';

		string[] amend = args;
		int idx = -1;

		// Skips leading empty tokens; an empty or all-empty array leaves the dictionary unchanged.
		do
		{
			idx++;
			if (idx >= amend.Length)
				return;
		}
		while (amend[idx].Length <= 0);

		char ch1 = amend[idx][0];
		if (ch1 != noseqstartchar1 && ch1 != seqstartchar1)
			throw new ArgumentParseException(StringTable.GetLabel(-535653708) + amend[idx]);

		// A first token such as "-5" is rejected because a digit after the prefix marks a negative
		// number, not an option.
		if (amend[idx].Length >= 2 && char.IsDigit(amend[idx][1]))
			throw new ArgumentParseException(StringTable.GetLabel(-535653640) + amend[idx]);

		StringBuilder sb = new StringBuilder();

		while (idx < amend.Length)
		{
			// Each option token needs at least one character after its prefix, so a lone "-" or
			// "+" throws.
			if (amend[idx].Length <= 1)
				throw new ArgumentParseException(StringTable.GetLabel(-535653660) + amend[idx] + StringTable.GetLabel(-535653869));

			ch1 = amend[idx][0];
			string name = amend[idx++];

			while (idx < amend.Length && amend[idx].Length == 0)
				idx++;

			sb.Length = 0;

			// The option is the last non-empty token, so it becomes a flag with no value.
			if (idx >= amend.Length)
			{
				sb.Append(ch1 == noseqstartchar1 ? StringTable.GetLabel(-535564293) : StringTable.GetLabel(-535566353));
			}
			else
			{
				char ch2 = amend[idx][0];

				// A following token like "-x" is another option, so the current one becomes a
				// flag; a token like "-3" is a negative number and is taken as the value.
				if (ch2 == noseqstartchar1 || ch2 == seqstartchar1)
				{
					if (amend[idx].Length <= 1)
						throw new ArgumentParseException(StringTable.GetLabel(-535653831) + amend[idx] + StringTable.GetLabel(-535653852));

					if (!char.IsDigit(amend[idx][1]))
						sb.Append(ch1 == noseqstartchar1 ? StringTable.GetLabel(-535564293) : StringTable.GetLabel(-535566353));
				}

				if (sb.Length == 0)
				{
					// Only '-' options may carry a value.
					if (ch1 == seqstartchar1)
						throw new ArgumentParseException(StringTable.GetLabel(-535653802) + name + StringTable.GetLabel(-535653763));

					sb.Append(amend[idx++]);

					// Joins consecutive value tokens with single spaces up to the next option and
					// skips empty tokens, e.g. {"-out","a","b","-v"} gives out = "a b" and v = the
					// true label.
					while (idx < amend.Length)
					{
						if (amend[idx].Length == 0)
						{
							idx++;
							continue;
						}

						ch1 = amend[idx][0];

						if (ch1 == noseqstartchar1 || ch1 == seqstartchar1)
						{
							if (amend[idx].Length <= 1)
								throw new ArgumentParseException(StringTable.GetLabel(-535653831) + amend[idx] + StringTable.GetLabel(-535653852));

							if (!char.IsDigit(amend[idx][1]))
								break;
						}

						sb.Append(' ');
						sb.Append(amend[idx++]);
					}
				}
			}

			// A repeated option overwrites the earlier value.
			this[name.Substring(1)] = sb.ToString();
		}
	}

	public string FindValue(string name)
	{
		string value;

		// Checks the parent's own entries only, not the parent's parent.
		if (!TryGetValue(name, out value) && (parent == null || !parent.TryGetValue(name, out value)))
			return null;

		return value;
	}

	public bool GetBool(string name)
	{
		string cond = FindValue(name);

		if (cond == null)
			throw new ArgumentException(StringTable.GetLabel(-535653791) + name);

		// Any value other than the two flag labels is an ArgumentParseException; a missing name is
		// an ArgumentException.
		if (cond.Equals(StringTable.GetLabel(-535564293)))
			return true;

		if (cond.Equals(StringTable.GetLabel(-535566353)))
			return false;

		throw new ArgumentParseException(StringTable.GetLabel(-535572153) + name + StringTable.GetLabel(-535652977) + cond);
	}

	public int GetInt(string name)
	{
		string str = FindValue(name);

		if (str == null)
			throw new ArgumentException(StringTable.GetLabel(-535653791) + name);

		try
		{
			// Parses with the current culture; only a FormatException is rewrapped, so an
			// OverflowException passes through unchanged.
			return int.Parse(str);
		}
		catch (System.FormatException ex)
		{
			throw new System.FormatException(StringTable.GetLabel(-535572153) + name + StringTable.GetLabel(-535652952) + ex.Message);
		}
	}

	public float GetFloat(string name)
	{
		string str = FindValue(name);

		if (str == null)
			throw new ArgumentException(StringTable.GetLabel(-535653791) + name);

		try
		{
			// Parses with the current culture; as in GetInt, only a FormatException is rewrapped.
			return (float)float.Parse(str);
		}
		catch (System.FormatException ex)
		{
			throw new System.FormatException(StringTable.GetLabel(-535572153) + name + StringTable.GetLabel(-535652911) + ex.Message);
		}
	}

	/// <summary>
	/// Every key that starts with optionalChar must exactly match an entry of values,
	/// case-sensitively; with null values any such key throws.
	/// </summary>
	public void ValidateKeysByPrefix(char optionalChar, string[] values)
	{
		IEnumerator e = Keys.GetEnumerator();

		while (e.MoveNext())
		{
			var name = (string)e.Current;

			if (name.Length > 0 && name[0] == optionalChar)
			{
				int i;
				bool found = false;

				if (values != null)
				{
					for (i = values.Length - 1; i >= 0; i--)
					{
						if (name.Equals(values[i]))
						{
							found = true;
							break;
						}
					}
				}

				if (found == false)
					throw new ArgumentException(StringTable.GetLabel(-535652879) + name + StringTable.GetLabel(-535652896));
			}
		}
	}

	public void ValidateKeysByPrefix(char[] optionalChars, string[] values)
	{
		IEnumerator e = Keys.GetEnumerator();

		string charsString = new string(optionalChars);

		while (e.MoveNext())
		{
			var name = (string)e.Current;

			// The reverse test: keys whose first character is not among optionalChars must be
			// listed in values.
			if (name.Length > 0 && charsString.IndexOf(name[0]) == -1)
			{
				int i;
				bool found = false;

				if (values != null)
				{
					for (i = values.Length - 1; i >= 0; i--)
					{
						if (name.Equals(values[i]))
						{
							found = true;
							break;
						}
					}
				}

				if (found == false)
					throw new ArgumentException(StringTable.GetLabel(-535652879) + name + StringTable.GetLabel(-535652896));
			}
		}
	}

	/// <summary>
	/// Returns null for null input; each row must have at least one element.
	/// </summary>
	public static string[] FirstColumns(string[][] parameters)
	{
		if (parameters == null)
			return null;

		string[] values = new string[parameters.Length];

		for (int i = parameters.Length - 1; i >= 0; i--)
			values[i] = parameters[i][0];

		return values;
	}
}
