/*
 * Stateless singleton operator with type code 0x13 that renders its first argument with a leading
 * minus sign; e.g. ["5"] gives "-5", and any further arguments are ignored.
 */
#pragma warning disable

using System;
using System.Text;

sealed class DashFormatter : OperatorBase2
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly OperatorBase2 Instance = new DashFormatter();
	private DashFormatter() { }

	protected override byte TypeCode => 0x13;

	public override int Version => 1;

	public override string Format(string[] arguments)
	{
		var text = new StringBuilder();

		text.Append("-");
		text.Append(arguments[0]);

		return text.ToString();
	}
}
