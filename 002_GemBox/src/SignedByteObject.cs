/*
 * Holds a TIFF signed-byte field value. TrySetValue also accepts a boxed int within the sbyte
 * range, and the display text formats the value with a format from ResourceStrings under the
 * invariant culture.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class SignedByteObject : TypedValue<sbyte>
{
	public SignedByteObject(TagKind document) : base(document)
	{
	}

	private SignedByteObject(SignedByteObject source) : base((BaseValue)source)
	{
	}

	[SpecialName]
	public override TiffFieldType2 Code()
	{
		return TiffFieldType2.SignedByte;
	}

	[SpecialName]
	protected override string GetDisplayName()
	{
		return this.GetValue().ToString(ResourceStrings.ResolveString(1898405435), CultureInfo.InvariantCulture);
	}

	public override bool TrySetValue(object value)
	{
		if (base.TrySetValue(value))
		{
			return true;
		}
		// Only a boxed int is converted here; other types are rejected unless the base already
		// accepted them. Example: 127 is stored, while 200 returns false and leaves the value
		// unchanged.
		if (!(value is int))
		{
			return false;
		}
		int num = (int)value;
		if (num < -128 || num > 127)
		{
			return false;
		}
		this.SetValue((sbyte)num);
		return true;
	}

	public override Cloneable __nb2332646ceda3a97f383f964()
	{
		return new SignedByteObject(this);
	}
}
