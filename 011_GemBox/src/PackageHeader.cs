/*
 * Holds a header made of a Guid, a byte payload and a version number. Read takes the Guid, a
 * 32-bit length, that many bytes, and then the version. Write mirrors this order, writing the
 * Guid's 16 bytes and the payload length ahead of the payload.
 */
using System;

internal sealed class PackageHeader : CloneableBase<PackageHeader>
{
private Guid id;

private byte[] data;

private uint version;

public PackageHeader()
	{
	}

	public Guid Id()
	{
		return id;
	}

	public void SetId(Guid value)
	{
		id = value;
	}

	public byte[] Data()
	{
		return data;
	}

	public void SetData(byte[] value)
	{
		data = value;
	}

	public uint Version()
	{
		return version;
	}

	public void SetVersion(uint value)
	{
		version = value;
	}

	public override void Read(ExtendedBinaryReader reader)
	{
		SetId(reader.ReadGuid());
		uint count = reader.ReadUInt32();
		SetData(reader.ReadBytes((int)count));
		SetVersion(reader.ReadUInt32());
	}

	public override void Write(RecordWriter writer)
	{
		writer.Write(Id().ToByteArray());
		writer.Write((uint)Data().Length);
		writer.Write(Data());
		writer.Write(Version());
	}

	/// <summary>
	/// The copy shares the same data array as the original, so changing its bytes affects both.
	/// </summary>
	public override PackageHeader Clone()
	{
		PackageHeader result;
		result = new PackageHeader();
		result.SetId(Id());
		result.SetData(Data());
		result.SetVersion(Version());
		return result;
	}
}
