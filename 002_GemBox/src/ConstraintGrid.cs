/*
 * Builds a grid of per-cell values from an option string of tokens. Tokens starting with 'c'
 * select columns and tokens starting with 't' select rows. A following value token applies to that
 * selection, or becomes the grid's tag when nothing is selected. If no tag results, a default tag
 * is used when any cell is unset; otherwise cell (0,0) is promoted to the tag.
 */
using System;

internal sealed class ConstraintGrid : RotatableGrid
{
	public ConstraintGrid(int rowCount, int columnCount, byte defaultValue)
		: base(rowCount, columnCount, defaultValue)
	{
	}

	public ConstraintGrid(int rowCount, int columnCount, byte defaultValue, Arguments arguments)
		: base(rowCount, columnCount, defaultValue)
	{
		string option = arguments.GetOptionValue(ResourceStrings.ResolveString(1898359962));
		if (option == null)
		{
			if (arguments.HasOption(ResourceStrings.ResolveString(1898371440)))
			{
				SetTag(ResourceStrings.ResolveString(1898377726));
				return;
			}

			SetTag(ResourceStrings.ResolveString(1898378781));
			return;
		}

		var tokens = new Parsing.TokenReader(option);
		// Selection state is 0 for none, 1 for columns, 2 for rows and 3 for both. For example,
		// 'c..' then 't..' moves it from 0 to 1 and then to 3.
		int target = 0;
		bool[] rows = null;
		bool[] columns = null;

		while (tokens.HasMoreTokens())
		{
			string token = tokens.NextToken().ToLower();

			switch (token[0])
			{
				case 'c':
					columns = ParseRanges(token, ColumnCount);
					target = target == 2 ? 3 : 1;
					break;

				case 't':
					rows = ParseRanges(token, RowCount);
					target = target == 1 ? 3 : 2;
					break;

				case 'd':
				case 'e':
				case 'r':
					// A value token must match one of three resolved strings, ignoring case. When
					// the other option is present, only the first of those strings is allowed.
					if (!token.ToUpper().Equals(ResourceStrings.ResolveString(1898377726).ToUpper()) &&
						!token.ToUpper().Equals(ResourceStrings.ResolveString(1898377711).ToUpper()) &&
						!token.ToUpper().Equals(ResourceStrings.ResolveString(1898378781).ToUpper()))
						throw new ArgumentException(ResourceStrings.ResolveString(1898359950) + token);

					if (arguments.HasOption(ResourceStrings.ResolveString(1898371440)) &&
						(token.ToUpper().Equals(ResourceStrings.ResolveString(1898377711).ToUpper()) ||
						 token.ToUpper().Equals(ResourceStrings.ResolveString(1898378781).ToUpper())))
						throw new ArgumentException(ResourceStrings.ResolveString(1898360028));

					if (target == 0)
					{
						SetTag(token);
					}
					else if (target == 2)
					{
						for (int i = rows.Length - 1; i >= 0; i--)
							if (rows[i])
								SetRowValue(i, token);
					}
					else if (target == 1)
					{
						for (int j = columns.Length - 1; j >= 0; j--)
							if (columns[j])
								SetColumnValue(j, token);
					}
					else
					{
						// With both selections, only cells that lie in both a selected row and a
						// selected column get the value.
						for (int i = rows.Length - 1; i >= 0; i--)
							for (int j = columns.Length - 1; j >= 0; j--)
								if (rows[i] && columns[j])
									SetCellValue(i, j, token);
					}

					// The selection is cleared after each value token, so every value needs its
					// own preceding selection.
					target = 0;
					rows = null;
					columns = null;
					break;

				default:
					throw new ArgumentException(ResourceStrings.ResolveString(1898359950) + token);
			}
		}

		if (GetTag() == null)
		{
			// Any cell still holding code 0 means the grid is not fully covered, so a default tag
			// is chosen instead of promoting cell (0,0).
			int unsetCount = 0;
			for (int i = rowCount - 1; i >= 0; i--)
				for (int j = columnCount - 1; j >= 0; j--)
					if (Cells[i][j] == 0)
						unsetCount++;

			if (unsetCount != 0)
			{
				if (arguments.HasOption(ResourceStrings.ResolveString(1898371440)))
				{
					SetTag(ResourceStrings.ResolveString(1898377726));
					return;
				}

				SetTag(ResourceStrings.ResolveString(1898378781));
				return;
			}

			SetTag(GetCellValue(0, 0));

			// After promotion, marks equal to the (0,0) code are cleared in one place. Code 2
			// clears them along the first row, code 1 down the first column, and code 3 at (0,0)
			// alone; the matching stored value is also dropped.
			switch (Cells[0][0])
			{
				case 2:
					for (int j = columnCount - 1; j >= 0; j--)
						if (Cells[0][j] == 2)
							Cells[0][j] = 0;
					RowValues[0] = null;
					return;

				case 1:
					for (int i = rowCount - 1; i >= 0; i--)
						if (Cells[i][0] == 1)
							Cells[i][0] = 0;
					ColumnValues[0] = null;
					return;

				case 3:
					Cells[0][0] = 0;
					ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
					return;
			}
		}
	}

	public bool IsAllMarked()
	{
		// True only when the tag is the first value string and every cell code is 0.
		if (((string)GetTag()).Equals(ResourceStrings.ResolveString(1898377726)))
		{
			for (int i = RowCount - 1; i >= 0; i--)
				for (int j = ColumnCount - 1; j >= 0; j--)
					if (Cells[i][j] != 0)
						return false;

			return true;
		}

		return false;
	}

	public bool IsNoneMarked()
	{
		for (int i = RowCount - 1; i >= 0; i--)
			for (int j = ColumnCount - 1; j >= 0; j--)
				if (((string)ResolveValue(i, j)).Equals(ResourceStrings.ResolveString(1898377726)))
					return false;

		return true;
	}

	public bool IsCellAlternate(int row, int column)
		=> ((string)GetCellValue(row, column)).Equals(ResourceStrings.ResolveString(1898377711));

	public bool IsCellMarked(int row, int column)
		=> ((string)GetCellValue(row, column)).Equals(ResourceStrings.ResolveString(1898377726));
}
