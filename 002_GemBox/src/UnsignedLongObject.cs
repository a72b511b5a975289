/*
 * Holds an unsigned 64-bit TIFF field value, reported as type Long8 and displayed in invariant
 * culture.
 */
using System;
using System.Globalization;

internal sealed class UnsignedLongObject : TypedValue<ulong>
{
    public UnsignedLongObject(UShortValue<ulong> value) : base(value)
    {
    }

    public UnsignedLongObject(TagKind tag) : base(tag)
    {
    }

    private UnsignedLongObject(UnsignedLongObject other) : base((BaseValue)other) { }

    [System.Runtime.CompilerServices.SpecialName]
    public override TiffFieldType2 ValueType() => TiffFieldType2.Long8;

    [System.Runtime.CompilerServices.SpecialName]
    protected override string? GetDisplayName()
    {
        return GetValue().ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// After the base conversion fails, accepts any uint, and an int or long only when it is
    /// non-negative, widening each to the stored value. An int or long of -1 returns false, while
    /// 5L stores 5.
    /// </summary>
    public override bool TrySetValue(object? value)
    {
        if (base.TrySetValue(value)) return true;

        switch (value)
        {
            case int i32:
                if (i32 >= 0L) { SetValue((uint)i32); return true; }
                else return false;
            case uint u32: SetValue(u32); return true;
            case long i64:
                if (i64 >= 0L) { SetValue((ulong)i64); return true; }
                else return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Copies through the private constructor, which passes this instance to the base copy
    /// constructor.
    /// </summary>
    public override Cloneable __nb2332646ceda3a97f383f964()
    {
        return new UnsignedLongObject(this);
    }
}
