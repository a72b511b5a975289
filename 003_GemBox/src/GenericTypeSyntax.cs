using System.Text;

/// <summary>
/// Singleton two-operand operator with type code 9. Its display form is the first operand, then
/// '&lt;', then the second; for operands A and B, FormatName yields "A&lt;B". It needs at least two
/// operands.
/// </summary>
internal sealed class GenericTypeSyntax : OperatorBase2
{
	private GenericTypeSyntax()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly OperatorBase2 Instance = new GenericTypeSyntax();

	[System.Runtime.CompilerServices.SpecialName]
	protected override byte GetTypeCode()
	{
		return 9;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetArity()
	{
		return 2;
	}

	public override string FormatName(string[] operands)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(operands[0]);
		stringBuilder.Append('<');
		stringBuilder.Append(operands[1]);
		return stringBuilder.ToString();
	}
}
