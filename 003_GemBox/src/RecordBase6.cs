/// <summary>
/// Base for cell elements whose subclass-supplied body is followed by a 16-bit tail, then
/// length-prefixed blobs. The tail is a zero bit, a flag bit and 14 zero bits. The reading
/// constructor and the write method walk this layout in the same order.
/// </summary>
internal abstract class RecordBase6 : CellElement
{
    private object payload;
    private bool flag;
    private LengthPrefixedBlobs extension;

    public RecordBase6(BinaryRecordReader executor) : base(executor)
    {
        // ReadBody runs inside this base constructor, before any subclass constructor body, so
        // overrides cannot rely on state those bodies set.
        this.ReadBody(executor);

        executor.bmzs();
        this.SetFlag(executor.bmzs());
        executor.bmzt(14);
        this.SetExtension(new LengthPrefixedBlobs(executor));
    }

    public RecordBase6()
    {
    }

    public object GetPayload() => this.payload;

    public void SetPayload(object value) => this.payload = value;

    public bool GetFlag() => this.flag;

    public void SetFlag(bool value) => this.flag = value;

    public LengthPrefixedBlobs GetExtension() => this.extension;

    public void SetExtension(LengthPrefixedBlobs value) => this.extension = value;

    protected override void __n11da7eeb01c2637e9ffee03f(BinaryBitWriter writer)
    {
        this.WriteBody(writer);

        writer.WriteZeroBits(1);
        writer.WriteBit(this.GetFlag());
        writer.WriteZeroBits(14);
        this.GetExtension().WriteTo(writer);
    }

    protected abstract void ReadBody(BinaryRecordReader executor);
    protected abstract void WriteBody(BinaryBitWriter writer);
}
