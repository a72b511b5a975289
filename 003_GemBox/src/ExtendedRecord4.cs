using System;
using System.Diagnostics;


/// <summary>
/// Record with id 534 whose body is kept as raw bytes by the base class.
/// </summary>
internal sealed class ExtendedRecord4 : RawPayloadRecord {

    public ExtendedRecord4(BinaryRecordReader reader) : base(reader) {
    }

    public override int GetRecordId() {
        return 534;
    }
}
