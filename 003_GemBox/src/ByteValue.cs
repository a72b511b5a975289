/*
 * Holds a byte payload tagged with a DataKind. It formats with the invariant culture, copies
 * itself through a private constructor that keeps the kind, and accepts int input in byte range on
 * top of what the base accepts.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class ByteValue : ValueBase<Byte>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DataKind kind;
    public ByteValue(ArraySourceFactory<Byte> source, DataKind kind) : base(source)
    {
        this.kind = kind;
    }
    public ByteValue(ValueSource2 source, DataKind kind) : base(source)
    {
        this.kind = kind;
    }
    private ByteValue(ByteValue other) : base((ComparableValue)other)
    {
        kind = other.kind;
    }
    public override DataKind GetValueInfo()
    {
        return kind;
    }
    protected override string FormatValue()
    {
        // The "F" format shows integers with two decimals, so a payload of 7 prints as "7.00".
        return GetPayload().ToString("F", CultureInfo.InvariantCulture);
    }
    public override bool TrySetValue(object value)
    {
        if ((base.TrySetValue(value)))
        {
            return true;
        }
        // An int is accepted only in 0..255: 7 is stored as byte 7, while 300 returns false and
        // leaves the payload unchanged.
        if (value is int)
        {
            int number = (int)value;
            if (number >= 0 && number <= 255)
            {
                SetPayload((byte)number);
                return true;
            }
            return false;
        }
        return base.TrySetValue(value);
    }
    public override IRecordNode Copy()
    {
        return new ByteValue(this);
    }
}
