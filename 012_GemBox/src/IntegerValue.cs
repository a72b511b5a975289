/// <summary>
/// Holds an array of ca values and reports its Exif type from the size of those values. After base
/// assignment declines, it fills the array from int, uint, short or ushort scalars or arrays by
/// converting each element.
/// </summary>
internal sealed class IntegerValue : DataBuffer<ca>
{
    public IntegerValue(ValueSeries<ca[]> property)
        : base(property)
    {
    }

    private IntegerValue(IntegerValue source)
        : base((DataBuffer<ca>)source)
    {
    }

    public override ExifDataType DataType
    {
        get
        {
            // Long when any element compares greater than ushort.MaxValue converted to ca;
            // otherwise Short, which includes a null or empty array.
            if (this.GetValue2() != null)
                foreach (var rationalValue in this.GetValue2())
                    if (rationalValue > (ca)ushort.MaxValue)
                        return ExifDataType.Long;

            return ExifDataType.Short;
        }
    }

    public override bool TrySetFromObject(object value)
    {
        // Base handling takes precedence; only when it declines are the integer types below tried,
        // and any other type returns false.
        if (base.TrySetFromObject(value)) return true;

        switch (value)
        {
            case int int32Value:
                // A scalar is stored as a one-element array, replacing any previous values.
                return this.SetSingleValue((ca)int32Value);
            case uint uint32Value:
                return this.SetSingleValue((ca)uint32Value);
            case short int16Value:
                return this.SetSingleValue((ca)(int)int16Value);
            case ushort uint16Value:
                return this.SetSingleValue((ca)uint16Value);
            case int[] int32Values:
                // A uint array also passes the int array test at run time.
                if (value.GetType() == typeof(uint[]))
                    return this.SetValues((uint[])value);
                return this.SetValues(int32Values);
            case short[] int16Values:
                // A ushort array also passes the short array test at run time.
                if (value.GetType() == typeof(ushort[]))
                    return this.SetValues((ushort[])value);
                return this.SetValues(int16Values);
        }

        return false;
    }

    public override CloneableValue CreateCopy()
    {
        return new IntegerValue(this);
    }

    private bool SetSingleValue(ca value)
    {
        this.SetValue(new ca[] { value });
        return true;
    }

    /// <summary>
    /// Each SetValues overload builds a new array of the same length, converts elements one by one,
    /// stores it and reports success, so an empty input stores an empty array.
    /// </summary>
    private bool SetValues(int[] values)
    {
        var array = new ca[values.Length];

        for (var i = 0; i < values.Length; i++)
            array[i] = (ca)values[i];

        this.SetValue(array);
        return true;
    }

    private bool SetValues(uint[] values)
    {
        var array = new ca[values.Length];

        for (var i = 0; i < values.Length; i++)
            array[i] = (ca)values[i];

        this.SetValue(array);
        return true;
    }

    private bool SetValues(short[] values)
    {
        var array = new ca[values.Length];

        // Shorts pass through int before the ca conversion, matching the scalar short case.
        for (var i = 0; i < values.Length; i++)
            array[i] = (ca)(int)values[i];

        this.SetValue(array);
        return true;
    }

    private bool SetValues(ushort[] values)
    {
        var array = new ca[values.Length];

        for (var i = 0; i < values.Length; i++)
            array[i] = (ca)values[i];

        this.SetValue(array);
        return true;
    }
}
