/*
 * Assigns a string tag to the grid as a whole and to each row by comparing the kernel lengths
 * stored in the grid's cells. With no spec argument, the tags come from the data. With a spec, it
 * is read token by token, and a 't' token selects rows for the next keyword only. A final pass
 * checks each row's tag against its uniform length, filling in untagged rows or throwing on a
 * conflict. Below, the three tags are called mismatch, zero-length and matching, after the default
 * rule that picks them.
 */
using System;

internal sealed class BidiRuleValidator : BidiRuleBase, IDomainRule
{
	public BidiRuleValidator(int rowCount, int columnCount, byte level, PatternGrid grid, Arguments arguments)
		: base(rowCount, columnCount, level)
	{
		string spec = arguments.GetValue(ResourceStrings.ResolveString(1898370852));
		if (spec == null)
		{
			// Below three columns only the whole-grid mismatch tag is set, and rows get no value
			// of their own.
			if (columnCount < 3)
			{
				SetTag(ResourceStrings.ResolveString(1898373461));
				return;
			}

			// When this argument is present the whole grid is tagged matching and rows are again
			// left without values of their own.
			if (arguments.Contains(ResourceStrings.ResolveString(1898371440)))
			{
				SetTag(ResourceStrings.ResolveString(1898362763));
				return;
			}

			// Compares the first kernel of the first three column values: lengths 2, 2, 2 give
			// matching, 0, 0, 0 give zero-length, and 2, 1, 2 give mismatch.
			int[] lengths = new int[ColumnCount];
			for (int column = 0; column < 3; column++)
			{
				KernelBase[][] kernels = (KernelBase[][])grid.GetColumnValue(column);
				lengths[column] = kernels[0][0].GetKernelLength();
			}

			bool differs = false;
			for (int column = 1; column < 3; column++)
			{
				if (lengths[column] != lengths[0])
				{
					differs = true;
				}
			}

			if (differs)
			{
				SetTag(ResourceStrings.ResolveString(1898373461));
			}
			else if (((KernelBase[][])grid.GetColumnValue(0))[0][0].GetKernelLength() == 0)
			{
				SetTag(ResourceStrings.ResolveString(1898362813));
			}
			else
			{
				SetTag(ResourceStrings.ResolveString(1898362763));
			}

			for (int row = 0; row < rowCount; row++)
			{
				AssignDefaultRowTag(row, grid);
			}
			return;
		}

		Parsing.TokenReader reader = new Parsing.TokenReader(spec);
		byte state = 0;
		bool[] selectedRows = null;
		while (reader.HasMoreTokens())
		{
			string token = reader.NextToken();
			char first = token[0];
			if (first == 'c')
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898362821));
			}

			if (first == 't')
			{
				selectedRows = RotatableGrid.ParseRanges(token, RowCount);
				state = state == 1 ? (byte)3 : (byte)2;
				continue;
			}

			// Without a row selection this keyword retags the whole grid; with one, it tags just
			// the selected rows.
			if (token.Equals(ResourceStrings.ResolveString(1898382185)))
			{
				if (state == 0)
				{
					SetTag(ResourceStrings.ResolveString(1898373461));
				}
				else if (state == 2)
				{
					for (int row = selectedRows.Length - 1; row >= 0; row--)
					{
						if (selectedRows[row])
						{
							SetRowValue(row, ResourceStrings.ResolveString(1898373461));
						}
					}
				}
			}
			else if (token.Equals(ResourceStrings.ResolveString(1898396541)))
			{
				// Selected rows get matching only when their columns share length 1 and
				// zero-length otherwise; GetUniformLength throws if a row's columns differ.
				if (columnCount < 3)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898361857));
				}

				if (state == 0)
				{
					SetTag(ResourceStrings.ResolveString(1898362763));
				}
				else if (state == 2)
				{
					for (int row = selectedRows.Length - 1; row >= 0; row--)
					{
						if (selectedRows[row])
						{
							if (GetUniformLength(row, grid) == 1)
							{
								SetRowValue(row, ResourceStrings.ResolveString(1898362763));
							}
							else
							{
								SetRowValue(row, ResourceStrings.ResolveString(1898362813));
							}
						}
					}
				}
			}
			else
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898361966) + spec);
			}

			// Clearing the selection here limits a 't' token to the next keyword; the 't' branch
			// skips this reset through continue.
			state = 0;
			selectedRows = null;
		}

		// If the spec set no whole-grid tag, it becomes mismatch, and rows the spec left untagged
		// fall back to the three-column rule.
		if (GetTag() == null)
		{
			SetTag(ResourceStrings.ResolveString(1898373461));
			for (int row = 0; row < rowCount; row++)
			{
				if (!HasRowValue(row))
				{
					AssignDefaultRowTag(row, grid);
				}
			}
		}

		// Mismatch rows are skipped. A matching row of length 0, or another row of length 1, is
		// retagged when it has no explicit value and throws with its row number when it has one.
		// Any length other than 0 or 1 throws.
		for (int row = rowCount - 1; row >= 0; row--)
		{
			string value = (string)GetRowValue(row);
			if (value.Equals(ResourceStrings.ResolveString(1898373461)))
			{
				continue;
			}

			if (value.Equals(ResourceStrings.ResolveString(1898362763)))
			{
				switch (GetUniformLength(row, grid))
				{
					case 1:
						continue;
					case 0:
						if (HasRowValue(row))
						{
							throw new ArgumentException(ResourceStrings.ResolveString(1898362037) + row.ToString());
						}
						SetRowValue(row, ResourceStrings.ResolveString(1898362813));
						continue;
					default:
						throw new ArgumentException(ResourceStrings.ResolveString(1898362059));
				}
			}

			int length = GetUniformLength(row, grid);
			if (length == 0)
			{
				continue;
			}

			if (length != 1)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898362059));
			}

			if (HasRowValue(row))
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898362130) + row.ToString());
			}
			SetRowValue(row, ResourceStrings.ResolveString(1898362763));
		}
	}

	/// <summary>
	/// Compares the first three columns of one row, each against the first, so a
	/// column count below three throws.
	/// </summary>
	private void AssignDefaultRowTag(int row, PatternGrid grid)
	{
		// Same rule as the whole-grid default, applied to this row's cells: unequal lengths give
		// mismatch, a shared 0 gives zero-length and any other shared length gives matching.
		int[] lengths = new int[ColumnCount];
		for (int column = 0; column < 3; column++)
		{
			KernelBase[][] kernels = (KernelBase[][])grid.GetCellValue(row, column);
			lengths[column] = kernels[0][0].GetKernelLength();
		}

		bool differs = false;
		for (int column = 1; column < 3; column++)
		{
			if (lengths[column] != lengths[0])
			{
				differs = true;
			}
		}

		if (differs)
		{
			SetRowValue(row, ResourceStrings.ResolveString(1898373461));
		}
		else if (((KernelBase[][])grid.GetCellValue(row, 0))[0][0].GetKernelLength() == 0)
		{
			SetRowValue(row, ResourceStrings.ResolveString(1898362813));
		}
		else
		{
			SetRowValue(row, ResourceStrings.ResolveString(1898362763));
		}
	}

	private int GetUniformLength(int row, PatternGrid grid)
	{
		// Unlike the three-column rule, this checks every column, and row -1 reads column values
		// instead of cells; lengths 1, 1, 1, 1 return 1.
		int[] lengths = new int[ColumnCount];
		for (int column = 0; column < ColumnCount; column++)
		{
			KernelBase[][] kernels = row == -1
				? (KernelBase[][])grid.GetColumnValue(column)
				: (KernelBase[][])grid.GetCellValue(row, column);
			lengths[column] = kernels[0][0].GetKernelLength();
		}

		bool differs = false;
		for (int column = 1; column < ColumnCount; column++)
		{
			if (lengths[column] != lengths[0])
			{
				differs = true;
			}
		}

		if (differs)
		{
			throw new ArgumentException(ResourceStrings.ResolveString(1898362144));
		}

		return lengths[0];
	}
}
