/*
 * Holds a transparent index, a delay and a payload, copies them, and reads or writes them in a
 * fixed layout: a ushort, the index, a byte, the delay, then the payload.
 */
using System;


internal sealed class TransparencyChunk : ChunkBase<TransparencyChunk>
{
	private ushort delay;
	/// <summary>
	/// 65535 stays until a read or SetTransparentIndex replaces it.
	/// </summary>
	private ushort transparentIndex = 65535;
	private byte[] payload = Array.Empty<byte>();

	#region Construction
	public TransparencyChunk() { }
	#endregion

	#region Methods
	public ushort GetTransparentIndex()
	{
		return transparentIndex;
	}

	public void SetTransparentIndex(ushort value)
	{
		transparentIndex = value;
	}

	public ushort GetDelay()
	{
		return delay;
	}

	public void SetDelay(ushort value)
	{
		delay = value;
	}

	public byte[] GetPayload()
	{
		return payload;
	}

	public void SetPayload(byte[] value)
	{
		payload = value;
	}

	public static TransparencyChunk Create()
	{
		return new TransparencyChunk();
	}
	#endregion

	#region ChunkBase<TransparencyChunk>
	public override TransparencyChunk __n4513f58eb9234026506de239()
	{
		TransparencyChunk copy = new TransparencyChunk();
		copy.SetTransparentIndex(GetTransparentIndex());
		copy.SetDelay(GetDelay());
		// The copy shares the same payload array, so changing its bytes affects both chunks.
		copy.SetPayload(GetPayload());

		return copy;
	}
	public override void __n0901b397232aadef4b66a7a3(Reader btReader)
	{
		btReader.ReadUInt16();
		SetTransparentIndex(btReader.ReadUInt16());
		btReader.ReadByte();
		SetDelay(btReader.ReadUInt16());
		// The 2+2+1+2 header bytes make up the 7; for example, a 20-byte stream leaves 13 payload
		// bytes, counted from the stream's full length.
		SetPayload(btReader.ReadBytes((int)(btReader.BaseStream.Length - 7)));
	}
	public override void __ncfdf608a563e7b8aeab9fb55(BinaryStringWriter btWriter)
	{
		// Fixed constants are written where the read skipped fields, so the skipped values are not
		// kept.
		btWriter.Write((ushort)0x61CC);
		btWriter.Write(GetTransparentIndex());
		btWriter.Write((byte)0xFF);
		btWriter.Write(GetDelay());
		btWriter.Write(GetPayload());
	}
	#endregion
}
