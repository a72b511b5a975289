/// <summary>
/// Signed 16-bit value buffer that also accepts int arrays and single ints within the short range.
/// This comes on top of whatever its base accepts. Clone goes through the private copy constructor.
/// </summary>
internal sealed class ShortArrayBuffer : DataBuffer<short> {
    public ShortArrayBuffer(ValueSource source) : base(source) {
    }

    private ShortArrayBuffer(ShortArrayBuffer other) : base((DataBuffer<short>)other) {
    }

    public override ExifDataType GetDataType() {
        return ExifDataType.SignedShort;
    }

    public override bool TryAssign(object value) {
        if (base.TryAssign(value)) {
            return true;
        }

        int[] values = value as int[];
        if (values != null) {
            return TryAssignArray(values);
        }

        // A single int in range is stored as a one-element array. An out-of-range int returns
        // false and leaves the value unchanged.
        if (value is int) {
            int number = (int)value;
            if (number >= -32768 && number <= 32767) {
                SetValue(new short[]
                {
                    (short)number
                });
                return true;
            }

            return false;
        }

        return false;
    }

    public override CloneableValue Clone() {
        return new ShortArrayBuffer(this);
    }

    private bool TryAssignArray(int[] values) {
        // Every element is range-checked before anything is converted, so either the whole array
        // is stored or nothing is. For example, {1, 40000} is rejected.
        if (System.Array.FindIndex(values, item => item < -32768 || item > 32767) > -1) {
            return false;
        }

        short[] converted = new short[values.Length];
        for (int index = 0; index < values.Length; index++) {
            int number = values[index];
            converted[index] = (short)number;
        }

        SetValue(converted);
        return true;
    }
}
