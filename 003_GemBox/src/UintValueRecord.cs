/// <summary>
/// Represents a record holding a single 32-bit unsigned value.
/// </summary>
internal sealed class UintValueRecord : PacketBase<UintValueRecord> {
    private uint rawValue;

    /// <summary>
    /// Represents a record holding a single 32-bit unsigned value.
    /// </summary>
    public UintValueRecord()
        : base(idField, sizeField) {
    }

    /// <summary>
    /// The id, size and default value are fixed constraints. A record's size is always 4 because
    /// the payload is a single uint.
    /// </summary>
    private static readonly Constraint<ushort>.EqualsConstraint idField = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 2);
    private static readonly Constraint<uint>.EqualsConstraint sizeField = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535362227), 4u);
    private static readonly Constraint<uint>.EqualsConstraint reservedField = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150916), 1033u);

    /// <summary>
    /// Gets the stored value.
    /// </summary>
    public uint GetRawValue() {
        return this.rawValue;
    }

    /// <summary>
    /// Sets the stored value.
    /// </summary>
    public void SetRawValue(uint value) {
        this.rawValue = value;
    }

    /// <summary>
    /// Writes the stored value to the specified writer.
    /// </summary>
    /// <param name="writer">Connects to underlying stream.</param>
    protected override void WriteValue(BinaryStringWriter writer) {
        writer.Write(this.GetRawValue());
    }

    /// <summary>
    /// Creates a new instance of the <see cref="UintValueRecord"/> class with initialized fields.
    /// </summary>
    public static UintValueRecord CreateDefault() {
        // The default record carries the constraint values: id 2, size 4 and value 1033.
        var guid = new UintValueRecord();

        guid.SetId(idField.GetValue());
        guid.SetSize(sizeField.GetValue());
        guid.SetRawValue(reservedField.GetValue());

        return guid;
    }

    /// <summary>
    /// Converts this instance into its new instance copy.
    /// </summary>
    public override UintValueRecord Clone() {
        // The clone copies the header fields as well, so it keeps any non-default id or size.
        var clone = new UintValueRecord();
        clone.SetId(this.GetId());
        clone.SetSize(this.GetSize());
        clone.SetRawValue(this.GetRawValue());
        return clone;
    }
}
