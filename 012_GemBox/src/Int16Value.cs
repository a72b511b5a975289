/*
 * Holds a signed 16-bit Exif value, formats it with the invariant culture and copies itself
 * through a private constructor.
 */
using System.Globalization;

internal sealed class Int16Value : ValueBase<short>
{
    public Int16Value(ValueSource property)
          : base(property)
    {
    }

    private Int16Value(Int16Value source)
                : base((CellBase)source)
    {
    }

    public override ExifDataType DataType
    {
        get
        {
            return ExifDataType.SignedShort;
        }
    }

    protected override string FormatValue()
    {
        return this.GetValue2().ToString(CultureInfo.InvariantCulture);
    }

    public override bool TryAssign(object value)
    {
        // When base assignment fails, an int is accepted only within short's range: 70000 returns
        // false and leaves the stored value unchanged, while -5 is stored as short -5.
        if (base.TryAssign(value)) return true;

        if (value is int sourceInt32)
        {
            if (sourceInt32 >= short.MinValue && sourceInt32 <= short.MaxValue)
            {
                this.SetValue((short)sourceInt32);
                return true;
            }

            return false;
        }

        return false;
    }

    public override CloneableValue CreateCopy()
    {
        return new Int16Value(this);
    }
}
