/*
 * A TIFF Long tag value holding a uint, shown as text in invariant culture. Besides what the base
 * setter takes, it also accepts non-negative int values.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

#nullable disable
internal sealed class UInt32Value : TypedValue<uint>
{
    public UInt32Value(UShortValue<uint> a)
      : base(a)
    {
    }

    public UInt32Value(TagKind a)
      : base(a)
    {
    }

    private UInt32Value(UInt32Value a)
      : base((BaseValue)a)
    {
    }

    [SpecialName]
    public override TiffFieldType2 GetDataType()
    {
        return TiffFieldType2.Long;
    }

    [SpecialName]
    protected override string GetDisplayName()
    {
        return this.GetValue().ToString((IFormatProvider)CultureInfo.InvariantCulture);
    }

    public override bool TrySetValue(object a)
    {
        if (base.TrySetValue(a))
            return true;
        if (a is int)
        {
            int num = (int)a;
            // Negative ints are refused, so they do not wrap: -1 would otherwise be stored as
            // 4294967295.
            if (num >= 0L)
            {
                this.SetValue((uint)num);
                return true;
            }
        }
        return false;
    }

    public override Cloneable Clone()
    {
        // Cloning goes through the private copy constructor, which passes this instance to the
        // base copy logic.
        return (Cloneable)new UInt32Value(this);
    }
}
