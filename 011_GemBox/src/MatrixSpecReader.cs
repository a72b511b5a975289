/*
 * Builds a grid of positive float values from a spec string in the options. Tokens beginning with
 * 't' select rows and tokens beginning with 'c' select columns. Each number assigns its value to
 * the default, the selected rows, the selected columns, or the cells where both selections meet,
 * and then clears the selection. If no default is given, it comes from the parent options when
 * some cell is still unset, and otherwise from cell (0,0).
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class MatrixSpecReader : GridBase {
	public MatrixSpecReader(int rows, int columns, byte kind) : base(rows, columns, kind) { }
	public MatrixSpecReader(int rows, int columns, byte kind, PatternOptions options) : base(rows, columns, kind) {
		if (options.GetValue(StringTable.GetString(-1060673010)) is not string spec)
			throw new ArgumentException(StringTable.GetString(-1060673022));
		// state is 0 with nothing selected, 1 with columns only, 2 with rows only and 3 with both;
		// a selector of the other kind moves it to 3.
		byte state = 0;
		bool[] rowFlags = null, columnFlags = null;
		PatternTokenizer tokenizer = new PatternTokenizer(spec);
		while (tokenizer.HasMoreTokens()) {
			string token = tokenizer.NextToken().ToLower();
			switch (token[0]) {
				case 't':
					rowFlags = GridBase.ParseSelector(token, RowCount);
					if (state == 1) {
						state = 3;
						continue;
					}
					else {
						state = 2;
						continue;
					}
				case 'c':
					columnFlags = GridBase.ParseSelector(token, ColumnCount);
					if (state == 2) {
						state = 3;
						continue;
					}
					else {
						state = 1;
						continue;
					}
				default:
					float value;
					try {
						value = float.Parse(token, CultureInfo.InvariantCulture);
					}
					catch (FormatException) {
						throw new ArgumentException(StringTable.GetString(-1060672925) + token);
					}
					if (value <= 0)
						throw new ArgumentException(StringTable.GetString(-1060672940) + value);
					if (state == 0)
						SetDefaultValue(value);
					else if (state == 2) {
						for (int row = rowFlags.Length - 1; row >= 0; row--)
							if (rowFlags[row])
								SetRowValue(row, value);
					}
					else if (state == 1) {
						for (int column = columnFlags.Length - 1; column >= 0; column--)
							if (columnFlags[column])
								SetColumnValue(column, value);
					}
					else {
						for (int row = rowFlags.Length - 1; row >= 0; row--)
							for (int column = columnFlags.Length - 1; column >= 0; column--)
								if (rowFlags[row] && columnFlags[column])
									SetCellValue(row, column, value);
					}
					state = 0;
					rowFlags = null;
					columnFlags = null;
					break;
			}
		}
		if (GetDefaultValue() is null) {
			int unsetCount = 0;
			for (int row = rows - 1; row >= 0; row--)
				for (int column = columns - 1; column >= 0; column--)
					if (CellStates[row][column] == 0)
						unsetCount++;
			// When every cell is covered, cell (0,0)'s value becomes the default, and the row or
			// column override that produced it is cleared. Example: if (0,0) got its value from a
			// row setting (state 2), the row-set cells of row 0 are reset and RowValues[0] is
			// dropped.
			if (unsetCount != 0)
				SetDefaultValue(float.Parse(options.GetParent().GetValue(StringTable.GetString(-1060673010)), CultureInfo.InvariantCulture));
			else {
				SetDefaultValue(GetCellValue(0, 0));
				switch (CellStates[0][0]) {
					case 2:
						for (int column = columns - 1; column >= 0; column--)
							if (CellStates[0][column] == 2)
								CellStates[0][column] = 0;
						RowValues[0] = null;
						return;
					case 1:
						for (int row = rows - 1; row >= 0; row--)
							if (CellStates[row][0] == 1)
								CellStates[row][0] = 0;
						ColumnValues[0] = null;
						return;
					case 3:
						break;
					default:
						return;
				}
				CellStates[0][0] = 0;
				Properties[StringTable.GetString(-1060637092)] = null;
			}
		}
	}
}
