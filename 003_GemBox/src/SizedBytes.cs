/*
 * Chunk of raw bytes whose length must be set before Read, which then reads exactly GetLength()
 * bytes. WriteTo emits only the data, not the length. Both constructors leave the data null, while
 * CreateEmpty and CreateInstance give length 0 and an empty array.
 */
using System;

internal sealed class SizedBytes : ChunkBase<SizedBytes>
{
	private uint length;
	private byte[] data;

	public SizedBytes()
		: this(0)
	{
	}

	public SizedBytes(uint length)
	{
		SetLength(length);
	}

	public uint GetLength()
	{
		return this.length;
	}

	public void SetLength(uint length)
	{
		this.length = length;
	}

	public byte[] GetData()
	{
		return this.data;
	}

	public void SetData(byte[] data)
	{
		this.data = data;
	}

	public static SizedBytes CreateEmpty()
	{
		var property = new SizedBytes(0);
		property.SetData(Array.Empty<byte>());

		return property;
	}

	public override SizedBytes CreateInstance()
	{
		return CreateEmpty();
	}

	public override void Read(Reader reader)
	{
		this.SetData(reader.ReadBytes((int)this.GetLength()));
	}

	public override void WriteTo(BinaryStringWriter writer)
	{
		writer.Write(this.GetData());
	}
}
