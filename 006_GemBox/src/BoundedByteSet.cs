/*
 * Holds one byte value tagged with a fixed DataTypeCode; it extends the base set so that integers
 * in the byte range are accepted, and it keeps the tag when cloned.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class BoundedByteSet : ByteSetBase<Byte> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataTypeCode dataType;

    public BoundedByteSet(CodeWrapper<Byte> wrapper, DataTypeCode type) : base(wrapper) {
        dataType = type;
    }

    public BoundedByteSet(ByteSource source, DataTypeCode type) : base(source) {
        dataType = type;
    }

    private BoundedByteSet(BoundedByteSet other) : base(other) {
        dataType = other.GetFont();
    }

    public override DataTypeCode GetFont() {
        return dataType;
    }

    protected override String FormatValue() {
        return GetValue().ToString(ResourceStrings.GetString(-1865277251), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The base conversion is tried first. An Int32 is stored only when it lies from 0 to 255, so
    /// 200 becomes byte 200, while 256 or -1 returns false and leaves the value unchanged.
    /// </summary>
    public override Boolean TryAddValue(Object value) {
        if (base.TryAddValue(value))
            return true;

        if (value is Int32 number) {
            if (number >= 0 && number <= 255) {
                SetValue((Byte)number);
                return true;
            }

            return false;
        }

        return base.TryAddValue(value);
    }

    public override ElementRef Clone() {
        return new BoundedByteSet(this);
    }
}
