/*
 * Holds curve parameters as hex strings and turns them into an EllipticCurve by parsing each one
 * into a big integer.
 */
using System.Diagnostics;

internal struct ProfileData
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string label;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string owner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string exponent;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string modulus;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string token;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string comment;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string nonce;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string salt;

	public EllipticCurve ToKeyInfo()
	{
		// The argument order is fixed by the EllipticCurve constructor and does not follow the
		// field order: exponent, modulus, owner, nonce, salt, token, then comment.
		return new EllipticCurve(
			label,
			BigIntegerMath.ParseHex(exponent),
			BigIntegerMath.ParseHex(modulus),
			BigIntegerMath.ParseHex(owner),
			BigIntegerMath.ParseHex(nonce),
			BigIntegerMath.ParseHex(salt),
			BigIntegerMath.ParseHex(token),
			BigIntegerMath.ParseHex(comment));
	}
}
