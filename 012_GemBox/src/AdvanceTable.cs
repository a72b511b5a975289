/*
 * Builds a table of positive float values from a specification string kept in an options map, then
 * settles a fallback value for the table. Tokens starting with 'c' or 't' pick index sets through
 * RangeBase.ptm. Each numeric token is applied to the whole table, to the picked t indices, to the
 * picked c indices, or to their crossings, and then the picks are cleared. If
 * __n71fb5c429cc0c1fb00065eef returns null afterwards, the pth grid decides whether the parent
 * options' value or the value at cell 0,0 is passed to __n25afa1dfb4768d1d3d9ce60c.
 */
#nullable disable

using System;
using System.Globalization;

#pragma warning disable CA1045, CA1806

#region class AdvanceTable

internal sealed class AdvanceTable : RangeBase
{
	public AdvanceTable(int rowCount, int columnCount, byte kind)
		: base(rowCount, columnCount, kind)
	{
	}

	public AdvanceTable(int rowCount, int columnCount, byte kind, OptionMap options)
		: base(rowCount, columnCount, kind)
	{
		// A null specification throws ArgumentException before any token is read.
		string specification = options.__ndba2066f7e00ff2461472576(StringResources.GetString(1104380350));

		if (specification == null)
		{
			throw new ArgumentException(StringResources.GetString(1104380322));
		}

		// 0 = no selector, 1 = 'c' selector, 2 = 't' selector, 3 = both selectors.
		byte selectorMode = 0;
		bool[] tSelection = null;
		bool[] cSelection = null;

		FileSystemHelper.HeaderTokenizer tokenizer = new FileSystemHelper.HeaderTokenizer(specification);

		while (tokenizer.jse())
		{
			// Tokens are lowercased, so 'C' and 'T' select as well.
			string token = tokenizer.jsc().ToLower();

			if (token[0] == 'c')
			{
				cSelection = RangeBase.ptm(token, ptg);
				// From mode 2 a 'c' token gives 3; from any other mode it gives 1. So "t… c… c…"
				// ends in mode 1, and the t selection is ignored for the next number.
				selectorMode = selectorMode == 2 ? (byte)3 : (byte)1;
				continue;
			}

			if (token[0] == 't')
			{
				tSelection = RangeBase.ptm(token, ptf);
				selectorMode = selectorMode == 1 ? (byte)3 : (byte)2;
				continue;
			}

			float value;

			try
			{
				// A non-number is reported together with the token text.
				value = float.Parse(token, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw new ArgumentException(StringResources.GetString(1104380365) + token);
			}

			// Zero and negative values are rejected, and the parsed value is appended to the
			// message.
			if (value <= 0f)
			{
				throw new ArgumentException(StringResources.GetString(1104380180) + value.ToString());
			}

			if (selectorMode == 0)
			{
				__n25afa1dfb4768d1d3d9ce60c(value);
			}
			else if (selectorMode == 2)
			{
				for (int i = tSelection.Length - 1; i >= 0; i--)
				{
					if (tSelection[i])
					{
						__nfe2665ba5e3aac8c607455bb(i, value);
					}
				}
			}
			else if (selectorMode == 1)
			{
				for (int i = cSelection.Length - 1; i >= 0; i--)
				{
					if (cSelection[i])
					{
						__n76a783f72cd03f11272b7b05(i, value);
					}
				}
			}
			else
			{
				for (int i = tSelection.Length - 1; i >= 0; i--)
				{
					for (int j = cSelection.Length - 1; j >= 0; j--)
					{
						if (tSelection[i] && cSelection[j])
						{
							__n70069c0674c697dfed4e1ac3(i, j, value);
						}
					}
				}
			}

			// A selection applies only to the next number: for a 't' token followed by 2.5 and 3,
			// 2.5 goes to the picked t indices and 3 goes to the whole table.
			selectorMode = 0;
			tSelection = null;
			cSelection = null;
		}

		if (__n71fb5c429cc0c1fb00065eef() == null)
		{
			int unsetCount = 0;

			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
				{
					if (pth[row][column] == 0)
					{
						unsetCount++;
					}
				}
			}

			// If any pth cell is still 0, the value stored under the same key in the parent
			// options becomes the fallback, and no cell is cleared.
			if (unsetCount != 0)
			{
				__n25afa1dfb4768d1d3d9ce60c(float.Parse(options.GetParent().__ndba2066f7e00ff2461472576(StringResources.GetString(1104380350)), CultureInfo.InvariantCulture));
				return;
			}

			__n25afa1dfb4768d1d3d9ce60c(__na956784f3090c03fd63ac7fd(0, 0));

			// Here every cell is set and the fallback is the value at 0,0. The code in pth[0][0]
			// picks which matching cells go back to 0: row 0 for 2, column 0 for 1, and only cell
			// 0,0 for 3.
			switch (pth[0][0])
			{
				case 2:
					for (int column = columnCount - 1; column >= 0; column--)
					{
						if (pth[0][column] == 2)
						{
							pth[0][column] = 0;
						}
					}
					ptk[0] = null;
					break;
				case 1:
					for (int row = rowCount - 1; row >= 0; row--)
					{
						if (pth[row][0] == 1)
						{
							pth[row][0] = 0;
						}
					}
					ptj[0] = null;
					break;
				case 3:
					pth[0][0] = 0;
					ptl[StringResources.GetString(1104291322)] = null;
					break;
			}
		}
	}
}

#endregion
