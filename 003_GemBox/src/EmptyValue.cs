/*
 * Singleton calculation value for no value: its type is CellValueType2.NoValue, its value null and
 * its text empty, and the private constructor keeps Instance the only object.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class EmptyValue : CalcValue
{
	private EmptyValue()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly EmptyValue Instance = new EmptyValue();

	[SpecialName]
	public override CellValueType2 __ne8e41a373785c36deeb2fd86()
	{
		return CellValueType2.NoValue;
	}

	[SpecialName]
	protected override object GetValueCore()
	{
		return null;
	}

	public override string ToString()
	{
		return string.Empty;
	}
}
