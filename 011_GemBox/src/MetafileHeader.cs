/*
 * Holds a fixed-layout header of seven little-endian fields, read and written in the same order:
 * three 16-bit fields, a 32-bit, a 16-bit, a 32-bit and a 16-bit field, 18 bytes in total. The
 * constructor sets the type to MEMORYMETAFILE, the header size to 9 and the version to 768, and
 * the other fields start at zero. ToString returns FormatDetails, which prints each value under
 * its own label.
 */
using System;
using System.IO;
using System.Text;

internal sealed class MetafileHeader : xd
{
	public MetafileHeader()
	{
		this.SetType(had.MEMORYMETAFILE);
		this.SetHeaderSize(9);
		this.SetVersion(768);
	}

	public had Type()
	{
		return this.type;
	}

	public void SetType(had value)
	{
		this.type = value;
	}

	public ushort HeaderSize()
	{
		return this.headerSize;
	}

	public void SetHeaderSize(ushort value)
	{
		this.headerSize = value;
	}

	public ushort Version()
	{
		return this.version;
	}

	public void SetVersion(ushort value)
	{
		this.version = value;
	}

	public uint FileSize()
	{
		return this.fileSize;
	}

	public void SetFileSize(uint value)
	{
		this.fileSize = value;
	}

	public ushort ObjectCount()
	{
		return this.objectCount;
	}

	public void SetObjectCount(ushort value)
	{
		this.objectCount = value;
	}

	public uint MaxRecordSize()
	{
		return this.maxRecordSize;
	}

	public void SetMaxRecordSize(uint value)
	{
		this.maxRecordSize = value;
	}

	public ushort MemberCount()
	{
		return this.memberCount;
	}

	public void SetMemberCount(ushort value)
	{
		this.memberCount = value;
	}

	public override string ToString()
	{
		return this.FormatDetails();
	}

	public void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		// The read order must match the write order field for field. A stream shorter than 18
		// bytes makes BinaryReader throw EndOfStreamException part way through, leaving the
		// earlier fields already set.
		this.SetType((had)reader.ReadUInt16());
		this.SetHeaderSize(reader.ReadUInt16());
		this.SetVersion(reader.ReadUInt16());
		this.SetFileSize(reader.ReadUInt32());
		this.SetObjectCount(reader.ReadUInt16());
		this.SetMaxRecordSize(reader.ReadUInt32());
		this.SetMemberCount(reader.ReadUInt16());
	}

	public void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		// The type goes out as its 16-bit underlying value, the counterpart of the cast applied on
		// read.
		writer.Write((ushort)this.Type());
		writer.Write(this.HeaderSize());
		writer.Write(this.Version());
		writer.Write(this.FileSize());
		writer.Write(this.ObjectCount());
		writer.Write(this.MaxRecordSize());
		writer.Write(this.MemberCount());
	}

	public string FormatDetails()
	{
		StringBuilder stringBuilder = new StringBuilder("METAFILEPICT16 {");
		stringBuilder.AppendLine();
		stringBuilder.AppendFormat("MapMode = {0}, MapMode.{1},", (ushort)this.Type(), this.Type().ToString()).AppendLine();
		stringBuilder.AppendFormat("xExt = {0},", this.HeaderSize()).AppendLine();
		stringBuilder.AppendFormat("yExt = {0},", this.Version()).AppendLine();
		// FileSize and MaxRecordSize are printed both raw and doubled: a file size of 100 prints
		// as "100X, 200".
		stringBuilder.AppendFormat("mfOffset = {0}X, {1},", this.FileSize(), this.FileSize() * 2U).AppendLine();
		stringBuilder.AppendFormat("mfSize = {0},", this.ObjectCount()).AppendLine();
		stringBuilder.AppendFormat("mfChecksum = {0}, {1},", this.MaxRecordSize(), this.MaxRecordSize() * 2U).AppendLine();
		stringBuilder.AppendFormat("mfType = {0}", this.MemberCount()).AppendLine();
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The visitor is never called, so visiting this header has no effect.
	/// </summary>
	public void __n5280d3b05feb6cca5b6aeea8(RecordVisitor visitor)
	{
	}

	private had type;

	private ushort headerSize;

	private ushort version;

	private uint fileSize;

	private ushort objectCount;

	private uint maxRecordSize;

	private ushort memberCount;
}
