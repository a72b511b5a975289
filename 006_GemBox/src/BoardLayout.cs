/*
 * Builds a rows-by-columns grid in which each cell holds a pair of one-element edge arrays, made
 * by FormulaValue as either two SolidEdge or two OpenEdge instances. The constructor sets values
 * at four levels: a grid default, whole columns, whole rows and single cells. cellKinds records
 * which level each cell takes its value from: 0 default, 1 column, 2 row, 3 cell. Values come from
 * a token expression in the config or, when there is none, from the kinds and values the
 * CellSource reports. A final pass checks every cell against the source, repairing mismatches when
 * there was no expression and throwing when there was one.
 */
using System;

internal sealed class BoardLayout : GridBase
{
	#region BoardLayout(int, int, byte, CellSource, ConfigContext)

	public BoardLayout(int rows, int columns, byte type, CellSource source, ConfigContext config)
		: base(rows, columns, type)
	{
		config.SetOption('F', ConfigContext.CreateOption(Edge.GetTypeName()));
		string expression = config.GetOption(ResourceStrings.GetString(-1865213174));
		// strictExpression records whether the layout came from an explicit expression; at the end
		// it decides whether a cell that disagrees with the source is overwritten or rejected.
		bool strictExpression = true;

		if (expression == null)
		{
			strictExpression = false;
			// With this flag on and no expression, the whole grid takes the SolidEdge default and
			// returns at once, so neither the source nor the final check is used.
			if (config.IsEnabled(ResourceStrings.GetString(-1865178806)))
			{
				SetDefaultValue(FormulaValue(ResourceStrings.GetString(-1865213227)));
				return;
			}
			// Without an expression each cell copies its level from the source, walking from the
			// last cell back to (0,0). The first cell met at a level fixes that level's value, and
			// the Has... checks make later cells reuse it: if (2,3) and (0,3) both report kind 1,
			// column 3 is set once, on reaching (2,3).
			for (int row = rows - 1; row >= 0; row--)
				for (int column = columns - 1; column >= 0; column--)
				{
					switch (source.GetCellKind(row, column))
					{
						case 0:
							if (GetDefaultValue() == null)
							{
								if (config.IsEnabled(ResourceStrings.GetString(-1865178806)))
									SetDefaultValue(FormulaValue(ResourceStrings.GetString(-1865213227)));
								// In all four cases a source value equal to the marker string
								// selects the SolidEdge pair, and any other value selects
								// OpenEdge.
								if (source.GetDefaultValue().Equals(ResourceStrings.GetString(-1865188870)))
									SetDefaultValue(FormulaValue(ResourceStrings.GetString(-1865213227)));
								else
									SetDefaultValue(FormulaValue(ResourceStrings.GetString(-1865213216)));
							}
							cellKinds[row][column] = 0;
							break;
						case 1:
							if (!HasColumnValue(column))
							{
								if (source.GetColumnValue(column).Equals(ResourceStrings.GetString(-1865188870)))
									SetColumnValue(column, FormulaValue(ResourceStrings.GetString(-1865213227)));
								else
									SetColumnValue(column, FormulaValue(ResourceStrings.GetString(-1865213216)));
							}
							cellKinds[row][column] = 1;
							break;
						case 2:
							if (!HasRowValue(row))
							{
								if (source.GetRowValue(row).Equals(ResourceStrings.GetString(-1865188870)))
									SetRowValue(row, FormulaValue(ResourceStrings.GetString(-1865213227)));
								else
									SetRowValue(row, FormulaValue(ResourceStrings.GetString(-1865213216)));
							}
							cellKinds[row][column] = 2;
							break;
						case 3:
							if (!HasCellValue(row, column))
							{
								if (source.GetCellValue(row, column).Equals(ResourceStrings.GetString(-1865188870)))
									SetCellValue(row, column, FormulaValue(ResourceStrings.GetString(-1865213227)));
								else
									SetCellValue(row, column, FormulaValue(ResourceStrings.GetString(-1865213216)));
							}
							cellKinds[row][column] = 3;
							break;
						default:
							// Kinds outside 0..3 are rejected.
							throw new ArgumentException(ResourceStrings.GetString(-1865213222));
					}
				}
			return;
		}

		// Tokens are handled in order: T selects rows, C selects columns, and a W token applies
		// its value to the current selection.
		ByteText.TokenReader lines = new ByteText.TokenReader(expression);
		byte initType = 0;
		bool[] rowIndex = null;
		bool[] columnIndex = null;
		while (lines.MoveNext())
		{
			string line = lines.GetCurrent();
			switch (line[0])
			{
				case 'T':
				case 't':
					// initType tracks the selection: 0 none, 1 columns only, 2 rows only, 3 both.
					// For example T then C moves it 0 to 2 to 3, so the next W sets only the cells
					// where a selected row meets a selected column.
					rowIndex = GridBase.ParseIndexes(line, RowCount);
					if (initType == 1)
						initType = 3;
					else
						initType = 2;
					break;
				case 'C':
				case 'c':
					columnIndex = GridBase.ParseIndexes(line, ColumnCount);
					if (initType == 2)
						initType = 3;
					else
						initType = 1;
					break;
				case 'W':
				case 'w':
					// With the flag on, a W token naming the OpenEdge value is refused.
					if (config.IsEnabled(ResourceStrings.GetString(-1865178806)) && line.ToUpper().Equals(ResourceStrings.GetString(-1865213216).ToUpper()))
						throw new ArgumentException(ResourceStrings.GetString(-1865213659));
					// The whole token goes to FormulaValue, so it must itself match one of the two
					// names FormulaValue accepts, ignoring case.
					Edge[][] fun = this.FormulaValue(line);
					if (initType == 0)
						SetDefaultValue(fun);
					else if (initType == 2)
					{
						for (int row = rowIndex.Length - 1; row >= 0; row--)
							if (rowIndex[row])
								SetRowValue(row, fun);
					}
					else if (initType == 1)
					{
						for (int column = columnIndex.Length - 1; column >= 0; column--)
							if (columnIndex[column])
								SetColumnValue(column, fun);
					}
					else
					{
						for (int row = rowIndex.Length - 1; row >= 0; row--)
							for (int column = columnIndex.Length - 1; column >= 0; column--)
								if (rowIndex[row] && columnIndex[column])
									SetCellValue(row, column, fun);
					}
					// Clearing the selection here makes each T/C selection apply to exactly one W
					// token; a W with no T or C before it sets the grid default.
					initType = 0;
					rowIndex = null;
					columnIndex = null;
					break;
				default:
					// A token starting with any other letter is rejected, with the token text
					// added to the message.
					throw new ArgumentException(ResourceStrings.GetString(-1865183086) + line);
			}
		}
		// If the expression set no default, one is derived here.
		if (this.GetDefaultValue() == null)
		{
			int spaceMap = 0;
			for (int row = rows - 1; row >= 0; row--)
				for (int column = columns - 1; column >= 0; column--)
					if (cellKinds[row][column] == 0)
						spaceMap++;
			// If any cell is still at kind 0, the source's default decides between the Solid and
			// Open pair.
			if (spaceMap != 0)
			{
				if (source.GetDefaultValue().Equals(ResourceStrings.GetString(-1865188870)))
					SetDefaultValue(this.FormulaValue(ResourceStrings.GetString(-1865213227)));
				else
					SetDefaultValue(this.FormulaValue(ResourceStrings.GetString(-1865213216)));
			}
			else
			{
				// Here every cell is covered by a column, row or cell value. Cell (0,0)'s value
				// becomes the default and the entry that supplied it drops to kind 0: if (0,0)
				// came from row 0, every row-0 cell of kind 2 becomes kind 0 and row 0's value is
				// cleared.
				SetDefaultValue(GetCellValue(0, 0));
				switch (cellKinds[0][0])
				{
					case 2:
						for (int column = columns - 1; column >= 0; column--)
							if (cellKinds[0][column] == 2)
								cellKinds[0][column] = 0;
						rowValues[0] = null;
						break;
					case 1:
						for (int row = rows - 1; row >= 0; row--)
							if (cellKinds[row][0] == 1)
								cellKinds[row][0] = 0;
						columnValues[0] = null;
						break;
					case 3:
						cellKinds[0][0] = 0;
						cellValues[ResourceStrings.GetString(-1865182595)] = null;
						break;
				}
			}
		}
		// Source cells equal to the marker must end up empty, and all others non-empty. Without an
		// expression a mismatch is overwritten (Solid for marker cells, Open for the rest); with
		// one it throws, naming the row and column.
		for (int row = rows - 1; row >= 0; row--)
			for (int column = columns - 1; column >= 0; column--)
				if (source.GetCellValue(row, column).Equals(ResourceStrings.GetString(-1865188870)))
				{
					if (!IsCellEmpty(row, column))
					{
						if (!strictExpression)
							SetCellValue(row, column, this.FormulaValue(ResourceStrings.GetString(-1865213227)));
						else
							throw new ArgumentException(ResourceStrings.GetString(-1865213589) + row + ResourceStrings.GetString(-1865220891) + column + ResourceStrings.GetString(-1865213622));
					}
				}
				else if (IsCellEmpty(row, column))
				{
					if (!strictExpression)
						this.SetCellValue(row, column, this.FormulaValue(ResourceStrings.GetString(-1865213216)));
					else
						throw new ArgumentException(ResourceStrings.GetString(-1865213589) + row + ResourceStrings.GetString(-1865220891) + column + ResourceStrings.GetString(-1865213497));
				}
	}

