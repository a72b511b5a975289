/// <summary>
/// A record with id 615 that carries one unsigned handle. The reading constructor takes the handle
/// from the reader as a UInt32, and ProcessRecord writes it back out through the stream, so one
/// read and one write carry the same value.
/// </summary>
internal sealed class HandleNode : RecordBase4
{
    private uint lastCommentId;

	#region constructors

	public HandleNode(BinaryRecordReader part) : this()
    {
        this.SetHandle(part.ReadUInt32());
    }

    public HandleNode()
    {
    }

    #endregion

    public override int GetRecordId()
    {
        return 615;
    }

    public uint GetHandle()
    {
        return lastCommentId;
    }

    public void SetHandle(uint lastCommentId)
    {
        this.lastCommentId = lastCommentId;
    }

    #region PackagePart

    protected override void ProcessRecord(BinaryBitWriter stream)
    {
        stream.Write(this.GetHandle());
    }

    #endregion
}
