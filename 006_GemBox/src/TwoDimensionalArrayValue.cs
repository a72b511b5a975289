/*
 * Holds a two-dimensional array value as read-only rows of DataValue items. It formats itself in
 * braces, with items separated by the culture's list separator and rows by semicolons. It converts
 * to nested object arrays for raw and enumerable use and takes the top-left item as its scalar
 * value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class TwoDimensionalArrayValue: DataValue
{
	private ReadOnlyCollection<ReadOnlyCollection<DataValue>> rows;

	public TwoDimensionalArrayValue(IList<IList<DataValue>> value)
	{
		// A null argument leaves rows null. Each inner list is wrapped, not copied, so later
		// changes to the caller's inner lists still show; only the outer list is copied by ToList.
		if (value != null)
			this.SetRows(new ReadOnlyCollection<ReadOnlyCollection<DataValue>>(value.Select(e => new ReadOnlyCollection<DataValue>(e)).ToList()));
	}

	public ReadOnlyCollection<ReadOnlyCollection<DataValue>> GetRows()
	{
		return rows;
	}

	private void SetRows(ReadOnlyCollection<ReadOnlyCollection<DataValue>> value)
	{
		rows = value;
	}

	[SpecialName]
	public override FormulaTokenKind __n515aeffa615272663cf5f324()
	{
		return FormulaTokenKind.TwoDimensionalArray;
	}

	internal override void __n25117ecadde28658a781c3e4(StringBuilder strIL, Boolean delimitString, Boolean addSpace, EvaluationContext2 settings)
	{
		if (delimitString && addSpace)
			strIL.Append(' ');

		strIL.Append('{');

		if (this.GetRows() != null)
		{
			for (Int32 i = 0; i < this.GetRows().Count; i++)
			{
				for (Int32 j = 0; j < this.GetRows()[i].Count; j++)
				{
					// Items after the first in a row get delimitString true, so with addSpace a
					// nested array gains a leading space. Rows [[1,2],[3]] with a "," list
					// separator give {1,2;3}.
					this.GetRows()[i][j].__n25117ecadde28658a781c3e4(strIL, (j > 0), addSpace, settings);

					if (j < this.GetRows()[i].Count - 1) strIL.Append(LocalizedKeyRegistry.DefaultCulture.TextInfo.ListSeparator);
				}

				if (i < this.GetRows().Count - 1) strIL.Append(';');
			}
		}

		strIL.Append('}');
	}

	public override Object GetRawValue(EvaluationContext2 settings)
	{
		if (this.GetRows() == null)
		{
			return null;
		}
		else
		{
			Object[][] result = new Object[this.GetRows().Count][];

			for (Int32 i = 0; i < this.GetRows().Count; i++)
			{
				result[i] = new Object[this.GetRows()[i].Count];
				for (Int32 j = 0; j < this.GetRows()[i].Count; j++)
					result[i][j] = this.GetRows()[i][j].GetRawValue(settings);
			}

			return result;
		}
	}

	public override Object GetScalarValue(EvaluationContext2 settings)
	{
		Object[][] value = (Object[][])this.GetRawValue(settings);
		// Null when there are no rows or the first row is empty, even if later rows hold items.
		if (value == null || value.Length == 0 || value[0].Length == 0) return null;

		return value[0][0];
	}

	public override CompiledNode AsEnumerable(EvaluationContext2 settings)
	{
		return new ObjectMatrix((Object[][])this.GetRawValue(settings));
	}

	public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 settings)
	{
		return this;
	}

	public override IEnumerable<DataValue> GetChildren()
	{
		// Flattens row by row. Rows must be set here, since SelectMany throws on a null source.
		return this.GetRows().SelectMany(row => row).ToList();
	}

	protected Boolean IsSameRows(TwoDimensionalArrayValue other)
	{
		return Equals(this.GetRows(), other.GetRows());
	}

	public override Boolean Equals(Object obj)
	{
		if (obj == null) return false;
		if (ReferenceEquals(this, obj)) return true;

		// An exact type match is required before the rows are compared.
		if (obj.GetType() != this.GetType()) return false;

		return this.IsSameRows((TwoDimensionalArrayValue)obj);
	}

	public override Int32 GetHashCode()
	{
		return HashExtensions.SafeHashCode(this.GetRows());
	}
}
