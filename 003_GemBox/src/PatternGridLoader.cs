/*
 * Fills a ProcessingMatrix from a named text argument. Tokens starting with 'c' or 't' select
 * column or row ranges. A number assigns a positive value to whatever was selected since the
 * previous number, or becomes the default when nothing is selected. If no default results, the
 * parent's argument of the same name supplies one when any cell is still unset. Otherwise the
 * value at (0,0) becomes the default and the entry it came from is cleared.
 */
using System;
using System.Globalization;

internal sealed class PatternGridLoader : ProcessingMatrix
{
	public PatternGridLoader(int rowSize, int columnSize, byte mode) : base(rowSize, columnSize, mode)
	{
	}

	public PatternGridLoader(int rowSize, int columnSize, byte mode, ArgumentDictionary arguments) : base(rowSize, columnSize, mode)
	{
		var text = arguments.FindValue(StringTable.GetLabel(-535657603));
		if (text == null)
		{
			// A missing argument fails at once with ArgumentException.
			throw new ArgumentException(StringTable.GetLabel(-535657623));
		}
		byte setState;
		bool[] columns, rows;
		string token;
		float value;
		var tokenizer = new FormatLexer.StringTokenizer(text);
		setState = 0; columns = rows = null;
		while (tokenizer.ccco())
		{
			// Tokens are lowercased, so upper-case 'C' and 'T' select the same way.
			token = tokenizer.cccm().ToLower();
			switch (token[0])
			{
				case 'c':
					columns = ParseRanges(token, columnCount);
					// setState becomes 3 only when a row selection is pending and 1 otherwise, so
					// a second column token after both kinds keeps only the columns.
					setState = setState == 2 ? (byte)3 : (byte)1;
					break;
				case 't':
					rows = ParseRanges(token, rowCount);
					setState = setState == 1 ? (byte)3 : (byte)2;
					break;
				default:
					try
					{
						// The parse uses the invariant culture; text that is not a number, such as
						// "abc", becomes an ArgumentException, and zero or negative values are
						// rejected just below.
						value = float.Parse(token, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						throw new ArgumentException(StringTable.GetLabel(-535657846) + token);
					}
					if (value <= 0)
					{
						throw new ArgumentException(StringTable.GetLabel(-535657821) + value.ToString());
					}

					if (setState == 0)
					{
						SetDefaultValue(value);
					}
					else if (setState == 2)
					{
						for (int j = rows.Length - 1; j >= 0; j--)
						{
							if (rows[j])
							{
								SetColumnValue(j, value);
							}
						}
					}
					else if (setState == 1)
					{
						for (int k = columns.Length - 1; k >= 0; k--)
						{
							if (columns[k])
							{
								SetRowValue(k, value);
							}
						}
					}
					else
					{
						for (int l = rows.Length - 1; l >= 0; l--)
						{
							for (int m = columns.Length - 1; m >= 0; m--)
							{
								if (rows[l] && columns[m])
								{
									SetNamedValue(l, m, value);
								}
							}
						}
					}

					// Each number consumes the selection. With a column token, a row token, then 5
					// and 3, the 5 goes to cells in both selections and the 3 becomes the default.
					setState = 0;
					columns = rows = null;
					break;
			}
		}
		if (GetDefaultValue() == null)
		{
			int unsetCount = 0;
			for (int p = rowSize - 1; p >= 0; p--)
			{
				for (int q = columnSize - 1; q >= 0; q--)
				{
					// A cell whose marker is 0 counts as unset.
					if (cells[p][q] == 0)
					{
						unsetCount++;
					}
				}
			}
			if (unsetCount != 0)
			{
				// float.Parse with the invariant culture; if the parent has no such argument, the
				// null text makes it throw.
				SetDefaultValue(float.Parse(arguments.GetParent().FindValue(StringTable.GetLabel(-535657603)), CultureInfo.InvariantCulture));
				return;
			}

			SetDefaultValue(GetNamedValue(0, 0));
			// The marker at (0,0) tells where its value came from, and that source is cleared so
			// it is held only as the default: marker 2 clears row 0 cells marked 2 and
			// columnValues[0], marker 1 clears column 0 cells marked 1 and rowValues[0], and
			// marker 3 clears the cell and its named entry.
			switch (cells[0][0])
			{
				case 2:
					for (int n = columnSize - 1; n >= 0; n--)
					{
						if (cells[0][n] == 2)
						{
							cells[0][n] = 0;
						}
					}
					columnValues[0] = null;
					break;
				case 1:
					for (int o = rowSize - 1; o >= 0; o--)
					{
						if (cells[o][0] == 1)
						{
							cells[o][0] = 0;
						}
					}
					rowValues[0] = null;
					break;
				case 3:
					cells[0][0] = 0;
					namedValues[StringTable.GetLabel(-535683413)] = null;
					break;
			}
		}
	}
}
