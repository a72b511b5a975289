/// <summary>
/// Unsigned 16-bit value that, beyond what its base accepts, takes ints from 0 to 65535 and
/// non-negative shorts. It formats its value with the invariant culture.
/// </summary>
internal sealed class UShortArrayBuffer : ValueBase<ushort> {
    public UShortArrayBuffer(ValueSeries<ushort> series) : base(series) {
    }

    public UShortArrayBuffer(ValueSource source) : base(source) {
    }

    private UShortArrayBuffer(UShortArrayBuffer other) : base((CellBase)other) {
    }

    public override ExifDataType GetDataType() {
        return ExifDataType.Short;
    }

    protected override string FormatValue() {
        return GetValue2().ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Negative shorts and ints outside 0 to 65535 return false without changing the stored value.
    /// </summary>
    public override bool TryAssign(object value) {
        if (base.TryAssign(value)) {
            return true;
        }

        if (value is int) {
            int number = (int)value;
            if (number >= 0 && number <= 65535) {
                SetValue((ushort)number);
                return true;
            }

            return false;
        }

        if (value is short) {
            short shortNumber = (short)value;
            if (shortNumber >= 0) {
                SetValue((ushort)shortNumber);
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns a new instance copied through the private copy constructor, not the stored number.
    /// FormatValue reads the number through GetValue2 instead.
    /// </summary>
    public override CloneableValue GetValue() {
        return new UShortArrayBuffer(this);
    }
}
