/*
 * Serializes four single-byte fields as a 4-byte record: kind, flags, rank and spacing, read and
 * written in that same order. Debug output gives a labelled line for each field.
 */
using System.IO;
using System.Text;

[Size(Size = 4)]
internal sealed class PrintSetupFlags : SerializableRecord {

	private ContainerFlags kind;
	private byte flags;
	private byte rank;
	private byte spacing;

	public PrintSetupFlags() {
	}

	public ContainerFlags GetKind() {
		return this.kind;
	}

	public void SetKind(ContainerFlags value) {
		this.kind = value;
	}

	public byte GetFlags() {
		return this.flags;
	}

	public void SetFlags(byte value) {
		this.flags = value;
	}

	public byte GetRank() {
		return this.rank;
	}

	public void SetRank(byte value) {
		this.rank = value;
	}

	public byte GetSpacing() {
		return this.spacing;
	}

	public void SetSpacing(byte value) {
		this.spacing = value;
	}

	public override void ReadFrom(BinaryReader reader) {
		// Kind is read as one byte and cast to ContainerFlags; on write it is cast back to byte,
		// so only values that fit in a byte round-trip.
		this.SetKind((ContainerFlags)reader.ReadByte());
		this.SetFlags(reader.ReadByte());
		this.SetRank(reader.ReadByte());
		this.SetSpacing(reader.ReadByte());
	}

	public override void WriteTo(BinaryWriter writer) {
		writer.Write((byte)this.GetKind());
		writer.Write(this.GetFlags());
		writer.Write(this.GetRank());
		writer.Write(this.GetSpacing());
	}

	public override void AppendDebugString(StringBuilder builder) {
		// Base output comes first, then one line per field in serialization order.
		base.AppendDebugString(builder);
		builder.AppendLine(StringTable.GetLabel(-535789652) + this.GetKind().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790570) + this.GetFlags().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790361) + this.GetRank().ToString());
		builder.AppendLine(StringTable.GetLabel(-535790358) + this.GetSpacing().ToString());
	}
}
