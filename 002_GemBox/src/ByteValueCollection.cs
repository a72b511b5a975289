/*
 * Holds a single byte value linked to an owning TiffFieldType2, created from a UShortValue, a
 * TagKind, or a copy of another instance. Clone makes that copy and keeps the same owner.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class ByteValueCollection : TypedValue<byte>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TiffFieldType2 owner;

	public ByteValueCollection(UShortValue<byte> value, TiffFieldType2 owner)
		: base(value)
	{
		this.owner = owner;
	}

	public ByteValueCollection(TagKind kind, TiffFieldType2 owner)
		: base(kind)
	{
		this.owner = owner;
	}

	private ByteValueCollection(ByteValueCollection other)
		: base(other)
	{
		owner = other.GetOwner();
	}

	[SpecialName]
	public override TiffFieldType2 GetOwner()
	{
		return owner;
	}

	[SpecialName]
	protected override string GetDisplayName()
	{
		return GetValue().ToString(ResourceStrings.ResolveString(1898405435), CultureInfo.InvariantCulture);
	}

	public override bool TrySetValue(object value)
	{
		// The base conversion is tried first. An int is handled here only when the base rejects
		// it. An int outside 0 to 255, such as 256 or -1, returns false without a second base
		// call.
		if (base.TrySetValue(value))
		{
			return true;
		}
		if (value is int)
		{
			int number = (int)value;
			if (number >= 0 && number <= 255)
			{
				SetValue((byte)number);
				return true;
			}
			return false;
		}
		return base.TrySetValue(value);
	}

	public override Cloneable Clone()
	{
		return new ByteValueCollection(this);
	}
}
