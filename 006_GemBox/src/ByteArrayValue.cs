/*
 * Keeps a string value under the Byte data format and reports and prints that string as is, and it
 * also accepts a byte array by decoding it into text with the ANSI encoding helper.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

internal sealed class ByteArrayValue : ByteSetBase<string>
{
	public ByteArrayValue(CodeWrapper<string> wrapper) : base(wrapper)
	{
	}

	public ByteArrayValue(ByteSource source) : base(source)
	{
	}

	private ByteArrayValue(ByteArrayValue other) : base((ValueObjectBase)other)
	{
	}

	[SpecialName]
	public override DataTypeCode GetDataFormat()
	{
		return DataTypeCode.Byte;
	}

	[SpecialName]
	protected override string FormatValueText()
	{
		return this.GetValue();
	}

	public override object GetValueObject()
	{
		return this.GetValue();
	}

	/// <summary>
	/// Whatever the base accepts wins; only then is a byte[] decoded to a string, and any other
	/// type returns false.
	/// </summary>
	public override bool TryAssign(object value)
	{
		if (base.TryAssign(value))
		{
			return true;
		}
		byte[] bytes = value as byte[];
		if (bytes != null)
		{
			this.SetValue(AnsiEncodingHelper.AnsiEncoding.GetString(bytes));
			return true;
		}
		return false;
	}

	public override ElementRef CreateCopy()
	{
		return new ByteArrayValue(this);
	}
}
