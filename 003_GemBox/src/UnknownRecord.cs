using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


internal sealed class UnknownRecord : RawPayloadRecord {
    public UnknownRecord(BinaryRecordReader reader) : base(reader) { }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetRecordId() {
        return 660;
    }
}
