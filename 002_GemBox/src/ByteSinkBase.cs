/// <summary>
/// A disposable byte source and sink with length, positioning, integer, count and byte reads, and
/// byte writes.
/// </summary>
internal interface ByteSinkBase : System.IDisposable {
	System.IO.Stream GetStream();
	long GetLength();
	void SetPosition(long position);
	int ReadInt32();
	int ReadCount();
	byte ReadByte();
	void WriteByte(byte value);
}
