/*
 * Provides a single shared instance of the binary exponentiation operator for formula text, with
 * precedence 7 and two operands.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PowerOperator : OperatorBase2
{
	private PowerOperator()
	{
	}

	[SpecialName]
	protected override byte Precedence()
	{
		return 7;
	}

	[SpecialName]
	public override int OperandCount()
	{
		return 2;
	}

	/// <summary>
	/// Joins the first two strings around '^' with no spaces or parentheses; for example, {2, 3}
	/// gives 2^3.
	/// </summary>
	public override string Format(string[] strings)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(strings[0]);
		stringBuilder.Append('^');
		stringBuilder.Append(strings[1]);
		return stringBuilder.ToString();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static OperatorBase2 Instance = new PowerOperator();
}
