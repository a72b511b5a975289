/*
 * Two-argument operator, shared through one static instance, that joins its arguments as
 * key=value; for parts {"x", "5"} Join gives "x=5", and any further parts are ignored.
 */
using System.Diagnostics;
using System.Text;

internal sealed class PairFormatter2 : OperatorBase2
{
	private PairFormatter2()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static OperatorBase2 Instance = new PairFormatter2();

	protected override byte GetSeparatorCode()
	{
		return 11;
	}

	public override int GetArgumentCount()
	{
		return 2;
	}

	public override string Join(string[] parts)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(parts[0]);
		builder.Append('=');
		builder.Append(parts[1]);
		return builder.ToString();
	}
}
