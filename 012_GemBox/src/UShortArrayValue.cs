/*
 * A ushort data buffer that reports the Exif Short type and widens what it accepts. After the base
 * class declines an item, int and short values or arrays are converted to ushort and stored
 * through __ne0572316f911211fc5152115 when every element lies in 0..65535. Cloning goes through
 * the private copy constructor.
 */
using System;

internal sealed class UShortArrayValue : DataBuffer<ushort>
{
    public UShortArrayValue(ValueSeries<ushort[]> array) : base(array)
    {
    }

    public UShortArrayValue(ValueSource values) : base(values)
    {
    }
    
    private UShortArrayValue(UShortArrayValue other) : base(other)
    {
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override ExifDataType __n5c823e16faed35d9e056b4b6() => ExifDataType.Short;

    public override bool __n4c2429b199ce5933eac441e8(object item)
    {
        if (base.__n4c2429b199ce5933eac441e8(item))
            return true;

        if (item is int[] intArray)
            return TryAddSpecial(intArray);

        if (item is short[] shortArray)
            return TryAddSpecial(shortArray);

        if (item is int intValue)
        {
            // Example: 70000 or -1 is rejected, while 5 is stored as a one-element array.
            if (intValue >= 0 && intValue <= ushort.MaxValue)
            {
                __ne0572316f911211fc5152115(new[] { (ushort) intValue });
                return true;
            }

            return false;
        }

        if (item is short shortValue)
        {
            // Any non-negative short fits a ushort, so only negatives are rejected.
            if (shortValue >= 0)
            {
                __ne0572316f911211fc5152115(new[] { (ushort) shortValue });
                return true;
            }

            return false;
        }

        return false;
    }

    public override CloneableValue __n8172cf44135a8b109b214577() => new UShortArrayValue(this);

    private bool TryAddSpecial(int[] intArray)
    {
        // The range check runs over the whole array before anything is stored, so one bad element
        // rejects it all; an empty array passes and stores an empty ushort array.
        if (Array.FindIndex(intArray, n => n < 0 || n > ushort.MaxValue) > -1)
            return false;

        var array = new ushort[intArray.Length];
        for (int i = 0; i < intArray.Length; i++)
            array[i] = (ushort) intArray[i];

        __ne0572316f911211fc5152115(array);
        return true;
    }

    private bool TryAddSpecial(short[] shortArray)
    {
        if (Array.FindIndex(shortArray, o => o < 0) > -1)
            return false;

        var array = new ushort[shortArray.Length];
        for (int i = 0; i < shortArray.Length; i++)
            array[i] = (ushort) shortArray[i];

        __ne0572316f911211fc5152115(array);
        return true;
    }
}
