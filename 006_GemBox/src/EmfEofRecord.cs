/// <summary>
/// Represents the EMF end-of-file record; CreateDefault gives an 8-byte EMR_EOF, and Create ignores
/// the stream.
/// </summary>
internal sealed record EmfEofRecord : EmfRecord {
    public EmfEofRecord(EmfRecordType type, uint size) : base(type, size) {
    }
    public static EmfEofRecord CreateDefault() {
        return new EmfEofRecord(EmfRecordType.EMR_EOF, 8u);
    }
    public static EmfEofRecord Create(System.IO.Stream stream, EmfRecordType type, uint size) {
        return new EmfEofRecord(type, size);
    }
}
