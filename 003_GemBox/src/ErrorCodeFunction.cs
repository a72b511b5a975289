/*
 * Returns the numeric code of the error raised when a cell value is read. A CodedException's error
 * type maps to 1 through 7.
 */
using System;

internal sealed class ErrorCodeFunction : FunctionBase2
{
	public ErrorCodeFunction()
	{
	}
	public override Expression Evaluate(int row, int column, Expression worksheet)
	{
		try
		{
			// A code is produced only if acfb throws. If the value reads without error, the result
			// is ErrorValue.umz.
			ValueConverter3.acfb(worksheet, row, column);
			return ErrorValue.umz;
		}
		catch (CodedException ex)
		{
			return new NumberValue(MapErrorCode(ex.Error().unf()));
		}
	}
	/// <summary>
	/// Only the seven listed type values are mapped. Any other value, such as 1, throws
	/// ArgumentException.
	/// </summary>
	private int MapErrorCode(int type)
	{
		switch (type)
		{
		case 0:
			return 1;
		case 7:
			return 2;
		case 15:
			return 3;
		case 23:
			return 4;
		case 29:
			return 5;
		case 36:
			return 6;
		case 42:
			return 7;
		default:
			throw new ArgumentException(StringTable.GetLabel(-535693422) + type + StringTable.GetLabel(-535621368));
		}
	}
}
