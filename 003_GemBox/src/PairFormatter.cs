/*
 * Two-argument operator with version code 12, used through one shared instance, that joins two
 * values around a separator label.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PairFormatter : OperatorBase2
{
	private PairFormatter()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static OperatorBase2 Instance = new PairFormatter();

	[SpecialName]
	protected override byte GetVersionCode()
	{
		return 12;
	}

	[SpecialName]
	public override int GetArgumentCount()
	{
		return 2;
	}

	/// <summary>
	/// Reads only indices 0 and 1, so any extra values are ignored.
	/// </summary>
	public override string FormatPair(string[] values)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(values[0]);
		stringBuilder.Append(StringTable.GetLabel(-535704654));
		stringBuilder.Append(values[1]);
		return stringBuilder.ToString();
	}
}
