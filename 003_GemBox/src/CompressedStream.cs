/*
 * Reads records from a stored data array through a RecordDecoder. Each ReadNext first moves the
 * shared data stream to the anchor's tertiary position, so every read starts at the same offset
 * whatever position an earlier read left the stream at.
 */
using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

internal sealed class CompressedStream : StreamRecordBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RecordDecoder decoder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Array data;
    public CompressedStream(RecordDecoder decoder, Array data, AnchorKey anchor, Stream stream)
        : base(anchor, stream) {
        this.decoder = decoder;
        this.data = data;
    }
    internal override uint ReadNext(ValueWriter writer, out uint? result) {
        DataStream.Position = Anchor.tertiary;
        return decoder.ReadNext(data, DataStream, writer, out result);
    }
}
