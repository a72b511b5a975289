/*
 * Parses a chunk from three 4-byte integers followed by a byte payload, and ToString decodes the
 * payload as UTF-8.
 */
using System;
using System.Text;

internal sealed class EncodedTextBlock : BaseRecord
{
	public int Tag;

	public int Flags;

	public int PayloadLength;

	public byte[] Data;

	override public string ToString()
	{
		return StringResources.GetString(1104310667) + base.ToString() + StringResources.GetString(1104285430) + Encoding.UTF8.GetString(this.Data, 0, this.Data.Length) + StringResources.GetString(1104285433);
	}

	protected internal EncodedTextBlock(int chunkType, byte[] buffer, int offset, int chunkSize) : base(chunkType, buffer, offset, chunkSize)
	{
		this.Tag = BoxBase.ReadInt32(buffer, offset);
		offset += 4;
		this.Flags = BoxBase.ReadInt32(buffer, offset);
		offset += 4;
		this.PayloadLength = BoxBase.ReadInt32(buffer, offset);
		offset += 4;
		// PayloadLength counts one byte more than is copied, so 5 copies 4 bytes. Values below 1,
		// or payloads longer than the bytes left after the header, are rejected.
		if (this.PayloadLength < 1 || this.PayloadLength - 1 > buffer.Length - offset)
			throw new ArgumentException();
		this.Data = new byte[this.PayloadLength - 1];
		Array.Copy(buffer, offset, this.Data, 0, this.PayloadLength - 1);
	}
}
