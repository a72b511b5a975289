using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Operator that joins two reference parts with a hyphen.
/// </summary>
internal sealed class RangeTextFormatter : OperatorBase2
{
	private RangeTextFormatter()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static OperatorBase2 Instance = new RangeTextFormatter();

	[SpecialName]
	protected override byte Precedence()
	{
		return 4;
	}

	/// <summary>
	/// Gets the count of strings to create reference.
	/// </summary>
	[SpecialName]
	public override int PartCount()
	{
		// Join reads exactly two entries, so this count and the array length must agree.
		return 2;
	}

	/// <summary>
	/// Creates reference from specified list of strings.
	/// </summary>
	/// <param name="args">List of strings to create reference from.</param>
	/// <returns>Reference.</returns>
	public override string Join(string[] args)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(args[0]);
		stringBuilder.Append('-');
		stringBuilder.Append(args[1]);
		return stringBuilder.ToString();
	}
}
