/*
 * Unsigned 32-bit value node. It reports a short or long data kind by size, formats with the
 * invariant culture, and accepts non-negative integer inputs of four CLR types.
 */
using System.Globalization;

#pragma warning disable 1591

internal sealed class UnsignedIntegerValue : ValueBase<UIntNumber>
{
    public UnsignedIntegerValue(ArraySourceFactory<UIntNumber> source) : base(source) { }

    /// <summary>
    /// Copy constructor used only by Clone.
    /// </summary>
    private UnsignedIntegerValue(UnsignedIntegerValue other) : base((ComparableValue) other) { }

    public override DataKind GetDataType()
    {
        // 65535 and below report Short, anything larger reports Long. Example: 70000 gives Long.
        if (this.GetValue() > (UIntNumber) ushort.MaxValue)
            return DataKind.Long;

        return DataKind.Short;
    }

    protected override string FormatValue()
    {
        return this.GetValue().ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The base conversion is tried first. Failing that, int and short are accepted only when
    /// non-negative, and uint and ushort always; a rejected input leaves the value unchanged. Any
    /// other type, such as long, returns false. A successful check also stores the value.
    /// </summary>
    public override bool CanConvertFrom(object obj)
    {
        if (base.CanConvertFrom(obj))
            return true;

        if (obj is int intValue)
        {
            if (intValue < 0)
                return false;

            this.SetValue((UIntNumber) (uint) intValue);
            return true;
        }

        if (obj is uint uintValue)
        {
            this.SetValue((UIntNumber) uintValue);
            return true;
        }

        if (obj is short shortValue)
        {
            if (shortValue < 0)
                return false;

            this.SetValue((UIntNumber) (uint) shortValue);
            return true;
        }

        if (obj is ushort ushortValue)
        {
            this.SetValue((UIntNumber) ushortValue);
            return true;
        }

        return false;
    }

    public override IRecordNode Clone()
    {
        return new UnsignedIntegerValue(this);
    }
}
