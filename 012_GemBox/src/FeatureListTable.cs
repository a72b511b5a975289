/*
 * Builds a per-cell table of glyph pairs for a grid. The pairs come either from a token string
 * read from the options or, when that string is absent, from each cell's kind in the puzzle. Every
 * stored value is a two-row array from amex, holding either a SimpleCell pair or an ExtendedCell
 * pair. The pair is chosen by comparing the puzzle's matching string value with one resource
 * string. Values live at four levels (table default, whole column, whole row, single cell) through
 * RangeBase's setters, and the getters here read whatever GetEffectiveValue returns for a cell.
 */
using System;
using System.Text;

internal sealed class FeatureListTable : RangeBase
{
	public FeatureListTable(int rowCount, int columnCount, byte kind, GridPuzzle puzzle, OptionMap options)
		: base(rowCount, columnCount, kind)
	{
		// Registers the 'F' option set, built from the first elements of GlyphInfo's option table,
		// before any value is read from options.
		options.SetOptions('F', OptionMap.FirstElements(GlyphInfo.GetOptionTable()));
		string text = options.GetValue(StringResources.GetString(1104391175));
		// flag records whether a token string was supplied; it is true on every path that reaches
		// the final consistency loop.
		bool flag = true;
		if (text == null)
		{
			flag = false;
			// With this option present and no token string, the whole table gets one default value
			// and no per-cell kinds are copied.
			if (options.HasOption(StringResources.GetString(1104286233)))
			{
				SetDefaultValue(amex(StringResources.GetString(1104390818)));
				return;
			}
			// Copies each cell's kind from the puzzle and derives the value for that level only
			// the first time it is met: a column value, for example, is set once from
			// puzzle.GetColumnValue(j) and reused for every kind-1 cell in column j.
			for (int i = rowCount - 1; i >= 0; i--)
			{
				for (int j = columnCount - 1; j >= 0; j--)
				{
					switch (puzzle.GetKindAt(i, j))
					{
					case 0:
						if (GetDefaultValue() == null)
						{
							if (options.HasOption(StringResources.GetString(1104286233)))
							{
								SetDefaultValue(amex(StringResources.GetString(1104390818)));
							}
							// A puzzle value equal to the resource string maps to the SimpleCell
							// pair and anything else to the ExtendedCell pair; the cast assumes
							// the puzzle stores strings.
							if (((string)puzzle.GetDefaultValue()).Equals(StringResources.GetString(1104399257)))
							{
								SetDefaultValue(amex(StringResources.GetString(1104390818)));
							}
							else
							{
								SetDefaultValue(amex(StringResources.GetString(1104390841)));
							}
						}
						CellKinds[i][j] = 0;
						break;
					case 1:
						if (!HasColumnValue(j))
						{
							if (((string)puzzle.GetColumnValue(j)).Equals(StringResources.GetString(1104399257)))
							{
								SetColumnValue(j, amex(StringResources.GetString(1104390818)));
							}
							else
							{
								SetColumnValue(j, amex(StringResources.GetString(1104390841)));
							}
						}
						CellKinds[i][j] = 1;
						break;
					case 2:
						if (!HasRowValue(i))
						{
							if (((string)puzzle.GetRowValue(i)).Equals(StringResources.GetString(1104399257)))
							{
								SetRowValue(i, amex(StringResources.GetString(1104390818)));
							}
							else
							{
								SetRowValue(i, amex(StringResources.GetString(1104390841)));
							}
						}
						CellKinds[i][j] = 2;
						break;
					case 3:
						if (!HasCellValue(i, j))
						{
							if (((string)puzzle.GetValueAt(i, j)).Equals(StringResources.GetString(1104399257)))
							{
								SetCellValue(i, j, amex(StringResources.GetString(1104390818)));
							}
							else
							{
								SetCellValue(i, j, amex(StringResources.GetString(1104390841)));
							}
						}
						CellKinds[i][j] = 3;
						break;
					// Any puzzle kind outside 0 to 3 rejects the whole grid.
					default:
						throw new ArgumentException(StringResources.GetString(1104390871));
					}
				}
			}
			return;
		}
		FileSystemHelper.HeaderTokenizer tokenizer = new FileSystemHelper.HeaderTokenizer(text);
		// b tracks which selections precede the next W token: 0 none, 1 columns only, 2 rows only,
		// 3 both. For a T token, then a C token, then a W token, b goes 0, 2, 3, and the W value
		// lands on every cell in both the chosen rows and the chosen columns.
		byte b = 0;
		bool[] rowSelection = null;
		bool[] columnSelection = null;
		while (tokenizer.HasMoreTokens())
		{
			string token = tokenizer.NextToken();
			switch (token[0])
			{
			case 'T':
			case 't':
				rowSelection = RangeBase.ParseSelection(token, RowCount);
				if (b == 1)
				{
					b = 3;
				}
				else
				{
					b = 2;
				}
				break;
			case 'C':
			case 'c':
				columnSelection = RangeBase.ParseSelection(token, ColumnCount);
				if (b == 2)
				{
					b = 3;
				}
				else
				{
					b = 1;
				}
				break;
			case 'W':
			case 'w':
				// With the option present, a W token naming the ExtendedCell kind is refused.
				if (options.HasOption(StringResources.GetString(1104286233)) && token.ToUpper().Equals(StringResources.GetString(1104390841).ToUpper()))
				{
					throw new ArgumentException(StringResources.GetString(1104390898));
				}
				// The whole token must match one of the two names amex accepts, or amex throws.
				GlyphInfo[][] cells = amex(token);
				if (b == 0)
				{
					SetDefaultValue(cells);
				}
				else if (b == 2)
				{
					for (int k = rowSelection.Length - 1; k >= 0; k--)
					{
						if (rowSelection[k])
						{
							SetRowValue(k, cells);
						}
					}
				}
				else if (b == 1)
				{
					for (int k = columnSelection.Length - 1; k >= 0; k--)
					{
						if (columnSelection[k])
						{
							SetColumnValue(k, cells);
						}
					}
				}
				else
				{
					for (int k = rowSelection.Length - 1; k >= 0; k--)
					{
						for (int l = columnSelection.Length - 1; l >= 0; l--)
						{
							if (rowSelection[k] && columnSelection[l])
							{
								SetCellValue(k, l, cells);
							}
						}
					}
				}
				// A selection applies to one W token only, so each later value needs new T or C
				// tokens.
				b = 0;
				rowSelection = null;
				columnSelection = null;
				break;
			default:
				throw new ArgumentException(StringResources.GetString(1104290655) + token);
			}
		}
		// When the tokens set no default, one is still derived. If some cell kept kind 0, it comes
		// from the puzzle's default; otherwise the value of cell (0,0) is promoted to default.
		if (GetDefaultValue() == null)
		{
			int num = 0;
			for (int k = rowCount - 1; k >= 0; k--)
			{
				for (int l = columnCount - 1; l >= 0; l--)
				{
					if (CellKinds[k][l] == 0)
					{
						num++;
					}
				}
			}
			if (num != 0)
			{
				if (((string)puzzle.GetDefaultValue()).Equals(StringResources.GetString(1104399257)))
				{
					SetDefaultValue(amex(StringResources.GetString(1104390818)));
				}
				else
				{
					SetDefaultValue(amex(StringResources.GetString(1104390841)));
				}
			}
			else
			{
				SetDefaultValue(GetValueAt(0, 0));
				// The level that (0,0) came from is folded into the default: matching kind-2 cells
				// in row 0 or kind-1 cells in column 0 become kind 0, and the stored row or column
				// slot is cleared.
				switch (CellKinds[0][0])
				{
				case 2:
					for (int l = columnCount - 1; l >= 0; l--)
					{
						if (CellKinds[0][l] == 2)
						{
							CellKinds[0][l] = 0;
						}
					}
					RowValues[0] = null;
					break;
				case 1:
					for (int k = rowCount - 1; k >= 0; k--)
					{
						if (CellKinds[k][0] == 1)
						{
							CellKinds[k][0] = 0;
						}
					}
					ColumnValues[0] = null;
					break;
				case 3:
					CellKinds[0][0] = 0;
					CellValues[StringResources.GetString(1104291322)] = null;
					break;
				}
			}
		}
		// Each cell's satisfaction must agree with the puzzle: a cell whose puzzle value equals
		// the resource string must be satisfied, and any other cell must not be. A mismatch throws
		// with the row and column; with flag false, the cell would instead be overwritten with the
		// matching pair.
		for (int k = rowCount - 1; k >= 0; k--)
		{
			for (int l = columnCount - 1; l >= 0; l--)
			{
				if (((string)puzzle.GetValueAt(k, l)).Equals(StringResources.GetString(1104399257)))
				{
					if (!AreCellsSatisfied(k, l))
					{
						if (!flag)
						{
							SetCellValue(k, l, amex(StringResources.GetString(1104390818)));
							continue;
						}
						throw new ArgumentException(StringResources.GetString(1104390692) + k + StringResources.GetString(1104334560) + l + StringResources.GetString(1104390727));
					}
				}
				else if (AreCellsSatisfied(k, l))
				{
					if (!flag)
					{
						SetCellValue(k, l, amex(StringResources.GetString(1104390841)));
						continue;
					}
					throw new ArgumentException(StringResources.GetString(1104390692) + k + StringResources.GetString(1104334560) + l + StringResources.GetString(1104391120));
				}
			}
		}
	}

