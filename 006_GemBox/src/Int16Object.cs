/*
 * Wraps a signed 16-bit value read from a byte source and formats it with the invariant culture.
 * TrySetValue accepts more than the base does: if the base attempt fails, an int is accepted when
 * it fits the short range.
 */
using System.Globalization;

internal sealed class Int16Object : ByteSetBase<short>
{
    public Int16Object(ByteSource source) : base(source)
    {
    }

    /// <summary>
    /// Copy constructor used by Clone, so a clone starts from the other object's base state.
    /// </summary>
    private Int16Object(Int16Object other) : base((ValueObjectBase)other)
    {
    }

    public override DataTypeCode DataType()
    {
        return DataTypeCode.SignedShort;
    }

    protected override string FormatInvariant()
    {
        return GetValue().ToString(CultureInfo.InvariantCulture);
    }

    public override bool TrySetValue(object value)
    {
        if (base.TrySetValue(value))
            return true;

        if (value is int number)
        {
            // Out-of-range ints are rejected rather than truncated. For example, 40000 returns
            // false, while -32768 is narrowed to a short without loss.
            if (number >= short.MinValue && number <= short.MaxValue)
            {
                SetValue((short)number);
                return true;
            }

            return false;
        }

        return false;
    }

    public override ElementRef Clone()
    {
        return new Int16Object(this);
    }
}
