/*
 * Holds the fields of a file or link target record and moves them between a binary reader and
 * writer. BindStyle reads the attributes, target kind, size, an optional length-prefixed
 * IdentifiedRecord and, for links only, an identifier and three 4-byte times. UnbindStyle writes
 * the same layout back and patches the IdentifiedRecord length once it has been written.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FileLinkEntry : IBrushTarget
{
	private uint attributes;
	private HyperlinkTargetType targetKind;
	private uint size;
	private Guid identifier;
	private DateTime createdTime;
	private DateTime accessedTime;
	private DateTime writtenTime;
	private IdentifiedRecord idList;
	
	public FileLinkEntry()
	{	
	}
	
	public uint GetAttributes()
	{
		return this.attributes;
	}
	
	public void SetAttributes(uint value)
	{
		this.attributes = value;
	}
	
	public HyperlinkTargetType GetTargetKind()
	{
		return this.targetKind;
	}
	
	public void SetTargetKind(HyperlinkTargetType value)
	{
		this.targetKind = value;
	}
	
	public uint GetSize()
	{
		return this.size;
	}
	
	public void SetSize(uint value)
	{
		this.size = value;
	}
	
	public Guid GetIdentifier()
	{
		return this.identifier;
	}
	
	public void SetIdentifier(Guid value)
	{
		this.identifier = value;
	}
	
	public DateTime GetCreatedTime()
	{
		return this.createdTime;
	}
	
	public void SetCreatedTime(DateTime value)
	{
		this.createdTime = value;
	}
	
	public DateTime GetAccessedTime()
	{
		return this.accessedTime;
	}
	
	public void SetAccessedTime(DateTime value)
	{
		this.accessedTime = value;
	}
	
	public DateTime GetWrittenTime()
	{
		return this.writtenTime;
	}
	
	public void SetWrittenTime(DateTime value)
	{
		this.writtenTime = value;
	}
	
	public IdentifiedRecord GetIdList()
	{
		return this.idList;
	}
	
	public void SetIdList(IdentifiedRecord value)
	{
		this.idList = value;
	}

	public void BindStyle(Reader reader)
	{
		this.SetAttributes(reader.ReadUInt32());
		
		var type = reader.ReadUInt32();
		// Only 0x0000 and 0x1000 map to File, and only 0x0001 and 0x1001 map to Link. Any other
		// value leaves the kind as it was.
		switch (type)
		{
			case 0x0000:
			case 0x1000:
				this.SetTargetKind(HyperlinkTargetType.File);
				break;
			case 0x0001:
			case 0x1001:
				this.SetTargetKind(HyperlinkTargetType.Link);
				break;
		}

		this.SetSize(reader.ReadUInt32());

		reader.ReadUInt32();
		// A length of zero or less means no IdentifiedRecord follows, and the id list stays null.
		int dataLength = (int)reader.ReadUInt32();
		if (dataLength > 0) {
			this.SetIdList(new IdentifiedRecord(dataLength));
			this.GetIdList().BindStyle(reader);
		}

		if (this.GetTargetKind() == HyperlinkTargetType.Link) {
			reader.ReadUInt32();
			reader.ReadUInt32();
			reader.ReadUInt32();
			this.SetIdentifier(reader.cghg());
			reader.ReadUInt32();
			reader.ReadUInt32();

			// The 4 bytes are reversed before BitConverter.ToInt32 reads them, so they are taken
			// in the byte order opposite to the machine's. The 32-bit result is then treated as a
			// file time.
			byte[] created = Enumerable.Reverse(reader.ReadBytes(4)).ToArray();
			this.SetCreatedTime(DateTime.FromFileTime(BitConverter.ToInt32(created, 0)));
			byte[] accessed = Enumerable.Reverse(reader.ReadBytes(4)).ToArray();
			this.SetAccessedTime(DateTime.FromFileTime(BitConverter.ToInt32(accessed, 0)));
			byte[] written = Enumerable.Reverse(reader.ReadBytes(4)).ToArray();
			this.SetWrittenTime(DateTime.FromFileTime(BitConverter.ToInt32(written, 0)));
		}
	}

	public void UnbindStyle(BinaryStringWriter writer)
	{
		writer.Write(33554433);

		// Kinds other than Link and File are written as 8 and still get the link tail below,
		// because only File returns early.
		switch (this.GetTargetKind()) {
			case HyperlinkTargetType.Link:
				writer.Write(1);
				break;
			case HyperlinkTargetType.File:
				writer.Write(0);
				break;
			default:
				writer.Write(8);
				break;
		}

		writer.Write(this.GetSize());
		writer.Write(0);
		// This second zero is the length slot that gets overwritten once the IdentifiedRecord's
		// size is known. With no id list it stays 0, which BindStyle reads as no record.
		writer.Write(0);

		long length, length2;
		if (this.GetIdList() != null) {
			length = writer.BaseStream.Position;
			this.GetIdList().UnbindStyle(writer);
			length2 = writer.BaseStream.Position;
			// Steps back 4 bytes to overwrite that length slot with a 4-byte value, then
			// restores the position after.
			writer.BaseStream.Position = length - 4;
			writer.Write((int)(length2 - length));
			writer.BaseStream.Position = length2;
		}
		if(this.GetTargetKind() == HyperlinkTargetType.File)
			return;

		writer.Write(0);
		writer.Write(0);
		writer.Write(-1);
		writer.Write(this.GetIdentifier().ToByteArray());
		writer.Write(0);
		writer.Write(0);
		// ToFileTime gives a 64-bit value, and the cast keeps only its low 32 bits.
		writer.Write((uint)this.GetCreatedTime().ToFileTime());
		writer.Write((uint)this.GetAccessedTime().ToFileTime());
		writer.Write((uint)this.GetWrittenTime().ToFileTime());
	}
}
