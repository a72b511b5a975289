/*
 * Reads and writes a record made of a GUID, a 32-bit length, a payload of that many bytes and a
 * 32-bit checksum, in that order. Deserialize and Serialize must keep this field order. The
 * overloaded Value setters choose the field from the argument type: Guid, byte[] or uint.
 */
using System;
using System.IO;


internal sealed partial class TaggedPayload : BinarySerializable<TaggedPayload>
{
	
	public TaggedPayload()
	{
	}
	
	public System.Guid Value()
	{
		return this.value;
	}

	public void Value(System.Guid value)
	{
		this.value = value;
	}

	public byte[] Data()
	{
		return this.data;
	}

	public void Value(byte[] value)
	{
		this.data = value;
	}

	public uint Checksum()
	{
		return this.checksum;
	}

	public void Value(uint value)
	{
		this.checksum = value;
	}

	public override void Deserialize(System.IO.BinaryReader reader)
	{
		this.Value(BinaryHelper.ReadGuid(reader));
		uint length = reader.ReadUInt32();
		this.Value(ReadPayloadBytes(reader, length));
		// ReadUInt32 returns uint, so this call sets the checksum.
		this.Value(reader.ReadUInt32());
	}

	private static byte[] ReadPayloadBytes(System.IO.BinaryReader reader, uint length)
	{
		// ReadBytes takes an int, so larger lengths are refused before the cast.
		if (length > int.MaxValue)
		{
			throw new InvalidDataException("Payload length exceeds the supported size.");
		}
		Stream stream = reader.BaseStream;
		if (stream.CanSeek)
		{
			if (length > stream.Length - stream.Position)
			{
				throw new EndOfStreamException("Payload length exceeds the remaining stream data.");
			}
			return reader.ReadBytes((int) length);
		}
		using (MemoryStream buffer = new MemoryStream())
		{
			int remaining = (int) length;
			while (remaining > 0)
			{
				byte[] chunk = reader.ReadBytes(Math.Min(remaining, 81920));
				// An empty chunk means the stream has ended, so a short stream gives a shorter
				// array instead of an error.
				if (chunk.Length == 0)
				{
					break;
				}
				buffer.Write(chunk, 0, chunk.Length);
				remaining -= chunk.Length;
			}
			return buffer.ToArray();
		}
	}

	public override void Serialize(System.IO.BinaryWriter writer)
	{
		writer.Write(this.Value().ToByteArray());
		// This length prefix is what Deserialize reads before the payload.
		writer.Write((uint) this.Data().Length);
		writer.Write(this.Data());
		writer.Write(this.Checksum());
	}
}