	#endregion

	#region FormulaValue(string)

	/// <summary>
	/// Returns two sides of one edge each, with a separate instance per side. The name is matched
	/// case-insensitively against the Solid and Open names, and any other name throws with the name
	/// in the message.
	/// </summary>
	private Edge[][] FormulaValue(string function)
	{
		Edge[][] funArray = new Edge[2][];
		for (int level = 0; level < 2; level++)
			funArray[level] = new Edge[1];
		if (function.ToUpper().Equals(ResourceStrings.GetString(-1865213227).ToUpper()))
		{
			funArray[0][0] = new SolidEdge();
			funArray[1][0] = new SolidEdge();
			return funArray;
		}
		else if (function.ToUpper().Equals(ResourceStrings.GetString(-1865213216).ToUpper()))
		{
			funArray[0][0] = new OpenEdge();
			funArray[1][0] = new OpenEdge();
			return funArray;
		}
		throw new ArgumentException(ResourceStrings.GetString(-1865213853) + function);
	}

	#endregion

	#region GetLabelValue(int, int)

	public int GetLabelValue(int row, int column)
	{
		// Reads the first edge of the first side; the cast expects GetValue to return the Edge[][]
		// pairs this class stores.
		return ((Edge[][])this.GetValue(row, column))[0][0].GetIntValue();
	}

