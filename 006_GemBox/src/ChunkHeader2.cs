internal sealed class ChunkHeader2 : BinaryRecord
{
	public int Kind;
	public int Flags;
	public int Extent;

	/// <summary>
	/// The record covers only the 8 header bytes; Extent is read from the 4 bytes after Flags.
	/// </summary>
	protected internal ChunkHeader2(int tag, byte[] data, int offset, int length)
		: base(tag, data, offset, offset + 8)
	{
		this.Kind = RecordBase2.ReadInt32(data, offset);
		this.Flags = RecordBase2.ReadInt32(data, offset + 4);
		this.Extent = RecordBase2.ReadInt32(data, offset + 8);
	}
}
