using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class CellValueComparer : IComparer<CalcValue>
{
	#region construction

	public CellValueComparer() { }

	#endregion

	#region Instance

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CellValueComparer instance = new CellValueComparer();

	/// <summary>
	/// The default comparer.
	/// </summary>
	public static CellValueComparer GetInstance() => instance;

	#endregion

	#region Comparer

	/// <summary>
	/// Compares two values and returns a value indicating whether one is less than, equal to, or greater than the other.
	/// </summary>
	/// <param name="x">The first instance to compare.</param>
	/// <param name="y">The second instance to compare.</param>
	public int Compare(CalcValue x, CalcValue y)
	{
		// Null or valueless entries sort after everything else; two such entries compare equal
		// only when y is itself null.
		if (x?.GetValue() == null)
			return (y == null) ? 0 : 1;

		if (y?.GetValue() == null)
			return -1;

		// Values of different types are ordered by the numeric order of their type enum before
		// their contents are compared.
		int result = (int)x.GetValueType() - (int)y.GetValueType();

		if (result == 0)
		{
			switch (x.GetValueType())
			{
				case CellValueType2.NoValue: default:
					result = 0;
					break;

				case CellValueType2.Boolean:
					result = ((BooleanNode)x).GetBoolean().CompareTo(((BooleanNode)y).GetBoolean());
					break;

				case CellValueType2.Numeric:
					result = ((NumericValue)x).GetValue4().CompareTo(((NumericValue)y).GetValue4());
					break;

				case CellValueType2.DateTime:
					result = ((DateTimeValue)x).GetValue2().CompareTo(((DateTimeValue)y).GetValue2());
					break;

				case CellValueType2.Character:
					// Text and error comparisons ignore case and use ordinal order, so results do
					// not depend on the current culture.
					result = string.Compare(((CharacterToken)x).GetValue3(), ((CharacterToken)y).GetValue3(), StringComparison.OrdinalIgnoreCase);
					break;

				case CellValueType2.Error:
					result = string.Compare(((ErrorValue3)x).GetErrorText(), ((ErrorValue3)y).GetErrorText(), StringComparison.OrdinalIgnoreCase);
					break;
			}
		}

		return result;
	}

	#endregion
}
