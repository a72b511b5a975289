/// <summary>
/// Format record whose data at offset holds two 32-bit integers, read as the major and minor
/// version.
/// </summary>
internal sealed class VersionRecord : FormatRecord {
	public int MajorVersion;
	public int MinorVersion;
	public int Reserved;
	protected internal VersionRecord(int recordType, byte[] data, int offset, int length) : base(recordType, data, offset, offset + 8) {
		MajorVersion = BinaryHelper.ReadInt32(data, offset);
		MinorVersion = BinaryHelper.ReadInt32(data, offset + 4);
	}
}
