using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;


internal sealed class FixedRecord : RecordBase4 {
    public FixedRecord(BinaryRecordReader reader) {
    }

    public FixedRecord() {
    }

    [SpecialName]
    public override int GetRecordId() {
        // This is a fixed record id with no body, so both the reader constructor and ProcessRecord
        // do nothing.
        return 531;
    }

    protected override void ProcessRecord(BinaryBitWriter writer) {
    }
}