	#endregion

	#region GetFirstSide(int, int)

	public Edge[] GetFirstSide(int row, int column)
	{
		return ((Edge[][])this.GetValue(row, column))[0];
	}

	#endregion

	#region GetSecondSide(int, int)

	public Edge[] GetSecondSide(int row, int column)
	{
		return ((Edge[][])this.GetValue(row, column))[1];
	}

	#endregion

	#region ToString()

	public override string ToString()
	{
		string s = string.Empty;
		// Writes the grid size, then every cell in row-major order, listing its first-side edges
		// and then its second-side edges.
		s = s + ResourceStrings.GetString(-1865213873) + RowCount + ResourceStrings.GetString(-1865213775) + ColumnCount + ResourceStrings.GetString(-1865213789);
		for (int row = 0; row < RowCount; row++)
			for (int column = 0; column < ColumnCount; column++)
			{
				Edge[][] values = (Edge[][])this.GetValue(row, column);
				s += ResourceStrings.GetString(-1865213782) + row + ResourceStrings.GetString(-1865213808) + column + ResourceStrings.GetString(-1865185165);
				s += ResourceStrings.GetString(-1865213818);
				for (int nValuesRow = 0; nValuesRow < values[0].Length; nValuesRow++)
					s += ResourceStrings.GetString(-1865220374) + values[0][nValuesRow];
				s += ResourceStrings.GetString(-1865213812);
				for (int nValuesColumn = 0; nValuesColumn < values[1].Length; nValuesColumn++)
					s += ResourceStrings.GetString(-1865220374) + values[1][nValuesColumn];
				s += ResourceStrings.GetString(-1865241361);
			}
		return s;
	}

	#endregion

	#region IsCellEmpty(int, int)

	/// <summary>
	/// Returns true if given cell is empty.
	/// </summary>
	public bool IsCellEmpty(int row, int column)
	{
		Edge[] array1 = GetFirstSide(row, column);
		Edge[] array2 = GetSecondSide(row, column);
		// Both sides are walked using the first side's length, and FormulaValue always gives both
		// sides length 1. A cell counts as empty only when every edge on both sides is empty.
		for (int index = array1.Length - 1; index >= 0; index--)
			if (!array1[index].IsEmpty() ||
				!array2[index].IsEmpty())
				return false;
		return true;
	}

	#endregion
}
