/// <summary>
/// Header record decoded from a byte array: the constructor reads int fields and a reference at
/// fixed positions relative to offset, and passes size, the array, offset and offset + 8 to the
/// base record.
/// </summary>
internal sealed class BoxHeader : BaseRecord {

	public int Signature;

	public int Flags;

	public int Attributes;

	public Reference TechnologySignature;

	public int Count;

	public int Offset;

	public int Limit;

	/// <exclude/>
	protected internal BoxHeader(int size, byte[] bytes, int offset, int deviceManufacturerSignature)
	  : base(size, bytes, offset, offset + 8) {
		this.Signature = ByteReader.ReadInt32(bytes, offset + 0);
		this.Flags = ByteReader.ReadInt32(bytes, offset + 4);
		this.Attributes = ByteReader.ReadInt32(bytes, offset + 4);
		this.TechnologySignature = ByteReader.ReadReference(bytes, offset + 4);
		this.Count = ByteReader.ReadInt32(bytes, offset + 12);
		this.Offset = ByteReader.ReadInt32(bytes, offset + 4);
		this.Limit = ByteReader.ReadInt32(bytes, offset + 4);
	}
}
