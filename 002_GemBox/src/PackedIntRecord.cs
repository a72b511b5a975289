/// <summary>
/// Holds three int fields decoded from data at construction; the fields are public and stay
/// writable.
/// </summary>
internal sealed class PackedIntRecord : TaggedRecord {
    /// <summary>
    /// The first value.
    /// </summary>
    public int FirstValue;
    /// <summary>
    /// The second value.
    /// </summary>
    public int SecondValue;
    /// <summary>
    /// The third value.
    /// </summary>
    public int ThirdValue;
    /// <summary>
    /// Initializes a new instance of the <see cref="PackedIntRecord"/> class.
    /// </summary>
    protected internal PackedIntRecord(int tag, byte[] data, int offset, int length)  : base(tag, data, offset, offset + 8) {
        // Fields are read in 4-byte steps from offset, e.g. offset 10 gives reads at 10, 14 and 18.
        FirstValue = BinaryRecordBase.alaa(data, offset);
        SecondValue = BinaryRecordBase.alaa(data, offset + 4);
        ThirdValue = BinaryRecordBase.alaa(data, offset + 8);
    }
}
