/*
 * Models an eight-byte record made of four signed 16-bit fields. The fields are read and written
 * in the fixed order A, B, C, D and are listed after the base details in a text dump.
 */
using System.IO;
using System.Text;

/// <summary>
/// Size 8 matches four Int16 fields of two bytes each.
/// </summary>
[SizeAttribute(Size = 8)]
internal sealed class RecordHeader2 : WmfRecordBase2 {
	private short partA;

	private short partB;

	private short partC;

	private short partD;

	/// <summary>
	/// BinaryReader reads little-endian, so bytes 01 00 give partA = 1. The write method uses the
	/// same order, so a record round-trips unchanged.
	/// </summary>
	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader) {
		this.SetPartA(reader.ReadInt16());
		this.SetPartB(reader.ReadInt16());
		this.SetPartC(reader.ReadInt16());
		this.SetPartD(reader.ReadInt16());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer) {
		writer.Write(this.GetPartA());
		writer.Write(this.GetPartB());
		writer.Write(this.GetPartC());
		writer.Write(this.GetPartD());
	}

	public short GetPartA() {
		return this.partA;
	}

	public void SetPartA(short value) {
		this.partA = value;
	}

	public short GetPartB() {
		return this.partB;
	}

	public void SetPartB(short value) {
		this.partB = value;
	}

	public short GetPartC() {
		return this.partC;
	}

	public void SetPartC(short value) {
		this.partC = value;
	}

	public short GetPartD() {
		return this.partD;
	}

	public void SetPartD(short value) {
		this.partD = value;
	}

	/// <summary>
	/// Base details come first, then one labelled line per field in A to D order.
	/// </summary>
	public override void AppendDetails(StringBuilder builder) {
		base.AppendDetails(builder);
		builder.AppendLine(StringTable.bvwc(-1060892843) + this.GetPartA().ToString());
		builder.AppendLine(StringTable.bvwc(-1060896597) + this.GetPartB().ToString());
		builder.AppendLine(StringTable.bvwc(-1060896584) + this.GetPartC().ToString());
		builder.AppendLine(StringTable.bvwc(-1060896625) + this.GetPartD().ToString());
	}
}
