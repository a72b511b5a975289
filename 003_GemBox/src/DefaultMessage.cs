/*
 * Message element whose default constructor sets three preset values, with a second constructor
 * that rebuilds it from raw bytes.
 */
using System.Runtime.CompilerServices;

internal sealed class DefaultMessage : ElementA
{
	public DefaultMessage()
		: base(StringTable.GetLabel(-535625048))
	{
		bauh(1);
		baug(5);
		baty(-2);
	}

	public DefaultMessage(int version, byte[] temp, int length)
		: base(version, temp, length)
	{
	}

	/// <summary>
	/// The value is passed through fwp.bdzx before the base stores it.
	/// </summary>
	[SpecialName]
	public override void __nf6f16cca7407e502e28fede7(int value)
	{
		base.__nf6f16cca7407e502e28fede7(fwp.bdzx(value));
	}
}
