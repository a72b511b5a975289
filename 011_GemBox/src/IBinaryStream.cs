using System;

/// <summary>
/// Represents a binary stream.
/// </summary>
internal interface IBinaryStream : IDisposable
{
	System.IO.Stream GetStream();

	long GetPosition();

	/// <summary>
	/// The position is a long, so offsets beyond the int range can be addressed.
	/// </summary>
	void SetPosition(long position);

	int ReadInt32();

	int ReadCount();

	byte ReadByte();

	void WriteByte(byte value);
}
