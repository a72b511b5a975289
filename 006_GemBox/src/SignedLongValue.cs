/*
 * Presents a ByteSource as a signed 64-bit element that reports its kind, formats its value
 * independently of culture, and clones through the copy constructor.
 */
using System;
using System.Globalization;

internal sealed class SignedLongValue : ByteSetBase<Int64>
{
	public SignedLongValue(ByteSource b) : base(b)
	{
	}

	SignedLongValue(SignedLongValue c) : base(c)
	{
	}

	public override DataTypeCode GetDataKind() => DataTypeCode.SignedLong8;

	/// <summary>
	/// The invariant culture keeps the minus sign the same whatever the machine's locale.
	/// </summary>
	protected override string FormatInvariant() => GetValue().ToString(CultureInfo.InvariantCulture);

	public override ElementRef Clone() => new SignedLongValue(this);
}
