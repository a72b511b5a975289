/*
 * Packs an operator and two small counts into one 16-bit value, whose low byte GetKind reads back
 * as the operator.
 */
using System.Diagnostics;

internal readonly struct PackedFlags
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort operatorAndCounts;

	#region Constructors

	/// <summary>
	/// The operator is truncated to its low byte. The counts are masked to 4 and 3 bits and shifted
	/// left by 8 and 11.
	/// </summary>
	public PackedFlags(PostScriptOperator op, int numOperands, int numReturnValues = 0) =>
		this.operatorAndCounts = (ushort)((byte)op | ((numOperands & 0xf) << 8) | ((numReturnValues & 0x7) << 11));
	#endregion

	#region Methods

	public PostScriptOperator GetKind() =>
		(PostScriptOperator)(this.operatorAndCounts & 0xff);
	#endregion
}
