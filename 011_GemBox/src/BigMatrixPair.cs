using System;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;

internal struct BigMatrixPair
{
	#region Private fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public BigInteger firstFactor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public BigInteger secondFactor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public BigInteger thirdFactor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public BigInteger fourthFactor;

	#endregion

	/// <summary>
	/// Example: first 2, second 3, third 5 and fourth 7 give 5*2 + 7*3 = 31. BigInteger keeps the
	/// products from overflowing.
	/// </summary>
	public BigInteger Combine() { return this.thirdFactor * this.firstFactor + this.fourthFactor * this.secondFactor; }
}