	/// <summary>
	/// Compares the name case-insensitively through ToUpper and maps it to a fresh 2x1 GlyphInfo
	/// array holding two new SimpleCell or two new ExtendedCell objects. Any other name throws.
	/// Each call allocates new glyphs, so values from separate calls share no objects.
	/// </summary>
	private GlyphInfo[][] amex(string name)
	{
		GlyphInfo[][] array = new GlyphInfo[2][];
		for (int i = 0; i < 2; i++)
		{
			array[i] = new GlyphInfo[1];
		}
		if (name.ToUpper().Equals(StringResources.GetString(1104390818).ToUpper()))
		{
			array[0][0] = new SimpleCell();
			array[1][0] = new SimpleCell();
			return array;
		}
		if (name.ToUpper().Equals(StringResources.GetString(1104390841).ToUpper()))
		{
			array[0][0] = new ExtendedCell();
			array[1][0] = new ExtendedCell();
			return array;
		}
		throw new ArgumentException(StringResources.GetString(1104390972) + name);
	}

	/// <summary>
	/// Reads the first glyph of the first row; the cast assumes every stored value is a
	/// GlyphInfo[][] as built by amex.
	/// </summary>
	public int GetCellValue(int row, int column)
	{
		return ((GlyphInfo[][])GetEffectiveValue(row, column))[0][0].GetValue();
	}

