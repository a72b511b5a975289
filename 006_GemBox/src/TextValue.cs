/*
 * A string-valued ByteSetBase that reports ASCII as its encoding kind; Clone copies it through the
 * private copy constructor.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

internal sealed class TextValue : ByteSetBase<string>
{
	public TextValue(CodeWrapper<string> source)
		: base(source)
	{
	}

	public TextValue(ByteSource source)
		: base(source)
	{
	}

	private TextValue(TextValue other)
		: base((ValueObjectBase)other)
	{
	}

	[SpecialName]
	public override DataTypeCode GetEncodingKind()
	{
		return DataTypeCode.Ascii;
	}

	[SpecialName]
	protected override string GetSourceText()
	{
		return __n7f35e8794a033acd99e1836d();
	}

	public override bool MatchesValue(object value)
	{
		if (base.MatchesValue(value))
		{
			return true;
		}
		// When the base rejects the value, an int is still accepted. Its invariant-culture text
		// goes to __na2162ef7403e277b77cf94e4 and true is returned; for example, -5 becomes "-5"
		// in any culture.
		if (value is int)
		{
			int num = (int)value;
			__na2162ef7403e277b77cf94e4(num.ToString(CultureInfo.InvariantCulture));
			return true;
		}
		return false;
	}

	public override ElementRef Clone()
	{
		return new TextValue(this);
	}
}
