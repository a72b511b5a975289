/// <summary>
/// Holds a ushort array value of kind Short and widens what TrySetValue accepts beyond the base
/// class. It takes int and short arrays or single int and short values when every value fits 0 to
/// 65535, and stores them as a new ushort array.
/// </summary>
internal sealed class ShortArrayValue : RationalBase<ushort>
{
    public ShortArrayValue(ArraySourceFactory<ushort[]> value)
        : base(value)
    {
    }

    public ShortArrayValue(ValueSource2 value)
        : base(value)
    {
    }

    private ShortArrayValue(ShortArrayValue copyFrom)
        : base(copyFrom)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DataKind GetKey()
    {
        return DataKind.Short;
    }

    public override bool TrySetValue(object value)
    {
        if (base.TrySetValue(value))
        {
            return true;
        }

        // The base class gets the first chance; array types are tried before single values.
        int[] intValues = value as int[];
        if (intValues != null)
        {
            return TrySetInts(intValues);
        }

        short[] shortValues = value as short[];
        if (shortValues != null)
        {
            return TrySetShorts(shortValues);
        }

        // A single value becomes a one-element array: 7 gives {7}, while -1 or 70000 makes the
        // method return false.
        if (value is int intValue && intValue >= 0 && intValue <= 65535)
        {
            SetArray(new ushort[1] { (ushort)intValue });
            return true;
        }

        if (value is short shortValue && shortValue >= 0)
        {
            SetArray(new ushort[1]
            {
                (ushort)shortValue
            });
            return true;
        }

        return false;
    }

    public override IRecordNode Copy()
    {
        return new ShortArrayValue(this);
    }

    private bool TrySetInts(int[] values)
    {
        // One out-of-range element rejects the whole array and leaves the current value unchanged;
        // an empty array passes and stores an empty ushort array.
        if (System.Array.FindIndex(values, (int e) => e < 0 || e > 65535) > -1)
        {
            return false;
        }

        ushort[] array = new ushort[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            int item = values[i];
            array[i] = (ushort)item;
        }

        SetArray(array);
        return true;
    }

    private bool TrySetShorts(short[] values)
    {
        // Only negatives are rejected, since a short can never exceed 65535.
        if (System.Array.FindIndex(values, (short e) => e < 0) > -1)
        {
            return false;
        }

        ushort[] array = new ushort[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            short item = values[i];
            array[i] = (ushort)item;
        }

        SetArray(array);
        return true;
    }
}