	public GlyphInfo[] GetFirstCells(int row, int column)
	{
		return ((GlyphInfo[][])GetEffectiveValue(row, column))[0];
	}

	public GlyphInfo[] GetSecondCells(int row, int column)
	{
		return ((GlyphInfo[][])GetEffectiveValue(row, column))[1];
	}

	/// <summary>
	/// Concatenates a header with the dimensions, then, for each cell in row-major order, both
	/// glyph rows.
	/// </summary>
	public override string ToString()
	{
		string text = string.Empty;
		text = text + StringResources.GetString(1104391000) + RowCount + StringResources.GetString(1104390990) + ColumnCount + StringResources.GetString(1104391036);
		for (int i = 0; i < RowCount; i++)
		{
			for (int j = 0; j < ColumnCount; j++)
			{
				GlyphInfo[][] array = (GlyphInfo[][])GetEffectiveValue(i, j);
				text = text + StringResources.GetString(1104391015) + i + StringResources.GetString(1104391017) + j + StringResources.GetString(1104296956);
				text += StringResources.GetString(1104390291);
				for (int k = 0; k < array[0].Length; k++)
				{
					text = text + StringResources.GetString(1104334584) + array[0][k];
				}
				text += StringResources.GetString(1104390277);
				for (int l = 0; l < array[1].Length; l++)
				{
					text = text + StringResources.GetString(1104334584) + array[1][l];
				}
				text += StringResources.GetString(1104334481);
			}
		}
		return text;
	}

	/// <summary>
	/// True only when every glyph at each index in both rows reports IsSatisfied. The loop bound
	/// comes from the first row, so the second row must be at least as long; amex's rows of length
	/// 1 meet this.
	/// </summary>
	public bool AreCellsSatisfied(int row, int column)
	{
		GlyphInfo[] array = GetFirstCells(row, column);
		GlyphInfo[] array2 = GetSecondCells(row, column);
		for (int num = array.Length - 1; num >= 0; num--)
		{
			if (!array[num].IsSatisfied() || !array2[num].IsSatisfied())
			{
				return false;
			}
		}
		return true;
	}
}
